/*
 * Node direction values: None is 0, Right is 1 and Left is 2, with no flags attribute.
 */
using System;

namespace Business.Enum
{
    /// <summary>
    /// 节点的方向
    /// </summary>
    public enum MMNodeDirection
    {
        None  = 0,
        Right = 1,
        Left  = 2,
    }
}
