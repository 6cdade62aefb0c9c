/*
 * Font style bit values: Blod 1 and Italic 2 combine into BoldItalic 3, and Underline is 4 and
 * Strikeout is 8.
 */
using System;

namespace Business.Enum
{
    public enum NodeFontStyle
    {
        Regular = 0,
        Blod = 1,
        Italic = 2,
        BoldItalic = 3,
        Underline = 4,
        Strikeout = 8
    }
}
