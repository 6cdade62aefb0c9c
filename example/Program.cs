/*
 * Runs the library's jobs in order: saves a formula group with two symbols and reads them back,
 * builds a workspace whose folder map holds an item map with a root and two main nodes, snapshots
 * those nodes, edits one and lets the modify checker rate the map, then sets and undoes a node's
 * text through an action. Messages the library sends through the event aggregator are printed as
 * they arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Business.BusinessModel;
using Business.BusinessModel.Model;
using Business.BusinessModel.Repository;
using Business.BusinessModel.Undo.Actions;
using Business.Enum;
using Business.FileModifyCheck;
using DAL;
using Infrastucture;
using Infrastucture.EventNames;

namespace Example
{
    /// <summary>
    /// Runs each job of the library once and prints one line a step.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // Subscribing first lets messages from every later step reach the console; a message
            // without an exception prints an empty last part.
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>()
                .Subscribe(m => Console.WriteLine($"message: {m.Type} {m.Message} {m.Exception?.Message}"));

            var group = new FormulaGroupModel { Identifier = "greek", Name = "Greek", GroupType = FormulaGroupType.Custom };
            Console.WriteLine($"formula group saved: {new FormulaGroupRepository().SaveToDatabase(group)}");
            var items = new List<FormulaItemModel>
            {
                new FormulaItemModel { Identifier = "beta", GroupIdentifier = "greek", Latex = @"\beta", Index = 2 },
                new FormulaItemModel { Identifier = "alpha", GroupIdentifier = "greek", Latex = @"\alpha", Index = 1 },
            };
            Console.WriteLine($"formula symbols saved: {new FormulaItemRepository().SaveToDatabase(items)}");
            // Reads the symbols back as rows, which is why the field is the lower-case latex.
            var latexes = new FormulaItemRepository().GetAllByGroupId("greek").Select(p => p.latex);
            Console.WriteLine($"symbols of {new FormulaGroupRepository().GetModel("greek").Name}: {string.Join(" ", latexes)}");

            var workspace = new WorkSpaceModel { identifier = Guid.NewGuid().ToString(), name = "Project" };
            var folder = new MapModel { identifier = Guid.NewGuid().ToString(), Name = "Folder", WorkSpaceIdentifier = workspace.identifier };
            // The map has no workspace identifier of its own;
            // MapRepository.UpdateMapsWorkspaceModifyTime finds it by walking ParentFileModel up
            // to the folder, so both the parent link and the ChildFileModels entry are set.
            var map = new MapModel { identifier = Guid.NewGuid().ToString(), Name = "Map", FileType = MMMapType.Item, ParentFileModel = folder, ParentIdentifier = folder.identifier };
            folder.ChildFileModels.Add(map);
            var root = new NodeModel { NodeType = MMNodeType.Root, NodeString = "Centre" };
            foreach (var text in new[] { "First", "Second" })
            {
                var child = new NodeModel { NodeType = MMNodeType.Main, NodeString = text, ParentNodeModel = root, ParentIdentifier = root.Identifier };
                root.SubNodeModels.Add(child);
            }
            map.RootNodeModel = root;
            Console.WriteLine($"map built with {root.GetChildsCount() + 1} nodes");

            var checker = FileModifyCheckManager.GetInstance();
            var snapshots = new List<NodeModel>();
            // The snapshot is taken before the edit below, so the pool holds the old text for
            // CheckFileModifyState to compare against.
            checker.GetPreModifiedNodeModel(root, snapshots, true);
            checker.UpdateNodesModifyCheckPool(map, snapshots);
            root.SubNodeModels[0].NodeString = "First, edited";
            checker.CheckFileModifyState(map, DatabaseType.RealDatabase);
            Console.WriteLine($"after a text edit: map {map.ModifyPriority} at {map.ModifyTime}, folder {folder.ModifyPriority}");

            // Execute and UnExecute reach the action's own cores through AbstractAction; the two
            // prints show NodeString after each.
            var node = root.SubNodeModels[1];
            var action = new SetPropertyAction(node, "NodeString", "Second, renamed");
            action.Execute();
            Console.WriteLine($"set by an action: {node.NodeString}");
            action.UnExecute();
            Console.WriteLine($"undone: {node.NodeString}");
        }
    }
}
