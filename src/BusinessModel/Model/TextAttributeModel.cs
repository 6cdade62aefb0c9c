namespace Business.BusinessModel.Model
{
    /// <summary>
    /// A font style (NodeFontStyle value) over a run of a node's text.
    /// </summary>
    public class TextAttributeModel
    {
        public int Start { get; set; }

        public int Length { get; set; }

        public int FontStyle { get; set; }
    }
}
