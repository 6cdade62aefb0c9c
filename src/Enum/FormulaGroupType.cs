namespace Business.Enum
{
    /// <summary>
    /// 公式分组类型
    /// </summary>
    public enum FormulaGroupType
    {
        /// <summary>
        /// System is zero, so an unset group type reads as System.
        /// </summary>
        System = 0,
        Custom = 1,
    }
}
