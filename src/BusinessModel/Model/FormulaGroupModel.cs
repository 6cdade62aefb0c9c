using Business.Enum;

namespace Business.BusinessModel.Model
{
    /// <summary>
    /// A group of formula symbols.
    /// </summary>
    public class FormulaGroupModel
    {
        public string Identifier { get; set; }

        public string Name { get; set; }

        public FormulaGroupType GroupType { get; set; }

        public int Index { get; set; }
    }
}
