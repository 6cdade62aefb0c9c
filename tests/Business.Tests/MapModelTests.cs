/*
 * Checks that the model trees built by TestDataGenerate are consistent, and how deeply
 * NodeModelClone copies a node. AssertNodeTree walks a node tree recursively. It requires each
 * node to point to its map, each identifier list to mirror its model list, the left and right
 * children together to be exactly the children, and child types to follow childTypes. The
 * workspace test walks every generated map; the conflict test checks that the local and cloud
 * trees share no objects and that the conflict pair is linked both ways.
 */
using System.Collections.Generic;
using System.Linq;
using Business.BusinessModel;
using Business.BusinessModel.Model;
using Business.BusinessModel.Test;
using Business.Enum;
using Xunit;

namespace Business.Tests
{
    public class MapModelTests
    {
        /// <summary>
        /// Lists the allowed child types for each parent type: a Root holds only Main nodes, a Main
        /// holds Normal or Label nodes, a Normal holds Normal nodes, and a Label holds none. A
        /// parent type missing from this table makes the lookup throw.
        /// </summary>
        private static readonly Dictionary<MMNodeType, MMNodeType[]> childTypes = new Dictionary<MMNodeType, MMNodeType[]>
        {
            { MMNodeType.Root, new[] { MMNodeType.Main } },
            { MMNodeType.Main, new[] { MMNodeType.Normal, MMNodeType.Label } },
            { MMNodeType.Normal, new[] { MMNodeType.Normal } },
            { MMNodeType.Label, new MMNodeType[0] },
        };

        private static void AssertNodeTree(NodeModel node, MapModel map)
        {
            Assert.Same(map, node.MapModel);
            Assert.Equal(map.identifier, node.MapIdentifier);
            Assert.Equal(node.SubNodeModels.Select(p => p.Identifier), node.SubNodeIdentifiers);
            Assert.Equal(node.LeftNodeModels.Select(p => p.Identifier), node.LeftNodeIDs);
            Assert.Equal(node.RightNodeModels.Select(p => p.Identifier), node.RightNodeIDs);
            // Both sides are sorted by identifier, so the left and right order may differ, but
            // each child must appear on exactly one side.
            Assert.Equal(node.SubNodeModels.OrderBy(p => p.Identifier), node.LeftNodeModels.Concat(node.RightNodeModels).OrderBy(p => p.Identifier));
            foreach (var child in node.SubNodeModels)
            {
                Assert.Contains(child.NodeType, childTypes[node.NodeType]);
                Assert.Same(node, child.ParentNodeModel);
                Assert.Equal(node.Identifier, child.ParentIdentifier);
                // Recursion reaches every depth, with map passed down unchanged.
                AssertNodeTree(child, map);
            }
        }

        [Fact]
        public void GenerateTestWorkspaceBuildsAConsistentTree()
        {
            var workspace = TestDataGenerate.GenerateTestWorkspace();
            var rootMap = workspace.rootFileModel;
            Assert.Equal(rootMap.identifier, workspace.rootFileIdentifier);
            Assert.Equal(workspace.identifier, rootMap.WorkSpaceIdentifier);
            Assert.Equal(MMMapType.Group, rootMap.FileType);

            var maps = rootMap.GetAllMapModel();
            Assert.Contains(maps, p => p.FileType == MMMapType.Item);
            foreach (var map in maps)
            {
                Assert.Equal(map.ChildFileModels.Select(p => p.identifier), map.ChildsIdentifiers);
                Assert.All(map.ChildFileModels, p => Assert.Same(map, p.ParentFileModel));
                Assert.All(map.ChildFileModels, p => Assert.Equal(map.identifier, p.ParentIdentifier));
                // Item maps are leaves that hold a node tree, while Group maps hold child maps and
                // have no root node.
                if (map.FileType == MMMapType.Item)
                {
                    Assert.Empty(map.ChildFileModels);
                    Assert.Equal(MMNodeType.Root, map.RootNodeModel.NodeType);
                    Assert.Equal(map.RootNodeModel.Identifier, map.RootNodeIdentifier);
                    Assert.NotEmpty(map.RootNodeModel.SubNodeModels);
                    AssertNodeTree(map.RootNodeModel, map);
                }
                else
                {
                    Assert.Null(map.RootNodeModel);
                }
            }
        }

