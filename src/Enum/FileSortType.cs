namespace Business.Enum
{
    /// <summary>
    /// 文件的排序规则
    /// </summary>
    public enum FileSortType
    {
        /// <summary>
        /// 按照创建时间
        /// </summary>
        CreateTime = 0,

        /// <summary>
        /// 按照修改时间
        /// </summary>
        ModifyTime,

        /// <summary>
        /// 按照文件名
        /// </summary>
        Name,
    }
}
