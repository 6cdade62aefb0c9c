/*
 * Turns a map model into its row: identifiers, name and modify time are copied, FileType and
 * ModifyPriority go in as int values; child maps and nodes are not part of it.
 */
using Business.BusinessModel.Model;
using Entity.DbEntities;

namespace Business.BusinessModel.Extension
{
    public static class MapExtension
    {
        public static MapTable ToMapTable(this MapModel model)
        {
            return new MapTable
            {
                identifier = model.Identifier,
                name = model.Name,
                parentIdentifier = model.ParentIdentifier,
                workSpaceIdentifier = model.WorkSpaceIdentifier,
                fileType = (int)model.FileType,
                modifyPriority = (int)model.ModifyPriority,
                modifyTime = model.ModifyTime
            };
        }
    }
}
