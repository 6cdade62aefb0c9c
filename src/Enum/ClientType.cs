namespace Business.Enum
{
    /// <summary>
    /// 客户端类型枚举
    /// </summary>
    public enum ClientType
    {
        /// <summary>
        /// 学生端
        /// </summary>
        Student = 0,
        /// <summary>
        /// 教师端
        /// </summary>
        Teacher = 1,
        /// <summary>
        /// 回收站
        /// </summary>
        Recycle = 2,
        /// <summary>
        /// 导播台
        /// </summary>
        Guide = 3,
        /// <summary>
        /// 云盘
        /// </summary>
        Cloud = 4,
    }
}
