namespace Business.Enum
{
    /// <summary>
    /// 页面布局类型
    /// </summary>
    public enum PageLayoutType
    {
        /// <summary>
        /// VertiLayout is zero, so an unset layout is vertical.
        /// </summary>
        VertiLayout = 0,     //上下
        HoriLayout,        //左右
        Classical,        //经典
        FlowChart,         //流程图
    }
}
