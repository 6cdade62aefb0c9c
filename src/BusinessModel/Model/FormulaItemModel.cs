namespace Business.BusinessModel.Model
{
    /// <summary>
    /// A formula symbol of a group.
    /// </summary>
    public class FormulaItemModel
    {
        public string Identifier { get; set; }

        public string GroupIdentifier { get; set; }

        public string Latex { get; set; }

        public int Index { get; set; }
    }
}
