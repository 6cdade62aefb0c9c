/*
 * Twelve System.Drawing colours, a text, back and border colour for each node type; an unset field
 * is Color.Empty, with every channel zero.
 */
using System.Drawing;

namespace Business.BusinessModel.Model
{
    /// <summary>
    /// The colours of a map skin for each node type.
    /// </summary>
    public class SkinModel
    {
        public Color rootNodeTextColor;
        public Color rootNodeBackColor;
        public Color rootNodeBorderColor;
        public Color mainNodeTextColor;
        public Color mainNodeBackColor;
        public Color mainNodeBorderColor;
        public Color normalNodeTextColor;
        public Color normalNodeBackColor;
        public Color normalNodeBorderColor;
        public Color labelNodeTextColor;
        public Color labelNodeBackColor;
        public Color labelNodeBorderColor;
    }
}
