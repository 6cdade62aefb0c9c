/*
 * Keeps copies of nodes taken before an edit and, after the edit, works out how much each map file
 * has changed, then saves that state. Callers clone nodes with the GetPreModifiedNodeModel methods
 * and register the clones per map with UpdateNodesModifyCheckPool. Later, CheckFileModifyState
 * compares each registered copy with the node of the same Identifier now in the map and ranks the
 * differences as High, Medium, Low or None. It writes the result to the map's ModifyPriority and
 * ModifyTime, pushes it up the ParentFileModel chain, and saves the map and the changed ancestors
 * in one data transaction. The copies stay in the pool until RemoveNodesFromModifiedCheckPool
 * drops them for that map, so repeated checks keep comparing against the earliest registered
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Business.BusinessModel;
using Business.BusinessModel.Model;
using Business.BusinessModel.Repository;
using Business.Enum;
using Business.Model;
using Common;
using DAL;
using Infrastucture;
using Infrastucture.EventNames;
using Newtonsoft.Json;
using Action = System.Action;
using Utils = Common.Utils;

namespace Business.FileModifyCheck
{
    /// <summary>
    /// One shared instance, reached through GetInstance, holds the snapshot pool. Copies registered
    /// by one caller are therefore seen by every later check on the same map, whoever makes it.
    /// </summary>
    public class FileModifyCheckManager
    {
        /// <summary>
        /// Created on the first GetInstance call and kept for the rest of the process. The
        /// constructor is private, so this is the only instance.
        /// </summary>
        private static FileModifyCheckManager _instance;

        /// <summary>
        /// Pool of pre-edit node clones for each map. Lookups scan Keys and match on Identifier
        /// instead of using the dictionary's own key equality. A different MapModel instance with
        /// the same Identifier therefore finds the entry, and the stored key stays whichever
        /// instance registered first.
        /// </summary>
        private readonly Dictionary<MapModel, List<NodeModel>> NodeModifyInfo
            = new Dictionary<MapModel, List<NodeModel>>();

        /// <summary>
        /// Map-level pool, keyed and searched the same way as NodeModifyInfo. In this class it is
        /// only emptied and pruned by the two private helpers further down.
        /// </summary>
        private readonly Dictionary<MapModel, MapModel> MapModifyInfo
            = new Dictionary<MapModel, MapModel>();

        private FileModifyCheckManager()
        {
        }

        /// <summary>
        /// Creates the instance lazily on first use; every later call returns that same object.
        /// </summary>
        public static FileModifyCheckManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new FileModifyCheckManager();
            }

            return _instance;
        }

        /// <summary>
        /// 更新节点修改检查池
        /// </summary>
        /// <param name="mapModel"></param>
        /// <param name="preModifiedNodes"></param>
        public void UpdateNodesModifyCheckPool(MapModel mapModel, List<NodeModel> preModifiedNodes)
        {
            // A null map is ignored and nothing is registered. preModifiedNodes, however, must not
            // be null, because both branches below enumerate or copy it.
            if (mapModel == null)
            {
                return;
            }

            // Linear scan by Identifier, so the cost grows with the number of maps that currently
            // hold snapshots.
            var cacheKey = NodeModifyInfo.Keys.FirstOrDefault(p => p.Identifier.Equals(mapModel.Identifier));

            if (cacheKey != null)
            {
                //在修改检查池中找到该脑图
                if (NodeModifyInfo.TryGetValue(cacheKey, out var needCheckNodes))
                {
                    // Only nodes whose Identifier is not pooled yet are added, so the first
                    // snapshot of a node is its baseline. Example: a node cloned with title A is
                    // edited to B and cloned again, and the B copy is ignored. If it is later
                    // edited back to A, it compares equal to the baseline and adds no change.
                    foreach (var nodeModel in preModifiedNodes)
                    {
                        if (needCheckNodes.FirstOrDefault(p => p.Identifier.Equals(nodeModel.Identifier)) == null)
                        {
                            needCheckNodes.Add(nodeModel);
                        }
                    }
                }
            }
            else
            {
                //在修改检查池中没找到该脑图
                //在修改检查池中添加该脑图和修改前的节点状态
                var nodeModels = new List<NodeModel>();
                // The pool gets its own list, so later additions do not touch the caller's list.
                // The node objects inside are the same references the caller passed.
                nodeModels.AddRange(preModifiedNodes);
                NodeModifyInfo.Add(mapModel, nodeModels);
            }
        }

        /// <summary>
        /// 从修改检查池中移除对应脑图的节点信息
        /// </summary>
        /// <param name="mapModel"></param>
        public void RemoveNodesFromModifiedCheckPool(MapModel mapModel)
        {
            // Once the entry is dropped, CheckFileModifyState does nothing for this map until
            // snapshots are registered again.
            var cacheKey = NodeModifyInfo.Keys.FirstOrDefault(p => p.Identifier.Equals(mapModel.Identifier));

            if (cacheKey != null)
            {
                NodeModifyInfo.Remove(cacheKey);
            }
        }

        /// <summary>
        /// Clones each node in order, so the result lines up index for index with the input. A null
        /// list gives an empty list, and a null element is passed unchanged to the clone helper.
        /// </summary>
        public List<NodeModel> GetPreModifiedNodeModels(List<NodeModel> nodeModels)
        {
            var results = new List<NodeModel>();

            if (nodeModels == null)
            {
                return results;
            }

            foreach (var nodeModel in nodeModels)
            {
                var cacheNodeModel = GetPreModifiedNodeModel(nodeModel);

                results.Add(cacheNodeModel);
            }

            return results;
        }

        /// <summary>
        /// Appends the clone of nodeModel to the caller's list. When recursively is set, it then
        /// walks SubNodeModels depth first, so each parent comes before its children. Example: root
        /// R with children C1 and C2, where C1 has child D, yields R, C1, D, C2. SubNodeModels must
        /// be non-null on every visited node when recursing.
        /// </summary>
        public void GetPreModifiedNodeModel(NodeModel nodeModel, List<NodeModel> nodeModels, bool recursively = false)
        {
            if (nodeModel == null || nodeModels == null)
            {
                return;
            }

            var cacheNodeModel = GetPreModifiedNodeModel(nodeModel);

            nodeModels.Add(cacheNodeModel);

            if (recursively)
            {
                //递归检查所有子节点
                foreach (var subNodeModel in nodeModel.SubNodeModels)
                {
                    // The same list and flag are passed down, so the whole subtree ends up
                    // flattened in one list.
                    GetPreModifiedNodeModel(subNodeModel, nodeModels, recursively);
                }
            }
        }

        public NodeModel GetPreModifiedNodeModel(NodeModel nodeModel)
        {
            // The snapshot is whatever NodeModelClone.Clone returns. If it shared mutable state
            // with the live node, an edit would change both sides and later comparisons would see
            // no difference.
            return NodeModelClone.Clone(nodeModel);
        }

        /// <summary>
        /// 检查节点对应的脑图文件的状态
        /// </summary>
        /// <param name="mapModel"></param>
        /// <param name="databaseType"></param>
        /// <param name="checkPriority"></param>
        public void CheckFileModifyState(MapModel mapModel, DatabaseType databaseType, ModifyPriority checkPriority = ModifyPriority.High)
        {
            // Only maps in the real database are tracked. Any other DatabaseType, or a null map,
            // leaves all state untouched and saves nothing.
            if (mapModel == null || databaseType != DatabaseType.RealDatabase)
            {
                return;
            }

            try
            {
                // If this map has no registered snapshots, nothing is computed: priority and time
                // stay as they are and nothing is saved.
                var cacheKey = NodeModifyInfo.Keys.FirstOrDefault(p => p.Identifier.Equals(mapModel.Identifier));

                if (cacheKey != null && NodeModifyInfo.TryGetValue(cacheKey, out var needChecknodes))
                {
                    //获取修改后的节点状态
                    var modifiedNodes = mapModel.GetNodeModels().ToList();
                    // Starts at None and only ever rises, so after the loop it holds the highest
                    // priority found among the nodes compared.
                    var modifyPriority = ModifyPriority.None;

                    // Snapshots are walked in registration order. The matching live node is found
                    // by Identifier in a list taken once from GetNodeModels before the loop.
                    foreach (var modifiedNode in needChecknodes)
                    {
                        var nodeModel =
                            modifiedNodes.FirstOrDefault(p => p.Identifier.Equals(modifiedNode.Identifier));

                        // A snapshot whose node no longer exists in the map is skipped. A deletion
                        // is only ranked through another snapshot, such as the parent's, whose
                        // child list now differs.
                        if (nodeModel != null)
                        {
                            //比较节点修改的优先级
                            var priority = CompareNodeWithModifiedNode(nodeModel, modifiedNode);

                            // The live node goes first and the snapshot second, which is the order
                            // CompareNodeWithModifiedNode expects.
                            if (modifyPriority < priority)
                            {
                                modifyPriority = priority;
                            }

                            //如果节点修改优先级已经超出比较优先级，则不再进行比较
                            if (modifyPriority >= checkPriority)
                            {
                                // Scanning stops once the requested threshold is met. With the
                                // default High, the first node ranked High ends the loop. With a
                                // lower threshold, the first node reaching it ends the loop, so
                                // later nodes that would rank higher are never compared.
                                break;
                            }
                        }
                    }

                    // The file-level priority is a floor: node comparisons can lift the result
                    // above it but never below it. Example: if no node differs (None) and
                    // FileModifyPriority is set, the stored priority is FileModifyPriority.
                    if (modifyPriority < mapModel.FileModifyPriority)
                    {
                        modifyPriority = mapModel.FileModifyPriority;
                    }

                    //更新当前脑图文件修改状态
                    mapModel.ModifyPriority = modifyPriority;

                    // ModifyTime is cleared only when the result is exactly None. Any other result
                    // stamps the current time, which is refreshed on every check that finds a
                    // change, even if the priority stays the same.
                    if (modifyPriority == ModifyPriority.None)
                    {
                        //无修改
                        mapModel.ModifyTime = null;
                    }
                    else
                    {
                        //有修改，当前时间戳作为修改时间
                        mapModel.ModifyTime = Utils.GetCurrentTimeStamp();
                    }

                    //更新当前脑图父脑图文件的修改状态
                    var parentMaps = UpdateParentModifyState(mapModel);

                    // The edited map comes first, followed by the ancestors whose state
                    // UpdateParentModifyState changed, nearest parent first.
                    var needSaveMaps = new List<MapModel>();
                    needSaveMaps.Add(mapModel);
                    needSaveMaps.AddRange(parentMaps);

                    //一个事务保存当前脑图和父级脑图信息
                    //并标记相应的工作空间的更新时间
                    DataInstanceManager.DataTransactionChangeAction(() =>
                    {
                        // The map's priority and time were set in memory before this action runs.
                        // If the action fails, the in-memory objects keep the new values while the
                        // stored copies do not.
                        var mapRepository = new MapRepository(DatabaseType.RealDatabase);

                        mapRepository.SaveToDatabase(needSaveMaps, null);
                        // Only the edited map is passed for the workspace time update; its
                        // ancestors are persisted through the list saved just above.
                        mapRepository.UpdateMapsWorkspaceModifyTime(mapModel, true);
                    }, null, false);
                }
            }
            catch (Exception e)
            {
                // Any exception in the check, including during the save, is published as an error
                // TrackedMessage through SendMessageEvent instead of being thrown. The call itself
                // gives the caller no sign of whether the state was saved.
                var message = new TrackedMessage(GetType().FullName, MessageType.Error, e, false);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>()
                    .Publish(message);
            }
        }

        /// <summary>
        /// Walks every ancestor through ParentFileModel and returns those whose priority or time it
        /// changed, so the caller can save them. mapModel's own priority picks the branch and does
        /// not change during the walk, so the whole chain is handled either as a raise or as a
        /// possible clear.
        /// </summary>
        public List<MapModel> UpdateParentModifyState(MapModel mapModel)
        {
            var parentMaps = new List<MapModel>();
            var parentMapModel = mapModel.ParentFileModel;

            //向上递归更新父级脑图的修改状态
            while (parentMapModel != null)
            {
                // Raise path: an ancestor takes the child's priority and time when its own
                // priority is not greater. An ancestor that outranks the child is left as it is
                // and not returned, but the walk still moves on to its parent, which may still be
                // raised.
                if (mapModel.ModifyPriority >= ModifyPriority.Low)
                {
                    // Equal priority also qualifies. The ancestor's ModifyTime is then refreshed
                    // to the child's newer stamp, and the ancestor is added to the save list
                    // again.
                    if (parentMapModel.ModifyPriority <= mapModel.ModifyPriority)
                    {
                        parentMapModel.ModifyPriority = mapModel.ModifyPriority;
                        parentMapModel.ModifyTime = mapModel.ModifyTime;

                        parentMaps.Add(parentMapModel);
                    }

                    // The walk advances whether or not this ancestor was updated, so it always
                    // goes up to the top of the chain.
                    parentMapModel = parentMapModel.ParentFileModel;
                }
                else
                {
                    //取消修改状态
                    //需要确保其它所有子文件都没有修改，才可以取消修改状态
                    //包括子子孙孙文件

                    var childMaps = parentMapModel.GetAllMapModel();
                    // GetAllMapModel includes the ancestor itself, so it is removed to leave only
                    // descendants. The edited map is among them and does not block a clear while
                    // its priority is below Low and its time is empty, which is how
                    // CheckFileModifyState leaves it for None.
                    childMaps.Remove(parentMapModel);

                    // A descendant counts as modified when its priority is at least Low or it
                    // still carries a non-empty ModifyTime. A leftover timestamp on its own is
                    // enough to keep an ancestor marked.
                    var modified = childMaps.FirstOrDefault(p =>
                        p.ModifyPriority >= ModifyPriority.Low || !string.IsNullOrEmpty(p.ModifyTime));

                    //不存在被修改的子文件，并且当前文件也没有修改，则取消修改状态
                    if (modified == null && parentMapModel.FileModifyPriority < ModifyPriority.Low)
                    {
                        // Example: parent P has child maps A and B. After A's edit is undone, P is
                        // cleared only if B and every deeper map are unmodified and P's own
                        // FileModifyPriority is below Low. Otherwise P is left untouched and is
                        // not returned for saving.
                        parentMapModel.ModifyPriority = ModifyPriority.None;
                        parentMapModel.ModifyTime = null;

                        parentMaps.Add(parentMapModel);
                    }

                    // There is no early exit. Every ancestor up to the top is tested, each against
                    // its full set of descendants.
                    parentMapModel = parentMapModel.ParentFileModel;
                }
            }

            return parentMaps;
        }
        /// <summary>
        /// Ranks how a node differs between its live state (nodeModel, read from the map) and its
        /// registered snapshot (modifiedNode), returning at the first difference. All High checks
        /// come before the Medium check, which comes before the Low checks, so the result is the
        /// first group, in that order, that contains a difference. Optional strings treat null and
        /// empty as equal and otherwise compare ordinally and case-sensitively. Lists compare Count
        /// through ?. first, then their elements by position.
        /// </summary>
        private ModifyPriority CompareNodeWithModifiedNode(NodeModel nodeModel, NodeModel modifiedNode)
        {
            #region 高优先级修改检查

            //修改前后节点父节点ID位置变化了
            if (!string.IsNullOrEmpty(nodeModel.ParentIdentifier))
            {
                // Parent identifier: null and empty both mean no parent. Moving a node to another
                // parent, to the top, or from the top is High.
                if (string.IsNullOrEmpty(modifiedNode.ParentIdentifier))
                {
                    return ModifyPriority.High;
                }
                else
                {
                    if (!nodeModel.ParentIdentifier.Equals(modifiedNode.ParentIdentifier))
                    {
                        return ModifyPriority.High;
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(modifiedNode.ParentIdentifier))
                {
                    return ModifyPriority.High;
                }
            }

            //修改前后节点父节点对象位置变化了
            if (nodeModel.ParentNodeModel != null)
            {
                // The parent object is compared by its Identifier in addition to ParentIdentifier,
                // so a difference in either one is enough to rank High.
                if (modifiedNode.ParentNodeModel == null)
                {
                    return ModifyPriority.High;
                }
                else
                {
                    if (!nodeModel.ParentNodeModel.Identifier.Equals(modifiedNode.ParentNodeModel.Identifier))
                    {
                        return ModifyPriority.High;
                    }
                }
            }
            else
            {
                if (modifiedNode.ParentNodeModel != null)
                {
                    return ModifyPriority.High;
                }
            }

            //标题修改
            if (nodeModel.NodeType != MMNodeType.Image)
            {
                // Title text. Image nodes skip this and the other text, font, colour, formula and
                // content-width checks, as well as the Medium check. All remaining checks still
                // apply to them.
                if (!string.IsNullOrEmpty(nodeModel.NodeString))
                {
                    if (!string.IsNullOrEmpty(modifiedNode.NodeString))
                    {
                        if (!nodeModel.NodeString.Equals(modifiedNode.NodeString))
                        {
                            return ModifyPriority.High;
                        }
                    }
                    else
                    {
                        return ModifyPriority.High;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(modifiedNode.NodeString))
                    {
                        return ModifyPriority.High;
                    }
                }
            }

            //文本排版方式修改
            if (nodeModel.NodeType != MMNodeType.Image)
            {
                // Alignment is compared with !=, so any change of value ranks High.
                if (nodeModel.Alignment != modifiedNode.Alignment)
                {
                    return ModifyPriority.High;
                }
            }

            if (nodeModel.NodeType != MMNodeType.Image)
            {
                // Font name follows the rule that null and empty are equal; style and size below
                // are compared directly with !=.
                if (!string.IsNullOrEmpty(nodeModel.FontName))
                {
                    if (!string.IsNullOrEmpty(modifiedNode.FontName))
                    {
                        if (!nodeModel.FontName.Equals(modifiedNode.FontName))
                        {
                            return ModifyPriority.High;
                        }
                    }
                    else
                    {
                        return ModifyPriority.High;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(modifiedNode.FontName))
                    {
                        return ModifyPriority.High;
                    }
                }
                if (nodeModel.FontStyle != modifiedNode.FontStyle)
                {
                    return ModifyPriority.High;
                }
                if (nodeModel.FontSize != modifiedNode.FontSize)
                {
                    return ModifyPriority.High;
                }
                //字符属性发生修改
                if (nodeModel.HasHighWithModifiedNode(modifiedNode))
                {
                    // HasHighWithModifiedNode is called on the live node with the snapshot as
                    // argument. A true result ends the comparison with High.
                    return ModifyPriority.High;
                }
            }

            if (nodeModel.NodeType != MMNodeType.Image)
            {
                // Content, text and border colours are compared as plain strings. Two spellings of
                // the same colour, for example in different letter case, count as a change.
                if (!string.IsNullOrEmpty(nodeModel.ContentColor))
                {
                    if (!string.IsNullOrEmpty(modifiedNode.ContentColor))
                    {
                        if (!nodeModel.ContentColor.Equals(modifiedNode.ContentColor))
                        {
                            return ModifyPriority.High;
                        }
                    }
                    else
                    {
                        return ModifyPriority.High;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(modifiedNode.ContentColor))
                    {
                        return ModifyPriority.High;
                    }
                }
                if (!string.IsNullOrEmpty(nodeModel.TextColor))
                {
                    if (!string.IsNullOrEmpty(modifiedNode.TextColor))
                    {
                        if (!nodeModel.TextColor.Equals(modifiedNode.TextColor))
                        {
                            return ModifyPriority.High;
                        }
                    }
                    else
                    {
                        return ModifyPriority.High;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(modifiedNode.TextColor))
                    {
                        return ModifyPriority.High;
                    }
                }
                if (!string.IsNullOrEmpty(nodeModel.BorderColor))
                {
                    if (!string.IsNullOrEmpty(modifiedNode.BorderColor))
                    {
                        if (!nodeModel.BorderColor.Equals(modifiedNode.BorderColor))
                        {
                            return ModifyPriority.High;
                        }
                    }
                    else
                    {
                        return ModifyPriority.High;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(modifiedNode.BorderColor))
                    {
                        return ModifyPriority.High;
                    }
                }
            }

            //公式修改
            if (nodeModel.NodeType != MMNodeType.Image)
            {
                // Formula counts are compared as nullable ints. A null list against an empty one
                // gives null != 0, which ranks High, as does any difference in count.
                if ((nodeModel.FormulaModels?.Count) != (modifiedNode.FormulaModels?.Count))
                {
                    return ModifyPriority.High;
                }
                if (nodeModel.FormulaModels != null && modifiedNode.FormulaModels != null)
                {
                    // Formulas are paired by position, so swapping two formulas is a change even
                    // if the set stays the same. Each pair compares formulaLatex, formulaLocation
                    // and the two Base64 string fields.
                    for (int i = 0; i < nodeModel.FormulaModels.Count; i++)
                    {
                        var formulaModel = nodeModel.FormulaModels[i];
                        var modifiedformulaModel = modifiedNode.FormulaModels[i];

                        if (!string.IsNullOrEmpty(formulaModel.formulaLatex))
                        {
                            if (!string.IsNullOrEmpty(modifiedformulaModel.formulaLatex))
                            {
                                if (!formulaModel.formulaLatex.Equals(modifiedformulaModel.formulaLatex))
                                {
                                    return ModifyPriority.High;
                                }
                            }
                            else
                            {
                                return ModifyPriority.High;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(modifiedformulaModel.formulaLatex))
                            {
                                return ModifyPriority.High;
                            }
                        }
                        if (formulaModel.formulaLocation != modifiedformulaModel.formulaLocation)
                        {
                            return ModifyPriority.High;
                        }
                        if (!string.IsNullOrEmpty(formulaModel.formulaBase64))
                        {
                            if (!string.IsNullOrEmpty(modifiedformulaModel.formulaBase64))
                            {
                                if (!formulaModel.formulaBase64.Equals(modifiedformulaModel.formulaBase64))
                                {
                                    return ModifyPriority.High;
                                }
                            }
                            else
                            {
                                return ModifyPriority.High;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(modifiedformulaModel.formulaBase64))
                            {
                                return ModifyPriority.High;
                            }
                        }
                        if (!string.IsNullOrEmpty(formulaModel.formulaSvgBase64))
                        {
                            if (!string.IsNullOrEmpty(modifiedformulaModel.formulaSvgBase64))
                            {
                                if (!formulaModel.formulaSvgBase64.Equals(modifiedformulaModel.formulaSvgBase64))
                                {
                                    return ModifyPriority.High;
                                }
                            }
                            else
                            {
                                return ModifyPriority.High;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(modifiedformulaModel.formulaSvgBase64))
                            {
                                return ModifyPriority.High;
                            }
                        }
                    }
                }
            }

            //Table 修改
            if ((nodeModel.TableInfos?.Count) != (modifiedNode.TableInfos?.Count))
            {
                return ModifyPriority.High;
            }

            // Tables are checked for every node type, image nodes included. After the count check,
            // each pair at the same index must pass IsEqual.
            if (nodeModel.TableInfos != null && modifiedNode.TableInfos != null)
            {
                var tableInfos = nodeModel.TableInfos;
                var modifiedTableInfos = modifiedNode.TableInfos;

                int length = tableInfos.Count;

                // length comes from the live list. The counts were already shown equal, so
                // indexing the snapshot list stays in range.
                for (int index = 0; index < length; ++index)
                {
                    if (!tableInfos[index].IsEqual(modifiedTableInfos[index]))
                    {
                        return ModifyPriority.High;
                    }
                }
            }

            //子节点修改
            if ((nodeModel.SubNodeModels?.Count) != (modifiedNode.SubNodeModels?.Count))
            {
                // Child lists compare only Identifiers in order, so adding, removing or reordering
                // a child ranks High. Edits inside a child are left to that child's own snapshot.
                return ModifyPriority.High;
            }
            if (nodeModel.SubNodeModels != null && modifiedNode.SubNodeModels != null)
            {
                // The count check above guarantees equal lengths, so the paired index is valid for
                // both lists.
                for (int i = 0; i < nodeModel.SubNodeModels.Count; i++)
                {
                    var subNode = nodeModel.SubNodeModels[i];
                    var modifiedSubNode = modifiedNode.SubNodeModels[i];

                    if (!subNode.Identifier.Equals(modifiedSubNode.Identifier))
                    {
                        return ModifyPriority.High;
                    }
                }
            }

            //左子节点修改
            if ((nodeModel.LeftNodeModels?.Count) != (modifiedNode.LeftNodeModels?.Count))
            {
                // Left and right child lists use the same ordered Identifier comparison as
                // SubNodeModels.
                return ModifyPriority.High;
            }
            if (nodeModel.LeftNodeModels != null && modifiedNode.LeftNodeModels != null)
            {
                for (int i = 0; i < nodeModel.LeftNodeModels.Count; i++)
                {
                    var subNode = nodeModel.LeftNodeModels[i];
                    var modifiedSubNode = modifiedNode.LeftNodeModels[i];

                    if (!subNode.Identifier.Equals(modifiedSubNode.Identifier))
                    {
                        return ModifyPriority.High;
                    }
                }
            }

            //右子节点修改
            if ((nodeModel.RightNodeModels?.Count) != (modifiedNode.RightNodeModels?.Count))
            {
                return ModifyPriority.High;
            }
            if (nodeModel.RightNodeModels != null && modifiedNode.RightNodeModels != null)
            {
                for (int i = 0; i < nodeModel.RightNodeModels.Count; i++)
                {
                    var subNode = nodeModel.RightNodeModels[i];
                    var modifiedSubNode = modifiedNode.RightNodeModels[i];

                    if (!subNode.Identifier.Equals(modifiedSubNode.Identifier))
                    {
                        return ModifyPriority.High;
                    }
                }
            }

            //热连接修改
            if ((nodeModel.LinkModels?.Count) != (modifiedNode.LinkModels?.Count))
            {
                return ModifyPriority.High;
            }
            if (nodeModel.LinkModels != null && modifiedNode.LinkModels != null)
            {
                // This list and the attribute, colour, mark-line and line lists below are compared
                // by serializing both sides with Newtonsoft's default settings and comparing the
                // JSON text. Any difference in a serialized property counts, and so does a
                // different element order.
                var linkModel = JsonConvert.SerializeObject(nodeModel.LinkModels);
                var modifiedLinkModel = JsonConvert.SerializeObject(modifiedNode.LinkModels);

                if (!linkModel.Equals(modifiedLinkModel))
                {
                    return ModifyPriority.High;
                }
            }

            //文本属性修改
            if ((nodeModel.TextAttributeModels?.Count) != (modifiedNode.TextAttributeModels?.Count))
            {
                return ModifyPriority.High;
            }
            if (nodeModel.TextAttributeModels != null && modifiedNode.TextAttributeModels != null)
            {
                var attributeModel = JsonConvert.SerializeObject(nodeModel.TextAttributeModels);
                var modifiedAttributeModel = JsonConvert.SerializeObject(modifiedNode.TextAttributeModels);

                if (!attributeModel.Equals(modifiedAttributeModel))
                {
                    return ModifyPriority.High;
                }
            }

            //背景色修改
            if ((nodeModel.BgColorModels?.Count) != (modifiedNode.BgColorModels?.Count))
            {
                return ModifyPriority.High;
            }
            if (nodeModel.BgColorModels != null && modifiedNode.BgColorModels != null)
            {
                var backgroundColor = JsonConvert.SerializeObject(nodeModel.BgColorModels);
                var modifiedBackgroundColor = JsonConvert.SerializeObject(modifiedNode.BgColorModels);

                if (!backgroundColor.Equals(modifiedBackgroundColor))
                {
                    return ModifyPriority.High;
                }
            }

            //前景色修改
            if ((nodeModel.FgColorModels?.Count) != (modifiedNode.FgColorModels?.Count))
            {
                return ModifyPriority.High;
            }
            if (nodeModel.FgColorModels != null && modifiedNode.FgColorModels != null)
            {
                var foregroundColor = JsonConvert.SerializeObject(nodeModel.FgColorModels);
                var modifiedForegroundColor = JsonConvert.SerializeObject(modifiedNode.FgColorModels);

                if (!foregroundColor.Equals(modifiedForegroundColor))
                {
                    return ModifyPriority.High;
                }
            }
            // Mark lines and line data use the same count-then-JSON comparison as the lists above
            // and also rank High.
            if ((nodeModel.MarkLineModels?.Count) != (modifiedNode.MarkLineModels?.Count))
            {
                return ModifyPriority.High;
            }
            if (nodeModel.MarkLineModels != null && modifiedNode.MarkLineModels != null)
            {
                var lineModel = JsonConvert.SerializeObject(nodeModel.MarkLineModels);
                var modifiedlineModel = JsonConvert.SerializeObject(modifiedNode.MarkLineModels);

                if (!lineModel.Equals(modifiedlineModel))
                {
                    return ModifyPriority.High;
                }
            }
            if ((nodeModel.LinesData?.Count) != (modifiedNode.LinesData?.Count))
            {
                return ModifyPriority.High;
            }
            if (nodeModel.LinesData != null && modifiedNode.LinesData != null)
            {
                var lineData = JsonConvert.SerializeObject(nodeModel.LinesData);
                var modifiedLineData = JsonConvert.SerializeObject(modifiedNode.LinesData);

                if (!lineData.Equals(modifiedLineData))
                {
                    return ModifyPriority.High;
                }
            }

            //子脑图修改
            if (nodeModel.NodeType != MMNodeType.Image && nodeModel.NodeType != MMNodeType.Label)
            {
                // Content maps are skipped for Image and Label nodes. For other types only the
                // maps' Identifiers are compared in order, so changes inside a nested map are not
                // looked at here.
                if ((nodeModel.ContentMapModels?.Count) != (modifiedNode.ContentMapModels?.Count))
                {
                    return ModifyPriority.High;
                }
                if (nodeModel.ContentMapModels != null && modifiedNode.ContentMapModels != null)
                {
                    for (int i = 0; i < nodeModel.ContentMapModels.Count; i++)
                    {
                        var subMapModel = nodeModel.ContentMapModels[i];
                        var modifiedSubMapModel = modifiedNode.ContentMapModels[i];

                        if (!subMapModel.Identifier.Equals(modifiedSubMapModel.Identifier))
                        {
                            return ModifyPriority.High;
                        }
                    }
                }
            }

            //等级修改
            if (nodeModel.Rank != modifiedNode.Rank)
            {
                // Rank is compared for every node type.
                return ModifyPriority.High;
            }

            //图片节点修改
            if (nodeModel.NodeType == MMNodeType.Image)
            {
                // Unlike the other checks, this one reads only the live node. An image node that
                // has a resource file from ImageUtil but is not marked uploaded ranks High
                // whenever this point is reached, whatever the snapshot holds.
                if (!string.IsNullOrEmpty(ImageUtil.GetImageNodeResFile(nodeModel.Identifier)) && !nodeModel.NodeImageUploaded)
                {
                    return ModifyPriority.High;
                }
            }

            //图片旋转角度修改
            if (nodeModel.NodeType == MMNodeType.Image)
            {
                // Rotation is compared only for image nodes.
                if (nodeModel.ImgRotateAngle != modifiedNode.ImgRotateAngle)
                {
                    return ModifyPriority.High;
                }
            }

            //文本脑图节点内容块宽度修改
            if (nodeModel.NodeType != MMNodeType.Image)
            {
                // A width table present on only one side ranks High.
                if (nodeModel.CustomContentWidth != null)
                {
                    if (modifiedNode.CustomContentWidth == null)
                    {
                        return ModifyPriority.High;
                    }

                    // Widths are compared per key of the live node's dictionary. A key missing
                    // from the snapshot yields TryGetValue's default, so it differs unless the
                    // live width equals that default. Keys found only in the snapshot are not
                    // compared.
                    foreach (var skinIndex in nodeModel.customContentWidth.Keys)
                    {
                        var findLocalWidth = nodeModel.customContentWidth.TryGetValue(skinIndex, out var width);

                        modifiedNode.customContentWidth.TryGetValue(skinIndex, out var newWidth);

                        if (findLocalWidth && width != newWidth)
                        {
                            return ModifyPriority.High;
                        }
                    }
                }
                else if (modifiedNode.CustomContentWidth != null)
                {
                    return ModifyPriority.High;
                }
            }

            //节点图片尺寸修改
            if (nodeModel.ImageSize.Key != modifiedNode.ImageSize.Key)
            {
                // ImageSize is compared on both Key and Value for every node type, not only image
                // nodes.
                return ModifyPriority.High;
            }
            if (nodeModel.ImageSize.Value != modifiedNode.ImageSize.Value)
            {
                return ModifyPriority.High;
            }

            #endregion

            #region 中优先级修改检查

            if (nodeModel.NodeType != MMNodeType.Image)
            {
                // The Medium group is a single call, made only for non-image nodes. Image nodes go
                // straight from the High checks to the Low ones.
                if (nodeModel.HasMediumWithModifiedNode(modifiedNode))
                {
                    return ModifyPriority.Medium;
                }
            }

            #endregion

            #region 低优先级修改检查

            //相对中心点偏移量修改
            if (nodeModel.RelativeLocation?.X != modifiedNode.RelativeLocation?.X ||
                nodeModel.RelativeLocation?.Y != modifiedNode.RelativeLocation?.Y)
            {
                // The relative offset is compared per component through ?.. A location present on
                // one side and missing on the other differs, while two missing locations are
                // equal.
                return ModifyPriority.Low;
            }

            //其它属性修改
            if (nodeModel.HasLowWithModifiedNode(modifiedNode))
            {
                // Any further Low-level differences are left to HasLowWithModifiedNode on the live
                // node, which is reached only when the offset matches.
                return ModifyPriority.Low;
            }

            //子分支隐藏状态修改
            if (nodeModel.HideSubNode != modifiedNode.HideSubNode)
            {
                // Collapsing or expanding a node's children ranks Low. CheckFileModifyState still
                // stamps a ModifyTime for it, since only None clears the time.
                return ModifyPriority.Low;
            }

            #endregion

            // Reached only when every check above found no difference.
            return ModifyPriority.None;
        }

        /// <summary>
        /// 清空所有修改检查池中的脑图信息
        /// </summary>
        private void ClearAllMapsInModifiedCheckPool()
        {
            // Empties only the map-level pool; NodeModifyInfo keeps its snapshots.
            MapModifyInfo.Clear();
        }

        /// <summary>
        /// 从修改检查池中移除对应的脑图文件信息
        /// </summary>
        /// <param name="mapModel"></param>
        private void RemoveMapFromModifiedCheckPool(MapModel mapModel)
        {
            // Same Identifier-based linear lookup as the node pool, so any instance with a
            // matching Identifier removes the entry.
            var cacheKey = MapModifyInfo.Keys.FirstOrDefault(p => p.Identifier.Equals(mapModel.Identifier));

            if (cacheKey != null)
            {
                MapModifyInfo.Remove(cacheKey);
            }
        }

        /// <summary>
        /// Map-level counterpart of CompareNodeWithModifiedNode. It returns High for the first
        /// difference in layout, style, font, background, parent, workspace, child files, root,
        /// source or conflict data. It returns Medium for a name or expansion change and None
        /// otherwise; there is no Low group.
        /// </summary>
        private ModifyPriority CompareMapWithModifiedMap(MapModel mapModel, MapModel modifiedMap)
        {
            #region 高优先级修改检查

            if (mapModel.LayoutType != modifiedMap.LayoutType)
            {
                return ModifyPriority.High;
            }
            if (mapModel.LineType != modifiedMap.LineType)
            {
                return ModifyPriority.High;
            }
            if (mapModel.SkinIndex != modifiedMap.SkinIndex)
            {
                return ModifyPriority.High;
            }
            // Map strings follow the same rule as node strings: null and empty are equal, and
            // other values compare ordinally.
            if (!string.IsNullOrEmpty(mapModel.FontName))
            {
                if (!string.IsNullOrEmpty(modifiedMap.FontName))
                {
                    if (!mapModel.FontName.Equals(modifiedMap.FontName))
                    {
                        return ModifyPriority.High;
                    }
                }
                else
                {
                    return ModifyPriority.High;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(modifiedMap.FontName))
                {
                    return ModifyPriority.High;
                }
            }
            if (mapModel.FontStyle != modifiedMap.FontStyle)
            {
                return ModifyPriority.High;
            }
            if (mapModel.FontSize != modifiedMap.FontSize)
            {
                return ModifyPriority.High;
            }
            if (!string.IsNullOrEmpty(mapModel.BackColor))
            {
                if (!string.IsNullOrEmpty(modifiedMap.BackColor))
                {
                    if (!mapModel.BackColor.Equals(modifiedMap.BackColor))
                    {
                        return ModifyPriority.High;
                    }
                }
                else
                {
                    return ModifyPriority.High;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(modifiedMap.BackColor))
                {
                    return ModifyPriority.High;
                }
            }
            if (!string.IsNullOrEmpty(mapModel.ParentIdentifier))
            {
                if (!string.IsNullOrEmpty(modifiedMap.ParentIdentifier))
                {
                    if (!mapModel.ParentIdentifier.Equals(modifiedMap.ParentIdentifier))
                    {
                        return ModifyPriority.High;
                    }
                }
                else
                {
                    return ModifyPriority.High;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(modifiedMap.ParentIdentifier))
                {
                    return ModifyPriority.High;
                }
            }
            if (mapModel.ParentFileModel != null)
            {
                if (modifiedMap.ParentFileModel != null)
                {
                    if (!mapModel.ParentFileModel.Identifier.Equals(modifiedMap.ParentFileModel.Identifier))
                    {
                        return ModifyPriority.High;
                    }
                }
            }
            else
            {
                if (modifiedMap.ParentFileModel != null)
                {
                    return ModifyPriority.High;
                }
            }
            if (!string.IsNullOrEmpty(mapModel.WorkSpaceIdentifier))
            {
                if (!string.IsNullOrEmpty(modifiedMap.WorkSpaceIdentifier))
                {
                    if (!mapModel.WorkSpaceIdentifier.Equals(modifiedMap.WorkSpaceIdentifier))
                    {
                        return ModifyPriority.High;
                    }
                }
                else
                {
                    return ModifyPriority.High;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(modifiedMap.WorkSpaceIdentifier))
                {
                    return ModifyPriority.High;
                }
            }
            if (mapModel.WorkSpaceModel != null)
            {
                if (modifiedMap.WorkSpaceModel != null)
                {
                    if (!mapModel.WorkSpaceModel.identifier.Equals(modifiedMap.WorkSpaceModel.identifier))
                    {
                        return ModifyPriority.High;
                    }
                }
            }
            else
            {
                if (modifiedMap.WorkSpaceModel != null)
                {
                    return ModifyPriority.High;
                }
            }
            // Child files are compared by Identifier in order, so reordering them ranks High just
            // like adding or removing one.
            if ((mapModel.ChildFileModels?.Count) != (modifiedMap.ChildFileModels?.Count))
            {
                return ModifyPriority.High;
            }
            if (mapModel.ChildFileModels != null && modifiedMap.ChildFileModels != null)
            {
                for (int i = 0; i < mapModel.ChildFileModels.Count; i++)
                {
                    var childMapModel = mapModel.ChildFileModels[i];
                    var modifiedChildFile = modifiedMap.ChildFileModels[i];

                    if (!childMapModel.Identifier.Equals(modifiedChildFile.Identifier))
                    {
                        return ModifyPriority.High;
                    }
                }
            }
            // Root, source and conflict links are each checked twice: once through the stored
            // identifier string and once through the linked object's Identifier.
            if (!string.IsNullOrEmpty(mapModel.RootNodeIdentifier))
            {
                if (!string.IsNullOrEmpty(modifiedMap.RootNodeIdentifier))
                {
                    if (!mapModel.RootNodeIdentifier.Equals(modifiedMap.RootNodeIdentifier))
                    {
                        return ModifyPriority.High;
                    }
                }
                else
                {
                    return ModifyPriority.High;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(modifiedMap.RootNodeIdentifier))
                {
                    return ModifyPriority.High;
                }
            }
            if (mapModel.RootNodeModel != null)
            {
                if (modifiedMap.RootNodeModel != null)
                {
                    if (!mapModel.RootNodeModel.Identifier.Equals(modifiedMap.RootNodeModel.Identifier))
                    {
                        return ModifyPriority.High;
                    }
                }
            }
            else
            {
                if (modifiedMap.RootNodeModel != null)
                {
                    return ModifyPriority.High;
                }
            }
            if (!string.IsNullOrEmpty(mapModel.SourceIdentifier))
            {
                if (!string.IsNullOrEmpty(modifiedMap.SourceIdentifier))
                {
                    if (!mapModel.SourceIdentifier.Equals(modifiedMap.SourceIdentifier))
                    {
                        return ModifyPriority.High;
                    }
                }
                else
                {
                    return ModifyPriority.High;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(modifiedMap.SourceIdentifier))
                {
                    return ModifyPriority.High;
                }
            }
            if (mapModel.SourceNodeModel != null)
            {
                if (modifiedMap.SourceNodeModel != null)
                {
                    if (!mapModel.SourceNodeModel.Identifier.Equals(modifiedMap.SourceNodeModel.Identifier))
                    {
                        return ModifyPriority.High;
                    }
                }
            }
            else
            {
                if (modifiedMap.SourceNodeModel != null)
                {
                    return ModifyPriority.High;
                }
            }
            if (!string.IsNullOrEmpty(mapModel.ConflictFileId))
            {
                if (!string.IsNullOrEmpty(modifiedMap.ConflictFileId))
                {
                    if (!mapModel.ConflictFileId.Equals(modifiedMap.ConflictFileId))
                    {
                        return ModifyPriority.High;
                    }
                }
                else
                {
                    return ModifyPriority.High;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(modifiedMap.ConflictFileId))
                {
                    return ModifyPriority.High;
                }
            }
            if (mapModel.ConflictFile != null)
            {
                if (modifiedMap.ConflictFile != null)
                {
                    if (!mapModel.ConflictFile.Identifier.Equals(modifiedMap.ConflictFile.Identifier))
                    {
                        return ModifyPriority.High;
                    }
                }
            }
            else
            {
                if (modifiedMap.ConflictFile != null)
                {
                    return ModifyPriority.High;
                }
            }
            if (mapModel.ConflictOriginalFile != null)
            {
                if (modifiedMap.ConflictOriginalFile != null)
                {
                    if (!mapModel.ConflictOriginalFile.Identifier.Equals(modifiedMap.ConflictOriginalFile.Identifier))
                    {
                        return ModifyPriority.High;
                    }
                }
            }
            else
            {
                if (modifiedMap.ConflictOriginalFile != null)
                {
                    return ModifyPriority.High;
                }
            }

            #endregion

            #region 中优先级修改检查

            // The name and expansion state are checked only after every High check has passed, and
            // a difference in either returns Medium.
            if (!mapModel.Name.Equals(modifiedMap.Name))
            {
                return ModifyPriority.Medium;
            }

            if (mapModel.Expanded != modifiedMap.Expanded)
            {
                return ModifyPriority.Medium;
            }

            #endregion

            return ModifyPriority.None;
        }
    }
}
