/*
 * Builds random in-memory test data: a workspace whose root Group map grows a tree of Group and
 * Item maps, where each Item map carries a tree of Root, Main, Normal and Label nodes.
 * GenerateTestWorkspace drives GenerateTestMapModel and GeneratetTestNodeModel, which recurse a
 * few levels and add random siblings through the GenerateRandom helpers. Those helpers link each
 * child to its parent by object reference and by identifier. GenerateConlictsData clones such a
 * workspace, edits the local tree and marks one map pair as conflicting. Every Random is seeded
 * from a cryptographic generator.
 */
using Business.BusinessModel.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Business.Enum;
using System.Security.Cryptography;

namespace Business.BusinessModel.Test
{
    public class TestDataGenerate
    {
        
        /// <summary>
        /// Builds a local workspace and a clone of it, then picks a random local map that has a
        /// parent. It removes that map and, if any remain, the parent's last remaining child. The
        /// cloud copy of the parent gets one extra random child, and the two parents are linked as
        /// a conflict pair in both directions.
        /// </summary>
        public static void GenerateConlictsData(out WorkSpaceModel localWorkspace,out WorkSpaceModel cloudWorkspace)
        {
            localWorkspace = GenerateTestWorkspace();
            List<MapModel> mapModelList = localWorkspace.rootFileModel.GetAllMapModel();
            // Cloned before the removals below, so the cloud tree still holds the maps deleted
            // locally.
            cloudWorkspace = CloneWorkspace(localWorkspace);
            List<MapModel> cloudMapModelList =  cloudWorkspace.rootFileModel.GetAllMapModel();
            MapModel parentMap = null;
            bool isOut = true;
            while (isOut)
            {
                // Next(1, Count) excludes index 0, the root map, so the list needs at least two
                // maps or Next throws; the loop repeats until it picks a map that has a parent.
                int index = new Random(GetRandomSeed()).Next(1, mapModelList.Count);
                MapModel mapModel = mapModelList[index];
                if (mapModel.ParentFileModel != null)
                {
                    isOut = false;
                    parentMap = mapModel.ParentFileModel;
                    // Removing from both ChildFileModels and ChildsIdentifiers keeps the two
                    // parallel lists in step.
                    parentMap.ChildFileModels.Remove(mapModel);
                    parentMap.ChildsIdentifiers.Remove(mapModel.identifier);
                    if (parentMap.ChildFileModels.Count > 0)
                    {
                        // A second child, the last one left, is also removed, so the local parent
                        // can lose two children.
                        mapModel = parentMap.ChildFileModels[parentMap.ChildFileModels.Count-1];
                        parentMap.ChildFileModels.Remove(mapModel);
                        parentMap.ChildsIdentifiers.Remove(mapModel.identifier);
                    }
                }
            }
            // Cloud maps are found by the local parent's identifier.
            MapModel cloneMapModel = cloudMapModelList.FirstOrDefault(p => p.identifier.Equals(parentMap.identifier));
            if (cloneMapModel !=null)
            {
                GenerateRandomTestMapModel(cloneMapModel);
            }
            // The conflict link goes both ways: local parent to its cloud copy and the copy back
            // to the local parent.
            parentMap.IsConflictFile = true;
            parentMap.ConflictFile = cloneMapModel;
            cloneMapModel.ConflictOriginalFile = parentMap;
        }


        /// <summary>
        /// Creates the workspace, then the parentless root map, whose call builds the whole tree
        /// beneath it; the root is stored both by reference and by identifier.
        /// </summary>
        public static WorkSpaceModel GenerateTestWorkspace()
        {
            WorkSpaceModel workSpaceModel = GenerateRandomTestWorkspace();
            MapModel rootMap = GenerateTestMapModel(null,workSpaceModel);
            workSpaceModel.rootFileModel = rootMap;
            workSpaceModel.rootFileIdentifier = rootMap.identifier;
            return workSpaceModel;
        }

        public static WorkSpaceModel GenerateRandomTestWorkspace()
        {
            return new WorkSpaceModel
            {
                identifier = Guid.NewGuid().ToString(),
                name = GenerateRandomWorkspaceName()
            };
        }

