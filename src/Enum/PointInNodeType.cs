namespace Business.Enum
{
    /// <summary>
    /// 连线在节点上位置类型
    /// </summary>
    public enum PointInNodeType
    {
        /// <summary>
        /// 自动计算
        /// </summary>
        Auto,

        /// <summary>
        /// 节点左
        /// </summary>
        Left,

        /// <summary>
        /// 节点上
        /// </summary>
        Top,

        /// <summary>
        /// 节点右
        /// </summary>
        Right,

        /// <summary>
        /// 节点下
        /// </summary>
        Bottom,

        /// <summary>
        /// 具体坐标
        /// </summary>
        Point,
    }
}
