namespace Business.BusinessModel.Model
{
    /// <summary>
    /// A background colour over a run of a node's text.
    /// </summary>
    public class BgColorModel
    {
        public int Start { get; set; }

        public int Length { get; set; }

        public string Color { get; set; }
    }
}
