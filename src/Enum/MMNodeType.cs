/*
 * Five node kinds, with Root first at zero, then Main, Normal, Label and Image.
 */
namespace Business.Enum
{
    public enum MMNodeType
    {
        Root,
        Main,
        Normal,
        Label,
        Image,
    }
}