        /// <summary>
        /// With no parent it makes the root Group map and ties it to the workspace. With a parent
        /// it adds one map plus 3 to 5 siblings to that parent, since Next(3, 6) excludes 6. It
        /// then recurses into the returned map only, so the siblings stay leaves. Item siblings
        /// still get node trees when created. It returns null when the parent is an Item.
        /// </summary>
        public static MapModel GenerateTestMapModel(MapModel parentMap,WorkSpaceModel workSpaceModel)
        {
            MapModel mapModel = GenerateRandomTestMapModel(parentMap);
            if (parentMap == null)
            {
                mapModel.WorkSpaceModel = workSpaceModel;
                mapModel.WorkSpaceIdentifier = workSpaceModel.identifier;
            }
            else
            {
                int count = new Random(GetRandomSeed()).Next(3, 6);
                for (int i = 0; i < count; i++)
                {
                    GenerateRandomTestMapModel(parentMap);
                }
            }
            // Depth is the number of ancestors; recursion continues while fewer than 4, so the
            // chain stops at about five levels. It also stops under an Item, which gives no map.
            int level = 0;
            MapModel currentMap = parentMap;
            while (currentMap != null)
            {
                ++level;
                currentMap = currentMap.ParentFileModel;
            }
            if (level < 4 && mapModel != null)
            {
                GenerateTestMapModel(mapModel, workSpaceModel);
            }
            return mapModel;
        }

        /// <summary>
        /// Chooses the type of a new child. A root is always a Group, and under an Item nothing is
        /// made and null is returned. Under a Group the child becomes an Item when the parent
        /// already has two Group children. Otherwise it becomes an Item on an even draw from 0..19,
        /// which is 10 of 20 values.
        /// </summary>
        public static MapModel GenerateRandomTestMapModel(MapModel parentMap)
        {
            MapModel mapModel = null;
            MMMapType mapType = MMMapType.Group;
            if (parentMap == null)
            {
                mapType = MMMapType.Group;
            }
            else
            {
                if (parentMap.FileType == MMMapType.Item)
                {
                    return mapModel;
                }
                else
                {
                    List<MapModel> childFileModels = new List<MapModel>(parentMap.ChildFileModels);
                    // Checked before adding, so each Group ends up with at most two Group
                    // children; later children are Items.
                    if (childFileModels.FindAll(p => p.FileType == MMMapType.Group).Count >= 2)
                    {
                        mapType = MMMapType.Item;
                    }
                    else if (new Random(GetRandomSeed()).Next(0, 20) %2 ==0)
                    {
                        mapType = MMMapType.Item;
                    }
                }
            }
            mapModel = GenerateRandomTestMapModel(mapType);
            if (mapType == MMMapType.Item)
            {
                // Only Item maps get a node tree; Group maps hold child maps instead.
                NodeModel rootNode = GeneratetTestNodeModel(null, mapModel);
                mapModel.RootNodeModel =rootNode;
                mapModel.RootNodeIdentifier = rootNode.identifier;
            }
            if (parentMap != null)
            {
                // The link is kept in four places: the parent's model list and id list, and the
                // child's parent reference and id; GenerateConlictsData undoes the first two.
                parentMap.ChildFileModels.Add(mapModel);
                parentMap.ChildsIdentifiers.Add(mapModel.identifier);
                mapModel.ParentFileModel = parentMap;
                mapModel.ParentIdentifier = parentMap.identifier;
            }
            return mapModel;
        }

        /// <summary>
        /// Creates an unattached map with a new GUID identifier and a random name; linking is left
        /// to the caller.
        /// </summary>
        public static MapModel GenerateRandomTestMapModel(MMMapType mapType)
        {
            return new MapModel
            {
                identifier = Guid.NewGuid().ToString(),
                FileType = mapType,
                Name = GenerateRandomMapName(mapType)
            };
        }

