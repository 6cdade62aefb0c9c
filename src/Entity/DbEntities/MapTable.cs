/*
 * The properties match one to one the columns that MapTableDAL.Save writes. modifyPriority holds
 * the priority as an integer, which the tests read back as 3 for High.
 */
namespace Entity.DbEntities
{
    /// <summary>
    /// A row of MapTable.
    /// </summary>
    public class MapTable
    {
        public string identifier { get; set; }

        public string name { get; set; }

        public string parentIdentifier { get; set; }

        public string workSpaceIdentifier { get; set; }

        public int fileType { get; set; }

        public int modifyPriority { get; set; }

        public string modifyTime { get; set; }
    }
}
