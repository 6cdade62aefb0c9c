/*
 * Font style codes where bit 0x1 marks italic and 0x2 bold, combined as 0x3.
 */
namespace Business.Enum
{
    public enum CustomFontStyle
    {
        Normal = 0x0,
        ItalicNormal = 0x1,
        Bold = 0x2,
        ItalicBold = 0x3
    }
}
