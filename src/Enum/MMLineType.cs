namespace Business.Enum
{
    public enum MMLineType
    {
        /// <summary>
        /// NULL is -1, outside the range of drawable styles starting at 0.
        /// </summary>
        NULL = -1,
        /// <summary>
        /// 直线
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 折线
        /// </summary>
        Poly,
        /// <summary>
        /// 曲线
        /// </summary>
        Curve,
        /// <summary>
        /// 圆润
        /// </summary>
        Round,

        /// <summary>
        /// Each _Center value mirrors the style above it; Normal_Center is 4, Normal plus 4.
        /// </summary>
        Normal_Center,
        Poly_Center,
        Curve_Center,
        Round_Center,

        /// <summary>
        /// 弧度
        /// </summary>
        Arc,
        /// <summary>
        /// 弧度_中心
        /// </summary>
        Arc_Center,
        /// <summary>
        /// 流程图连线
        /// </summary>
        FlowChart,
    }
}
