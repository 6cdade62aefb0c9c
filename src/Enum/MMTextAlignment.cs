/*
 * Text alignment values; Unknown is zero, so an unset field reads as Unknown.
 */
namespace Business.Enum
{
    public enum MMTextAlignment
    {
        Unknown = 0,
        Left,
        Right,
        Center,
    }
}
