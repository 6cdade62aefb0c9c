using System.Collections.Generic;
using System.Linq;

namespace Business.BusinessModel.Model
{
    /// <summary>
    /// A table in a node: its size and the text of its cells, row by row.
    /// </summary>
    public class TableInfo
    {
        public int Rows { get; set; }

        public int Columns { get; set; }

        public List<string> Cells { get; set; } = new List<string>();

        public bool IsEqual(TableInfo other)
        {
            return other != null && Rows == other.Rows && Columns == other.Columns
                && (Cells ?? new List<string>()).SequenceEqual(other.Cells ?? new List<string>());
        }
    }
}
