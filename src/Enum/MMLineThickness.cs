/*
 * Five line thickness levels, from None as 0 through Bolder as 4.
 */
namespace Business.Enum
{
    /// <summary>
    /// 线条粗细
    /// </summary>
    public enum MMLineThickness
    {
        None,
        Lighter,
        Normal,
        Bold,
        Bolder,
    }
}
