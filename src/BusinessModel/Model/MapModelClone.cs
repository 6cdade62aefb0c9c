using System.Collections.ObjectModel;
using System.Linq;

namespace Business.BusinessModel.Model
{
    /// <summary>
    /// Copies a tree of maps, with the node trees of its item maps.
    /// </summary>
    public static class MapModelClone
    {
        /// <summary>
        /// A new tree with the same identifiers that shares no map or node with the original:
        /// child maps and nodes point at their cloned parents and maps. References out of the tree,
        /// such as the workspace or a conflict twin, are kept as they are.
        /// </summary>
        public static MapModel CloneMapModel(MapModel mapModel)
        {
            var clone = new MapModel { identifier = mapModel.identifier };
            foreach (var property in typeof(MapModel).GetProperties().Where(p => p.CanWrite))
            {
                property.SetValue(clone, property.GetValue(mapModel));
            }
            clone.ChildsIdentifiers = new ObservableCollection<string>(mapModel.ChildsIdentifiers);
            clone.ChildFileModels = new ObservableCollection<MapModel>();
            foreach (var child in mapModel.ChildFileModels)
            {
                var childClone = CloneMapModel(child);
                childClone.ParentFileModel = clone;
                clone.ChildFileModels.Add(childClone);
            }
            if (mapModel.RootNodeModel != null)
            {
                clone.RootNodeModel = CloneNodeTree(mapModel.RootNodeModel, clone);
            }
            return clone;
        }

        private static NodeModel CloneNodeTree(NodeModel nodeModel, MapModel mapClone)
        {
            var clone = NodeModelClone.Clone(nodeModel);
            for (int i = 0; i < clone.SubNodeModels.Count; i++)
            {
                var subClone = CloneNodeTree(clone.SubNodeModels[i], mapClone);
                subClone.ParentNodeModel = clone;
                clone.SubNodeModels[i] = subClone;
            }
            PointAtClones(clone.LeftNodeModels, clone.SubNodeModels);
            PointAtClones(clone.RightNodeModels, clone.SubNodeModels);
            clone.MapModel = mapClone;
            return clone;
        }

        /// <summary>
        /// Replaces each member of side by the clone with its identifier.
        /// </summary>
        private static void PointAtClones(ObservableCollection<NodeModel> side, ObservableCollection<NodeModel> clones)
        {
            for (int i = 0; i < side.Count; i++)
            {
                side[i] = clones.FirstOrDefault(p => p.Identifier == side[i].Identifier) ?? side[i];
            }
        }
    }
}
