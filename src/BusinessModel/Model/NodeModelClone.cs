using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Business.BusinessModel.Model
{
    /// <summary>
    /// Makes the snapshot of a node that FileModifyCheckManager compares with.
    /// </summary>
    public static class NodeModelClone
    {
        /// <summary>
        /// A new node with every property of nodeModel. The node and map lists hold the same
        /// members in collections of their own; formulas, tables, links, text runs, lines and
        /// widths are copied deep, so no later edit of nodeModel reaches the clone.
        /// </summary>
        public static NodeModel Clone(NodeModel nodeModel)
        {
            var clone = new NodeModel();
            clone.DataUpdate(nodeModel);
            clone.SubNodeModels = CopyOf(nodeModel.SubNodeModels);
            clone.LeftNodeModels = CopyOf(nodeModel.LeftNodeModels);
            clone.RightNodeModels = CopyOf(nodeModel.RightNodeModels);
            clone.ContentMapModels = CopyOf(nodeModel.ContentMapModels);
            clone.SubNodeIdentifiers = CopyOf(nodeModel.SubNodeIdentifiers);
            clone.LeftNodeIDs = CopyOf(nodeModel.LeftNodeIDs);
            clone.RightNodeIDs = CopyOf(nodeModel.RightNodeIDs);
            clone.ContentMapIdentifiers = CopyOf(nodeModel.ContentMapIdentifiers);
            clone.FormulaModels = DeepCopy(nodeModel.FormulaModels);
            clone.TableInfos = DeepCopy(nodeModel.TableInfos);
            clone.LinkModels = DeepCopy(nodeModel.LinkModels);
            clone.TextAttributeModels = DeepCopy(nodeModel.TextAttributeModels);
            clone.FgColorModels = DeepCopy(nodeModel.FgColorModels);
            clone.BgColorModels = DeepCopy(nodeModel.BgColorModels);
            clone.MarkLineModels = DeepCopy(nodeModel.MarkLineModels);
            clone.LinesData = nodeModel.CloneLinesData(false);
            clone.CustomContentWidth = nodeModel.CustomContentWidth == null ? null : new Dictionary<string, int>(nodeModel.CustomContentWidth);
            return clone;
        }

        private static ObservableCollection<T> CopyOf<T>(ObservableCollection<T> collection)
        {
            return collection == null ? null : new ObservableCollection<T>(collection);
        }

        private static T DeepCopy<T>(T value)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
        }
    }
}
