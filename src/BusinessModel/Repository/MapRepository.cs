using System;
using System.Collections.Generic;
using System.Linq;
using Business.BusinessModel.Extension;
using Business.BusinessModel.Model;
using DAL;

namespace Business.BusinessModel.Repository
{
    /// <summary>
    /// Repository for maps. Like FormulaItemRepository.DeleteByGroupFile it lets exceptions reach
    /// the caller, so that a transaction around it rolls back.
    /// </summary>
    public class MapRepository
    {
        private readonly DatabaseType databaseType;

        public MapRepository(DatabaseType databaseType)
        {
            this.databaseType = databaseType;
        }

        /// <summary>
        /// callBack, when given, gets the result.
        /// </summary>
        public bool SaveToDatabase(List<MapModel> list, Action<bool> callBack)
        {
            bool result = new MapTableDAL(databaseType).Save(list.Select(p => p.ToMapTable()).ToList());
            callBack?.Invoke(result);
            return result;
        }

        /// <summary>
        /// The workspace of the map's top map gets the current time stamp when isModified, else
        /// no time.
        /// </summary>
        public void UpdateMapsWorkspaceModifyTime(MapModel map, bool isModified)
        {
            var topMap = map;
            while (topMap.ParentFileModel != null)
            {
                topMap = topMap.ParentFileModel;
            }
            new WorkSpaceTableDAL(databaseType).UpdateModifyTime(topMap.WorkSpaceIdentifier, isModified ? Common.Utils.GetCurrentTimeStamp() : null);
        }
    }
}
