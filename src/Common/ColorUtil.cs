/*
 * Formats a colour as hex with alpha last; opaque red gives #FF0000FF.
 */
using System.Drawing;

namespace Common
{
    public static class ColorUtil
    {
        /// <summary>
        /// "#RRGGBBAA" in upper-case hex.
        /// </summary>
        public static string ColorToRGBAHex(Color color)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.R, color.G, color.B, color.A);
        }
    }
}