        /// <summary>
        /// Mirrors GenerateTestMapModel for nodes. The root node is tied to the map, and a non-root
        /// call adds one node plus 3 to 5 siblings to the parent. Recursion follows the returned
        /// node while it has fewer than four ancestors. A chain runs Root, Main, then Normal or
        /// Label, and a Normal continues with Normal nodes.
        /// </summary>
        public static NodeModel GeneratetTestNodeModel(NodeModel parentNode,MapModel mapModel)
        {
            NodeModel nodeModel = GenerateRandomTestNodeModel(parentNode);
            if (parentNode==null)
            {
                nodeModel.MapModel = mapModel;
                nodeModel.MapIdentifier = mapModel.identifier;
            }
            else
            {
                int count = new Random(GetRandomSeed()).Next(3, 6);
                for (int i = 0; i < count; i++)
                {
                    GenerateRandomTestNodeModel(parentNode);
                }
            }
            // Null only when the parent is a Label, which gets no children; returning here ends
            // that branch.
            if (nodeModel==null)
            {
                return null;
            }
            
            // Counts ancestors as in GenerateTestMapModel: the root call has 0, so the deepest
            // recursive call has 4 and makes no further call.
            int level = 0;
            NodeModel currentNode = parentNode;
            while (currentNode != null)
            {
                ++level;
                currentNode = currentNode.ParentNodeModel;
            }
            if (level<4)
            {
                GeneratetTestNodeModel(nodeModel,mapModel);
            }
            return nodeModel;
        }

        /// <summary>
        /// The parent's type sets the child's type. No parent gives Root, Root gives Main, and Main
        /// gives Normal or Label by an even or odd draw. Normal keeps the default Normal, and Label
        /// returns null.
        /// </summary>
        public static NodeModel GenerateRandomTestNodeModel(NodeModel parentNode)
        {
            NodeModel nodeModel = null;
            MMNodeType nodeType = MMNodeType.Normal;
            if (parentNode == null)
            {
                nodeType = MMNodeType.Root;
            }
            else if (parentNode.NodeType == MMNodeType.Root)
            {
                nodeType = MMNodeType.Main;
            }
            else if (parentNode.NodeType == MMNodeType.Main)
            {
                if (new Random(GetRandomSeed()).Next(0, 20) % 2 == 0)
                {
                    nodeType = MMNodeType.Normal;
                }
                else
                {
                    nodeType = MMNodeType.Label;
                }
            }
            else if (parentNode.NodeType == MMNodeType.Label)
            {
                return nodeModel;
            }
            nodeModel = GenerateRandomTestNodeModel(nodeType);
            if (parentNode!=null)
            {
                parentNode.SubNodeModels.Add(nodeModel);
                parentNode.SubNodeIdentifiers.Add(nodeModel.identifier);
                // Balances the sides. For example, 0 right and 0 left puts the child right; then 1
                // right and 0 left puts the next one left; then 1 and 1 puts it right again. The
                // two sides never differ by more than one.
                if (parentNode.RightNodeModels.Count>parentNode.LeftNodeIDs.Count)
                {
                    parentNode.LeftNodeModels.Add(nodeModel);
                    parentNode.LeftNodeIDs.Add(nodeModel.identifier);
                }
                else
                {
                    parentNode.RightNodeModels.Add(nodeModel);
                    parentNode.RightNodeIDs.Add(nodeModel.identifier);
                }
                // Children take the map from their parent, so every node points at the Item map
                // given to the root.
                nodeModel.MapModel = parentNode.MapModel;
                nodeModel.MapIdentifier = parentNode.MapIdentifier;
                nodeModel.ParentNodeModel = parentNode;
                nodeModel.ParentIdentifier = parentNode.identifier;
            }
            return nodeModel;
        }

        public static NodeModel GenerateRandomTestNodeModel(MMNodeType nodeType)
        {
            return new NodeModel
            {
                identifier = Guid.NewGuid().ToString(),
                NodeType = nodeType,
                NodeString = GenerateRandomNodeString(nodeType)
            };
        }


        /// <summary>
        /// Static, lazily filled list of six sample strings used as node text, shared by all calls.
        /// </summary>
        private static List<string> nodeStrings;

