/*
 * Defines cell vertical alignment options, with Default as zero, and insert-or-replace versus
 * delete kinds.
 */
using Newtonsoft.Json.Linq;

namespace Business.BusinessModel
{
    public enum CellVerticalAlignment
    {
        Default,
        Top,
        Center,
        Bottom
    }

    public enum DataInfoType
    {
        InsertOrReplace,
        Delete
    }
}
