using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Business.Enum;

namespace Business.BusinessModel.Model
{
    /// <summary>
    /// A map file: a group map holds child maps, an item map holds a node tree.
    /// </summary>
    public class MapModel
    {
        public string identifier;

        public string Identifier
        {
            get { return identifier; }
        }

        public string Name { get; set; }
        public MMMapType FileType { get; set; }
        public MapModel ParentFileModel { get; set; }
        public string ParentIdentifier { get; set; }
        public ObservableCollection<MapModel> ChildFileModels { get; set; } = new ObservableCollection<MapModel>();
        public ObservableCollection<string> ChildsIdentifiers { get; set; } = new ObservableCollection<string>();
        public NodeModel RootNodeModel { get; set; }
        public string RootNodeIdentifier { get; set; }
        public WorkSpaceModel WorkSpaceModel { get; set; }
        public string WorkSpaceIdentifier { get; set; }
        public bool IsConflictFile { get; set; }
        public MapModel ConflictFile { get; set; }
        public MapModel ConflictOriginalFile { get; set; }
        public string ConflictFileId { get; set; }
        public ModifyPriority ModifyPriority { get; set; }
        /// <summary>
        /// The least priority the map is saved with, whatever its nodes report.
        /// </summary>
        public ModifyPriority FileModifyPriority { get; set; }
        /// <summary>
        /// Time stamp of the last modification, null when unmodified.
        /// </summary>
        public string ModifyTime { get; set; }
        public PageLayoutType LayoutType { get; set; }
        public MMLineType LineType { get; set; }
        public int SkinIndex { get; set; }
        public string FontName { get; set; }
        public int FontStyle { get; set; }
        public int FontSize { get; set; }
        public string BackColor { get; set; }
        public string SourceIdentifier { get; set; }
        public NodeModel SourceNodeModel { get; set; }
        public bool Expanded { get; set; }

        /// <summary>
        /// This map first, then the maps below each child, depth first.
        /// </summary>
        public List<MapModel> GetAllMapModel()
        {
            var maps = new List<MapModel> { this };
            foreach (var child in ChildFileModels)
            {
                maps.AddRange(child.GetAllMapModel());
            }
            return maps;
        }

        public IEnumerable<NodeModel> GetNodeModels()
        {
            return RootNodeModel != null ? RootNodeModel.GetAllNodes() : Enumerable.Empty<NodeModel>();
        }
    }
}
