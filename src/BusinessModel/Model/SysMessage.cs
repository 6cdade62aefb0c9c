namespace Business.BusinessModel.Model
{
    /// <summary>
    /// Picks whether a paste uses the system handling or the custom one.
    /// </summary>
    public enum CurrentVaildPasteType
    {
        System,
        Custom
    }

    public enum DelType
    {
        /// <summary>
        /// 云端删除
        /// </summary>
        Cloud,

        /// <summary>
        /// 本地删除
        /// </summary>
        Local,
    }
}
