namespace Business.Model
{
    /// <summary>
    /// 两节点之间范围关系
    /// </summary>
    public enum RangeRelation
    {
        /// <summary>
        /// Values are single bits, so several relations can be combined in one mask; None is zero.
        /// </summary>
        None = 0,

        /// <summary>
        /// 无关系
        /// </summary>
        NoRelation = 0x1,

        /// <summary>
        /// 相等
        /// </summary>
        Equal = 0x00000002,

        /// <summary>
        /// 包含
        /// </summary>
        Contain = 0x00000004,

        /// <summary>
        /// 被包含
        /// </summary>
        BeContained = 0x00000008,

        /// <summary>
        /// 覆盖
        /// </summary>
        Overlap = 0x00000010,
    }
}
