/*
 * Tests FileModifyCheckManager, which compares nodes snapshotted before an edit with the live
 * nodes of a map, rates the change, and saves the map, its parent folders and the workspace time.
 * Each test builds maps in memory and snapshots them through GetPreModifiedNodeModel and
 * UpdateNodesModifyCheckPool. It then edits a node and calls CheckFileModifyState against the real
 * database. Results are checked on the models' ModifyPriority and ModifyTime, on rows read with
 * raw commands from MapTable and WorkSpaceTable, and on messages collected from SendMessageEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Business.BusinessModel;
using Business.BusinessModel.Model;
using Business.Enum;
using Business.FileModifyCheck;
using DAL;
using Infrastucture.EventNames;
using Mono.Data.Sqlite;
using Xunit;

namespace Business.Tests
{
    public class FileModifyCheckTests
    {
        /// <summary>
        /// Every map and folder gets a new GUID identifier, so database rows left by other tests or
        /// runs never match the rows a test reads.
        /// </summary>
        private readonly FileModifyCheckManager checker = FileModifyCheckManager.GetInstance();

        /// <summary>
        /// Links the new map to its parent in both directions. An Item map also gets a root node
        /// with one Main child whose text is main; the tests edit that child.
        /// </summary>
        private static MapModel NewMap(MapModel parent, MMMapType type = MMMapType.Item)
        {
            var map = new MapModel { identifier = Guid.NewGuid().ToString(), Name = "map", FileType = type, ParentFileModel = parent, ParentIdentifier = parent?.identifier };
            parent?.ChildFileModels.Add(map);
            if (type == MMMapType.Item)
            {
                map.RootNodeModel = new NodeModel { NodeType = MMNodeType.Root, NodeString = "root", MapModel = map };
                NodeModelTests.AddChild(map.RootNodeModel, MMNodeType.Main).NodeString = "main";
            }
            return map;
        }

        /// <summary>
        /// A folder is a parentless Group map. Its workspace identifier lets the check write a
        /// WorkSpaceTable row.
        /// </summary>
        private static MapModel NewFolder()
        {
            var folder = NewMap(null, MMMapType.Group);
            folder.WorkSpaceIdentifier = Guid.NewGuid().ToString();
            return folder;
        }

        /// <summary>
        /// Puts the map's current nodes into the check pool. Later checks compare against this
        /// state, so this must run before the edit.
        /// </summary>
        private void Snapshot(MapModel map)
        {
            var snapshots = new List<NodeModel>();
            checker.GetPreModifiedNodeModel(map.RootNodeModel, snapshots, true);
            checker.UpdateNodesModifyCheckPool(map, snapshots);
        }

        /// <summary>
        /// Returns the priority that a single edit to the Main node earns, starting from floor. For
        /// example, floor Medium with a Low edit still gives Medium, as the last rating case shows.
        /// </summary>
        private ModifyPriority Rate(Action<NodeModel> edit, ModifyPriority floor = ModifyPriority.None)
        {
            var map = NewMap(NewFolder());
            map.FileModifyPriority = floor;
            Snapshot(map);
            edit(map.RootNodeModel.SubNodeModels[0]);
            checker.CheckFileModifyState(map, DatabaseType.RealDatabase);
            // A modify time is set exactly when a change was found, so None always pairs with a
            // null time.
            Assert.Equal(map.ModifyPriority == ModifyPriority.None, map.ModifyTime == null);
            return map.ModifyPriority;
        }

        private static SqliteCommand Command(string sql, string identifier)
        {
            var command = new SqliteCommand(sql, DataInstanceManager.GetConnection(DatabaseType.RealDatabase));
            command.Parameters.AddWithValue("@p0", identifier);
            return command;
        }

        private static List<string[]> Rows(string sql, string identifier)
        {
            var rows = new List<string[]>();
            using (var reader = Command(sql, identifier).ExecuteReader())
            {
                while (reader.Read())
                {
                    // Every column is read back as text: a NULL becomes an empty string, and the
                    // integer 3 becomes "3".
                    rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => reader[i].ToString()).ToArray());
                }
            }
            return rows;
        }

        [Fact]
        public void CheckSavesTheMapAndItsParents()
        {
            var folder = NewFolder();
            var map = NewMap(folder);
            Snapshot(map);
            var node = map.RootNodeModel.SubNodeModels[0];
            node.NodeString = "edited";

            checker.CheckFileModifyState(map, DatabaseType.RealDatabase);

            // A text change rates High, and the priority and time are copied up to the parent
            // folder.
            Assert.Equal(ModifyPriority.High, map.ModifyPriority);
            Assert.Equal(ModifyPriority.High, folder.ModifyPriority);
            Assert.Equal(map.ModifyTime, folder.ModifyTime);
            foreach (var saved in new[] { map, folder })
            {
                var row = Assert.Single(Rows("SELECT name, parentIdentifier, modifyPriority, modifyTime FROM MapTable WHERE identifier = @p0", saved.identifier));
                // The folder has no parent, so its column reads empty. Both rows carry the name
                // map and a priority of 3.
                Assert.Equal(new[] { "map", saved.ParentIdentifier ?? "", "3", map.ModifyTime }, row);
            }
            var workspace = Assert.Single(Rows("SELECT modifyTime FROM WorkSpaceTable WHERE identifier = @p0", folder.WorkSpaceIdentifier));
            Assert.False(string.IsNullOrEmpty(workspace[0]));

            // Once the map is removed from the pool, undoing the edit no longer brings the
            // priority back to None.
            checker.RemoveNodesFromModifiedCheckPool(map);
            node.NodeString = "main";
            checker.CheckFileModifyState(map, DatabaseType.RealDatabase);
            Assert.Equal(ModifyPriority.High, map.ModifyPriority);
        }

        [Fact]
        public void EachEditIsRatedAtItsLevel()
        {
            // Changes to size, type, formulas, tables, lines and children rate High. Border and
            // non-empty line colour changes rate Medium, while position and folding changes rate
            // Low.
            Assert.Equal(ModifyPriority.High, Rate(n => n.FontSize = 20));
            Assert.Equal(ModifyPriority.High, Rate(n => n.NodeType = MMNodeType.Normal));
            Assert.Equal(ModifyPriority.High, Rate(n => n.FormulaModels.Add(new FormulaModel())));
            Assert.Equal(ModifyPriority.High, Rate(n => n.TableInfos.Add(new TableInfo())));
            Assert.Equal(ModifyPriority.High, Rate(n => n.AddLineData(new FlowChartLineModel { ePoint = new System.Windows.Point(1, 2) })));
            Assert.Equal(ModifyPriority.High, Rate(n => NodeModelTests.AddChild(n)));
            Assert.Equal(ModifyPriority.Medium, Rate(n => n.BorderType = MMBorderType.Oval));
            Assert.Equal(ModifyPriority.Medium, Rate(n => n.LineColor = "#FF0000FF"));
            // Setting the colour to an empty string rates as no change.
            Assert.Equal(ModifyPriority.None, Rate(n => n.LineColor = ""));
            Assert.Equal(ModifyPriority.Low, Rate(n => n.NodeLocation = new KeyValuePair<int, int>(5, 5)));
            Assert.Equal(ModifyPriority.Low, Rate(n => n.HideSubNode = true));
            Assert.Equal(ModifyPriority.None, Rate(n => { }));
            Assert.Equal(ModifyPriority.Medium, Rate(n => n.HideSubNode = true, ModifyPriority.Medium));
        }

        [Fact]
        public void ParentIsClearedOnlyWhenNoMapIsModified()
        {
            var folder = NewFolder();
            var first = NewMap(folder);
            var second = NewMap(folder);
            Snapshot(first);
            Snapshot(second);
            var node = first.RootNodeModel.SubNodeModels[0];
            node.NodeString = "edited";
            checker.CheckFileModifyState(first, DatabaseType.RealDatabase);
            Assert.Equal(ModifyPriority.High, folder.ModifyPriority);

            // Checking the unedited sibling rates it None but leaves the folder at High, because
            // the other child is still modified.
            checker.CheckFileModifyState(second, DatabaseType.RealDatabase);
            Assert.Equal(ModifyPriority.None, second.ModifyPriority);
            Assert.Equal(ModifyPriority.High, folder.ModifyPriority);

            // When the only edit is undone, the folder drops to None and its time is cleared.
            node.NodeString = "main";
            checker.CheckFileModifyState(first, DatabaseType.RealDatabase);
            Assert.Equal(ModifyPriority.None, folder.ModifyPriority);
            Assert.Null(folder.ModifyTime);
        }

        [Fact]
        public void FailedSaveRollsBackAndIsReported()
        {
            // Unlike NewFolder, this folder is given no workspace identifier.
            var folder = NewMap(null, MMMapType.Group);
            var map = NewMap(folder);
            Snapshot(map);
            map.RootNodeModel.NodeString = "edited";
            var messages = Messages.Listen();

            // The workspace row needs an identifier, so the save fails after the maps are written.
            checker.CheckFileModifyState(map, DatabaseType.RealDatabase);

            // One error is published, marked to be logged and not shown. The map row written
            // earlier in the same save is gone.
            var message = Assert.Single(messages);
            Assert.Equal(MessageType.Error, message.Type);
            Assert.False(message.IsShow);
            Assert.Empty(Rows("SELECT identifier FROM MapTable WHERE identifier = @p0", map.identifier));
        }

        [Fact]
        public void TransactionHandsItsErrorOnOrThrowsIt()
        {
            var id = Guid.NewGuid().ToString();
            Exception received = null;
            Action change = () =>
            {
                Command("INSERT INTO WorkSpaceTable (identifier) VALUES (@p0)", id).ExecuteNonQuery();
                throw new InvalidOperationException("fails");
            };

            // With a handler, the error is passed to it and not thrown; with a null handler, it is
            // rethrown. In both cases the inserted row is rolled back.
            DataInstanceManager.DataTransactionChangeAction(change, e => received = e, false);
            Assert.IsType<InvalidOperationException>(received);
            Assert.Throws<InvalidOperationException>(() => DataInstanceManager.DataTransactionChangeAction(change, null, false));
            Assert.Empty(Rows("SELECT identifier FROM WorkSpaceTable WHERE identifier = @p0", id));
        }
    }
}
