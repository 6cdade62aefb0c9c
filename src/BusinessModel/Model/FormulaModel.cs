namespace Business.BusinessModel.Model
{
    /// <summary>
    /// A formula in a node's text: its LaTeX, its picture as PNG and SVG in base64, and its place in
    /// the text.
    /// </summary>
    public class FormulaModel
    {
        public string formulaLatex;
        public string formulaBase64;
        public string formulaSvgBase64;
        public int formulaLocation;
    }
}
