namespace Entity.DbEntities
{
    /// <summary>
    /// A row of FormulaItemTable.
    /// </summary>
    public class FormulaItemTable
    {
        public string identifier { get; set; }

        public string groupId { get; set; }

        public string latex { get; set; }

        public int sortIndex { get; set; }
    }
}