        [Fact]
        public void GenerateConlictsDataGivesTwoSeparateTrees()
        {
            TestDataGenerate.GenerateConlictsData(out var local, out var cloud);
            var localMaps = local.rootFileModel.GetAllMapModel();
            var cloudMaps = cloud.rootFileModel.GetAllMapModel();

            Assert.Equal(local.identifier, cloud.identifier);
            // The two trees share no map or node object, even though every local map identifier
            // also appears in the cloud tree.
            Assert.Empty(localMaps.Intersect(cloudMaps));
            Assert.Empty(localMaps.SelectMany(p => p.GetNodeModels()).Intersect(cloudMaps.SelectMany(p => p.GetNodeModels())));
            Assert.Subset(new HashSet<string>(cloudMaps.Select(p => p.identifier)), new HashSet<string>(localMaps.Select(p => p.identifier)));
            foreach (var map in cloudMaps.Where(p => p.RootNodeModel != null))
            {
                AssertNodeTree(map.RootNodeModel, map);
            }

            // Exactly one local map is marked as a conflict. Its cloud twin has the same
            // identifier and points back to it.
            var parent = Assert.Single(localMaps, p => p.IsConflictFile);
            var twin = parent.ConflictFile;
            Assert.Contains(twin, cloudMaps);
            Assert.Same(parent, twin.ConflictOriginalFile);
            Assert.Equal(parent.identifier, twin.identifier);
            // The local parent lost one or two child maps; the cloud twin gained one.
            Assert.InRange(twin.ChildFileModels.Count - parent.ChildFileModels.Count, 2, 3);
        }

        [Fact]
        public void NodeModelCloneIsASnapshot()
        {
            var node = new NodeModel { NodeString = "before" };
            var child = NodeModelTests.AddChild(node);
            node.FormulaModels.Add(new FormulaModel { formulaLatex = "x" });
            node.TableInfos.Add(new TableInfo { Rows = 1, Columns = 1, Cells = { "cell" } });
            node.TextAttributeModels.Add(new TextAttributeModel { Length = 1 });
            node.AddLineData(new FlowChartLineModel { offSet = { 1 } });
            node.CustomContentWidth["0"] = 100;

            // Formulas, table cells, text attributes, line offsets and content widths are copied,
            // so the later edits leave the snapshot as it was.
            var snapshot = NodeModelClone.Clone(node);
            node.NodeString = "after";
            node.FormulaModels[0].formulaLatex = "y";
            node.TableInfos[0].Cells[0] = "changed";
            node.TextAttributeModels[0].Length = 2;
            node.GetAllLineData()[0].offSet.Add(2);
            node.CustomContentWidth["0"] = 200;
            NodeModelTests.AddChild(node);

            Assert.Equal(node.Identifier, snapshot.Identifier);
            Assert.Equal("before", snapshot.NodeString);
            Assert.Equal("x", snapshot.FormulaModels[0].formulaLatex);
            Assert.Equal("cell", snapshot.TableInfos[0].Cells[0]);
            Assert.Equal(1, snapshot.TextAttributeModels[0].Length);
            Assert.Equal(new[] { 1 }, snapshot.GetAllLineData()[0].offSet);
            Assert.Equal(100, snapshot.CustomContentWidth["0"]);
            // Child nodes are shared and not copied: the snapshot holds the original child and not
            // the one added after cloning.
            Assert.Same(child, Assert.Single(snapshot.SubNodeModels));
        }
    }
}