        public static List<string> NodeStrings
        {
            get
            {
                // Filled on first access and reused afterwards.
                if (nodeStrings==null)
                {
                    nodeStrings = new List<string>();
                    nodeStrings.Add("0月27日0—24时，31个省（自治区、直辖市）和新疆生产建设兵团报告新增确诊病例42例，其中境外输入病例20例（上海7例，陕西6例，广东2例，天津1例，河北1例，内蒙古1例，河南1例，四川1例），本土病例22例（均在新疆）；无新增死亡病例；无新增疑似病例。");
                    nodeStrings.Add("当日新增治愈出院病例8例，解除医学观察的密切接触者500人，重症病例与前一日持平。");
                    nodeStrings.Add("境外输入现有确诊病例267例（其中重症病例3例），无现有疑似病例。累计确诊病例3284例，累计治愈出院病例3017例，无死亡病例。");
                    nodeStrings.Add("截至10月27日24时，据31个省（自治区、直辖市）和新疆生产建设兵团报告，现有确诊病例298例（其中重症病例4例），累计治愈出院病例80936例，累计死亡病例4634例，累计报告确诊病例85868例，无现有疑似病例。累计追踪到密切接触者853920人，尚在医学观察的密切接触者9907人。");
                    nodeStrings.Add("31个省（自治区、直辖市）和新疆生产建设兵团报告新增无症状感染者38例（境外输入19例）；当日转为确诊病例24例（境外输入2例）；当日解除医学观察14例（均为境外输入）；尚在医学观察无症状感染者570例（境外输入408例）。");
                    nodeStrings.Add("累计收到港澳台地区通报确诊病例5904例。其中，香港特别行政区5308例（出院5053例，死亡105例），澳门特别行政区46例（出院46例），台湾地区550例（出院502例，死亡7例）。");
                }
                return nodeStrings;
            }

        }

        public static string GenerateRandomWorkspaceName()
        {
            string name = "新建项目";
            // Next(0, 20) yields 0 to 19, so names can repeat across workspaces.
            int count = new Random(GetRandomSeed()).Next(0, 20);
            return name + count;
        }

        public static string GenerateRandomMapName(MMMapType mapType)
        {
            string name = "新建文件";
            // Group maps get one extra character on the base name before the number is appended.
            if (mapType == MMMapType.Group)
            {
                name += "夹";
            }
            int count = new Random(GetRandomSeed()).Next(0, 20);
            name = name + count;
            return name;
        }

        /// <summary>
        /// Root nodes get a fixed text, and Main nodes a fixed prefix plus 0 to 19. Normal or Label
        /// nodes get a random sample string on an even draw, otherwise a type-specific prefix plus
        /// 0 to 19. Any other type gets an empty string.
        /// </summary>
        public static string GenerateRandomNodeString(MMNodeType nodeType)
        {
            string nodeString = "";
           
            if (nodeType == MMNodeType.Root)
            {
                nodeString = "中心节点";
            }
            else if (nodeType == MMNodeType.Main)
            {
                nodeString = "主节点";
                int count = new Random(GetRandomSeed()).Next(0, 20);
                nodeString = nodeString + count;
            }
            else if ((nodeType == MMNodeType.Normal)||(nodeType==MMNodeType.Label))
            {
               
                int count = new Random(GetRandomSeed()).Next(0, 20);
                if (count % 2 == 0)
                {
                    // The upper bound of Next is exclusive, so Count lets it pick the last string.
                    count = new Random(GetRandomSeed()).Next(0, NodeStrings.Count);
                    nodeString = NodeStrings[count];
                }
                else
                {
                    if (nodeType == MMNodeType.Normal)
                    {
                        nodeString = "标准节点";
                    }
                    else
                    {
                        nodeString = "标注节点";
                    }
                   
                    count = new Random(GetRandomSeed()).Next(0, 20);
                    nodeString = nodeString + count;
                }
               
            }
            return nodeString;
        }

        public static WorkSpaceModel CloneWorkspace(WorkSpaceModel workSpaceModel)
        {
            WorkSpaceModel cloneWorkspaceModel = new WorkSpaceModel
            {
                identifier = workSpaceModel.identifier,
                name = workSpaceModel.name
            };
            // The map tree is copied through MapModelClone, and the clone's root identifier is
            // taken from the copied root, not the source.
            MapModel cloneMapModel = MapModelClone.CloneMapModel(workSpaceModel.rootFileModel);
            cloneWorkspaceModel.rootFileModel = cloneMapModel;
            cloneWorkspaceModel.rootFileIdentifier = cloneMapModel.identifier;
            return cloneWorkspaceModel;
        }

        //生成真随机数
        private static int GetRandomSeed()
        {
            // Four random bytes become an Int32 seed, possibly negative, which Random accepts.
            // Seeding each new Random this way keeps instances created in quick succession from
            // sharing a time-based seed and producing the same sequence.
            byte[] bytes = new byte[4];
            using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            return BitConverter.ToInt32(bytes, 0);
        }

    }
}
