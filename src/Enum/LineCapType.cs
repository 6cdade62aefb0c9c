/*
 * Line end cap shapes; Null is zero and is a separate value from None, which is 2.
 */
namespace Business.Enum
{
    /// <summary>
    /// 线末端图标形状
    /// </summary>
    public enum LineCapType
    {
        Null = 0,
        SolidArrow,
        None
    }
}
