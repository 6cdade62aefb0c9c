namespace Business.BusinessModel.Model
{
    /// <summary>
    /// A marked (underlined) run of a node's text.
    /// </summary>
    public class MarkLineModel
    {
        public int Start { get; set; }

        public int Length { get; set; }
    }
}
