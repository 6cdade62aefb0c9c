using System;

namespace Business.Enum
{
    /// <summary>
    /// 下载通道
    /// </summary>
    [Flags]
    public enum DownloadChannel
    {
        /// <summary>
        /// 学校升级模块
        /// </summary>
        SchoolUpdate = 0,

        /// <summary>
        /// 教师端升级模块
        /// </summary>
        Teacher = 0x1,

        /// <summary>
        /// 知识网下载模块
        /// </summary>
        MindNet = 0x2,
    }
}
