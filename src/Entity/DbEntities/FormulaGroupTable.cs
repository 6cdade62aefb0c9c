namespace Entity.DbEntities
{
    /// <summary>
    /// A row of FormulaGroupTable.
    /// </summary>
    public class FormulaGroupTable
    {
        public string identifier { get; set; }

        public string name { get; set; }

        public int groupType { get; set; }

        public int sortIndex { get; set; }
    }
}
