/*
 * Holds one node of a tree of map nodes, linked down through SubNodeModels and up through
 * ParentNodeModel, together with the node's text, font, colour, size, image and connector-line
 * data, and raises PropertyChanged so bound views can follow edits. Most setters first normalise
 * their input, and several then keep the Current* mirror values in step or push MapIdentifier and
 * MapModel down into the children. Connector lines live in the _linesData list of
 * FlowChartLineModel, matched by getID(); the line methods look them up, clone, add, replace,
 * re-key and shift them. Tree-wide operations recurse over SubNodeModels: counting, flattening,
 * label conversion and its rollback, copying, clearing or shifting relative positions, and writing
 * image files. The static image helpers convert between bytes and Bitmap and re-encode oversized
 * images as JPEG, reporting failures through a published message and returning null rather than
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using Business.Base;
using Business.BusinessModel.Model;
using Business.Enum;
using Business.Model;
using Microsoft.Practices.Prism;
using EventNames = Infrastucture.EventNames;
using Point = System.Windows.Point;

namespace Business.BusinessModel
{
    /// <summary>
    /// Parent and child links are not kept in step by this class: adding to SubNodeModels does not
    /// set the child's ParentNodeModel, and only CopyInstance sets it. Most setters do nothing when
    /// the new value equals the stored one and raise PropertyChanged only on a real change;
    /// IsSelected and NodeDirection notify on every set.
    /// </summary>
    public class NodeModel : MMNodeBase, INotifyPropertyChanged
    {
        /// <summary>
        /// The connector lines that belong to this node, matched by the int from getID(). The
        /// setter never stores null: a null value empties the current list in place, so any caller
        /// still holding the old reference sees it emptied, while a non-null value replaces the
        /// reference outright. No change notice is raised in either case.
        /// </summary>
        public List<FlowChartLineModel> LinesData
        {
            get { return _linesData; }
            set
            {
                if (value == null)
                {
                    _linesData.Clear();
                }
                else
                {
                    _linesData = value;
                }
            }
        }

        /// <summary>
        /// Calls DeserializeObject(null) on every stored line. ReplaceLineData calls
        /// SerializeObject(null) on a line before storing it; this is the matching pass over the
        /// lines already held.
        /// </summary>
        public void InitLineData()
        {
            foreach (var lineModel in _linesData)
            {
                lineModel.DeserializeObject(null);
            }
        }

        /// <summary>
        /// Returns the first line whose getID() equals lineID, or null when there is none. With the
        /// default bClone true the caller gets Clone(false), so editing the result does not touch
        /// the stored line; pass false to get the stored instance itself, as AddLineData does for
        /// its duplicate check.
        /// </summary>
        public FlowChartLineModel GetLineData(int lineID, bool bClone = true)
        {
            foreach (var lineModel in _linesData)
            {
                if (lineModel.getID() == lineID)
                {
                    return bClone ? lineModel.Clone(false) : lineModel;
                }
            }

            return null;
        }

        /// <summary>
        /// The same first-match scan as GetLineData, but it never clones, so it is the cheaper way
        /// to test whether an ID is present.
        /// </summary>
        public bool HasLineData(int lineID)
        {
            foreach (var lineModel in _linesData)
            {
                if (lineModel.getID() == lineID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the line only if no stored line already has its ID. On a duplicate it returns false
        /// and the stored line stays as it is; use ReplaceLineData to overwrite. A null argument
        /// throws at getID().
        /// </summary>
        public bool AddLineData(FlowChartLineModel lineData)
        {
            // bClone is false so that the existence check does not build a clone only to throw it
            // away.
            if (GetLineData(lineData.getID(), false) != null)
            {
                return false;
            }
            _linesData.Add(lineData);
            return true;
        }

        /// <summary>
        /// Removes by the argument's ID, so any stored line with that ID is removed, even when it
        /// is not the same instance as the argument.
        /// </summary>
        public bool RemoveLineData(FlowChartLineModel lineData)
        {
            return RemoveLineData(lineData.getID());
        }

        /// <summary>
        /// Removes only the first stored line with the given ID and returns true, or returns false
        /// when none matches.
        /// </summary>
        public bool RemoveLineData(int lineID)
        {
            foreach (var lineModel in _linesData)
            {
                if (lineModel.getID() == lineID)
                {
                    // Returning right after Remove is required: if the foreach went on after the
                    // list had changed, the enumerator would throw InvalidOperationException on
                    // its next step.
                    _linesData.Remove(lineModel);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a new list of clones; the stored list and its lines are left unchanged. newID is
        /// passed through to every Clone call unchanged.
        /// </summary>
        public List<FlowChartLineModel> CloneLinesData(bool newID)
        {
            return _linesData.Select(t => t.Clone(newID)).ToList();
        }

        /// <summary>
        /// Stores lineData in the slot of the first stored line with the same ID and returns true.
        /// When no line matches, it appends lineData and returns false, so false means "added as
        /// new", not failure.
        /// </summary>
        public bool ReplaceLineData(FlowChartLineModel lineData)
        {
            //保存数据线时候，将线条文本格式刷新
            try
            {
                // A failure here is only logged. The replace or append below still goes ahead with
                // the line as it stands.
                lineData.SerializeObject(null);
            }
            catch (Exception e)
            {
                Infrastucture.Logger.LogException("保存线条文本框字体时，序列化出错！", e);
            }

            // An index loop is used so the matching slot can be assigned in place, which keeps the
            // line's position in the list; assigning during a foreach is not possible.
            for (int i = 0; i < _linesData.Count; i++)
            {
                if (_linesData[i].getID() == lineData.getID())
                {
                    _linesData[i] = lineData;
                    return true;
                }
            }
            _linesData.Add(lineData);
            return false;
        }
        /// <summary>
        /// Rewrites each line's eID through the idPairs map, for example {"a": "b"} turns eID "a"
        /// into "b". Lines with an empty eID, or an eID that is not a key, keep it. It is a single
        /// pass, so with {"a": "b", "b": "c"} an eID of "a" ends as "b", not "c". A null map or
        /// list does nothing.
        /// </summary>
        public void UpdateLineDataId(Dictionary<string, string> idPairs)
        {
            if (idPairs != null && _linesData != null)
            {
                foreach (var lineModel in _linesData)
                {
                    if (!string.IsNullOrEmpty(lineModel.eID) && idPairs.ContainsKey(lineModel.eID))
                    {
                        lineModel.eID = idPairs[lineModel.eID];
                    }
                }
            }
        }

        // 复制分支节点时，数据线的坐标偏移量
        public void UpdateLineDataOffset(Vector vector)
        {
            // Applies UpdateLineDataOffsetForLineModel with the same vector to every stored line.
            // A null list does nothing.
            if (_linesData != null)
            {
                foreach (var lineModel in _linesData)
                {
                    UpdateLineDataOffsetForLineModel(lineModel, vector);
                }
            }
        }

        /// <summary>
        /// Moves one line by vector. offSet is a list of ints: entry 0 is read as the start port's
        /// PointInNodeType, entry 1 is never changed here, and from entry 2 on the entries take the
        /// X and Y axes in turn. Only the inner entries move. Afterwards the end points may be
        /// shifted as well, depending on ePos, eID and fPos.
        /// </summary>
        public void UpdateLineDataOffsetForLineModel(FlowChartLineModel lineModel, Vector vector)
        {
            // The loop needs at least three entries. With fewer, no entry moves, but the ePoint
            // and fPoint shifts below still run.
            if (lineModel.offSet != null && lineModel.offSet.Count > 2)
            {
                // vector为原始分支到复制分支的偏移量.
                var pts = lineModel.offSet;
                var count = pts.Count;
                var portFromType = (PointInNodeType)pts[0];


                var isFromPortVertical = (portFromType == PointInNodeType.Top || portFromType == PointInNodeType.Bottom);

                // isVertical is set to the opposite here because the loop flips it before using
                // it, so entry 2 gets isFromPortVertical. Example: for a Top port, entry 2 is on
                // the X axis, entry 3 on Y and entry 4 on X.
                bool isVertical = !isFromPortVertical;

                //从offSet[2]开始，offSet[2]为线段（起点和xy偏差，相对表位置）；offSet[i]和offSet[i+1]为相应的xy偏差
                for (int i = 2; i < count; i ++)
                {
                    // The flip comes before the skip checks, so a skipped entry still uses up its
                    // axis turn and the entries after it keep the correct axes.
                    isVertical = !isVertical;

                    int val = pts[i];
                    // 第一个点和最后一个点是非线条点, 所以不需要偏移
                    if (i == 2 || i == (count - 1))
                    {
                        // Example: with six entries, a Left start port and vector (10, 20),
                        // entries 2 and 5 are skipped, entry 3 gets +10 and entry 4 gets +20.
                        continue;
                    }
                    else if (val < 0)
                    {
                        // Negative entries are left as they are, yet still take their axis turn.
                        // If entry 3 in the example above were -1, it would stay -1 and entry 4
                        // would still get +20.
                        continue;
                    }

                    // x，y依次向上加偏移生成
                    if (isVertical)
                    {
                        // The cast truncates toward zero, so a vector X of 10.9 adds 10 and -3.7
                        // adds -3.
                        pts[i] += (int)vector.X;
                    }
                    else
                    {
                        pts[i] += (int)vector.Y;
                    }
                }
            }

            // The end point moves with the copy when its position is Auto, or when eID is empty.
            // Otherwise ePoint is left where it is.
            if (lineModel.ePos == (int) PointInNodeType.Auto || string.IsNullOrEmpty(lineModel.eID))
            {
                lineModel.ePoint = lineModel.ePoint + vector;
            }

            // The start point moves only when fPos is Auto; unlike the end, an empty ID does not
            // count here.
            if (lineModel.fPos == (int) PointInNodeType.Auto)
            {
                lineModel.fPoint = lineModel.fPoint + vector;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes the caller makes to it change this node's
        /// lines directly.
        /// </summary>
        public List<FlowChartLineModel> GetAllLineData()
        {
            return _linesData;
        }

        /// <summary>
        /// The Current* values are the effective font and colours. The FontName, FontSize,
        /// FontStyle, TextColor, BorderColor and ContentColor setters update them, and so does
        /// SetFont. They raise no change notice of their own.
        /// </summary>
        public string CurrentFontName { get; set; }
        public int CurrentFontSize { get; set; }
        public int CurrentFontStyle { get; set; }
        public string CurrentTextColor { get; set; }
        public string CurrentContentColor { get; set; }
        public string CurrentBorderColor { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name. The null-conditional call means nothing
        /// happens when no handler is attached.
        /// </summary>
        private void OnPropertyChanged(string name)   
        {   
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));   
        }
        private SkinModel skinModel;
        /// <summary>
        /// Changing the skin only raises a notice. It does not recompute CurrentTextColor,
        /// CurrentBorderColor or CurrentContentColor; those read the skin only when their colour
        /// setters receive an empty value.
        /// </summary>
        public SkinModel SkinModel
        {
            get
            {
                return skinModel;
            }
            set
            {
                if (skinModel != value)
                {
                    skinModel = value;
                    OnPropertyChanged("SkinModel");
                }
            }
        }

        private bool canSave;

        /// <summary>
        /// The constructor sets this to true.
        /// </summary>
        public bool CanSave
        {
            get
            {
                return canSave;
            }
            set
            {
                if (canSave != value)
                {
                    canSave = value;
                    OnPropertyChanged("CanSave");
                }
            }
        }
        /// <summary>
        /// The setter is protected, so outside code cannot rename a node. The constructor writes
        /// the backing field directly with a new GUID string, so no notice is raised at
        /// construction.
        /// </summary>
        public string Identifier
        {
            get
            {
                return identifier;
            }
            protected set
            {
                if (identifier != value)
                {
                    identifier = value;
                    OnPropertyChanged("Identifier");
                }
            }
        }

        private String sourceIdentifier;
        public string SourceIdentifier
        {
            get
            {
                return sourceIdentifier;
            }
            set
            {
                if (sourceIdentifier != value)
                {
                    sourceIdentifier = value;
                    OnPropertyChanged("SourceIdentifier");
                }
            }
        }

        /// <summary>
        /// Used by SaveCopyImage to find the image file to copy. When it is empty, SaveCopyImage
        /// writes the image from ContentImage instead.
        /// </summary>
        public string SourceImageID { get; set; }

        private String parentIdentifier;
        public String ParentIdentifier
        {
            get
            {
                return parentIdentifier;
            }
            set
            {
                if (parentIdentifier != value)
                {
                    parentIdentifier = value;
                    OnPropertyChanged("ParentIdentifier");
                }
            }
        }

        private String mapIdentifier;
        /// <summary>
        /// A change is pushed down the whole subtree. Each child's own setter runs and passes the
        /// value on to its children, so one assignment at the top reaches every descendant.
        /// </summary>
        public string MapIdentifier
        {
            get
            {
                return mapIdentifier;
            }
            set
            {
                if (mapIdentifier != value)
                {
                    mapIdentifier = value;
                    if (SubNodeModels != null && SubNodeModels.Count > 0)
                    {
                        foreach (NodeModel node in SubNodeModels)
                        {
                            // A child is assigned when its value is empty or differs from the new
                            // one. When the new value is null and the child's is null too, the
                            // child's setter sees no change and does nothing.
                            if (string.IsNullOrEmpty(node.MapIdentifier) || !node.MapIdentifier.Equals(value))
                            {
                                node.MapIdentifier = value;
                            }
                        }
                    }
                    OnPropertyChanged("MapIdentifier");
                    // SubNodeModels is announced as well, because the children's MapIdentifier
                    // values have just changed.
                    OnPropertyChanged("SubNodeModels");
                }
            }
        }

        private MMNodeType nodeType;
        /// <summary>
        /// NodeType decides which skin colours SkinTextColor, SkinBackColor and SkinBorderColor
        /// return. ConvertAllLabelToNormalNode and its rollback change it.
        /// </summary>
        public MMNodeType NodeType
        {
            get
            {
                return nodeType;
            }
            set
            {
                if (nodeType != value)
                {
                    nodeType = value;
                    OnPropertyChanged("NodeType");
                }
            }
        }

        private MMNodeType oldNodeType;

        /// <summary>
        /// The conversion methods use the value Root here to mean "no earlier type recorded".
        /// ConvertAllLabelToNormalNode fills it in, and RollBackLabelToNormalNodeConvert resets it
        /// to Root.
        /// </summary>
        public MMNodeType OldNodeType
        {
            get
            {
                return oldNodeType;
            }
            set
            {
                if (oldNodeType != value)
                {
                    oldNodeType = value;
                    OnPropertyChanged("OldNodeType");
                }
            }
        }

        /// <summary>
        /// The value is stored as an int and cast back to MMBorderType on read, so an int from
        /// saved data that is not a defined member comes back as an undefined enum value.
        /// </summary>
        public MMBorderType BorderType
        {
            get
            {
                return (MMBorderType)borderType;
            }
            set
            {
                if (borderType != (int)value)
                {
                    borderType = (int)value;
                    OnPropertyChanged("BorderType");
                }
            }
        }

        /// <summary>
        /// LineType, LineThickness, FrontLineCap, EndLineCap, FrontLinePos and EndLinePos all store
        /// ints in the same way as BorderType. Unlike BorderType, their setters raise no
        /// PropertyChanged.
        /// </summary>
        public MMLineType LineType
        {
            get
            {
                return (MMLineType)lineType;
            }
            set
            {
                if (lineType != (int)value)
                {
                    lineType = (int)value;
                }
            }
        }

        public MMLineThickness LineThickness
        {
            get
            {
                return (MMLineThickness)lineThickness;
            }
            set
            {
                if (lineThickness != (int)value)
                {
                    lineThickness = (int)value;
                }
            }
        }

        public LineCapType FrontLineCap
        {
            get
            {
                return (LineCapType) frontLineCap;
            }
            set
            {
                if (frontLineCap != (int) value)
                {
                    frontLineCap = (int) value;
                }
            }
        }

        public LineCapType EndLineCap
        {
            get
            {
                return (LineCapType)endLineCap;
            }
            set
            {
                if (endLineCap != (int)value)
                {
                    endLineCap = (int)value;
                }
            }
        }

        /// <summary>
        /// true when either end has a cap other than Null.
        /// </summary>
        public bool IsCustomCapType()
        {
            if (FrontLineCap != LineCapType.Null) return true;
            if (EndLineCap != LineCapType.Null) return true;
            return false;
        }

        public PointInNodeType FrontLinePos
        {
            get
            {
                return (PointInNodeType)frontLinePos;
            }
            set
            {
                if (frontLinePos != (int) value)
                {
                    frontLinePos = (int) value;
                }
            }
        }

        /// <summary>
        /// 线条结束端的位置
        /// </summary>
        public PointInNodeType EndLinePos
        {
            get
            {
                return (PointInNodeType)endLinePos;
            }
            set
            {
                if (endLinePos != (int) value)
                {
                    endLinePos = (int) value;
                }
            }
        }


        /// <summary>
        /// 判断起始点或结束点是否是非自动计算的位置
        /// </summary>
        /// <returns></returns>
        public bool IsCustomPosType()
        {
            if (FrontLinePos != PointInNodeType.Auto) return true;
            if (EndLinePos != PointInNodeType.Auto) return true;
            return false;
        }

        /// <summary>
        /// 节点相对校级主题的坐标
        /// </summary>
        public Point? RelativeLocation
        {
            // Stored as a string. The getter turns it into an int pair with LocationToKeyValuePair
            // and returns a Point, or returns null when the string is empty.
            get
            {
                if (!string.IsNullOrEmpty(relativeLocation))
                {
                    var pairValue = Business.Base.MMNodeBaseUtils.LocationToKeyValuePair(relativeLocation);
                    return new Point(pairValue.Key, pairValue.Value);
                }
                return null;
            } 
            set 
            {
                if (value != null)
                {
                    // Coordinates are cast to int, which truncates them: a point of (12.6, 7.9) is
                    // stored as "12, 7" in the form KeyValuePairToLocation builds and reads back
                    // as (12, 7).
                    Point relativeLocationPoint = (Point)value;
                    if (!string.IsNullOrEmpty(relativeLocation))
                    {
                        var pairValue = Business.Base.MMNodeBaseUtils.LocationToKeyValuePair(relativeLocation);
                        // The stored pair is compared with the raw double values, so setting (3.5,
                        // 4) over a stored (3, 4) rewrites the same (3, 4). No setter branch
                        // raises a change notice.
                        if (pairValue.Key != relativeLocationPoint.X || pairValue.Value != relativeLocationPoint.Y)
                        {
                            relativeLocation = Business.Base.MMNodeBaseUtils.KeyValuePairToLocation(new KeyValuePair<int, int>((int)relativeLocationPoint.X, (int)relativeLocationPoint.Y));
                        }
                    }
                    else
                    {
                        relativeLocation = Business.Base.MMNodeBaseUtils.KeyValuePairToLocation(new KeyValuePair<int, int>((int)relativeLocationPoint.X, (int)relativeLocationPoint.Y));
                    }
                }
                else
                {
                    // Assigning null clears the string, and the getter then returns null.
                    relativeLocation = null;
                }
            }
        }

        private bool hideSubNode;
        public bool HideSubNode
        {
            get
            {
                return hideSubNode;
            }
            set
            {
                if (hideSubNode != value)
                {
                    hideSubNode = value;
                    OnPropertyChanged("HideSubNode");
                }
            }
        }

        private string nodeString;
        /// <summary>
        /// Line-break tags are turned into "\n", and the underline and &lt;hr&gt; tags are removed.
        /// For example, "x&lt;/br&gt;y&lt;u&gt;z&lt;/u&gt;" becomes "x\nyz". Matching is
        /// case-sensitive apart from the &lt;u&gt; and &lt;U&gt; pairs, so "&lt;BR&gt;" or
        /// "&lt;HR&gt;" stays in the text.
        /// </summary>
        public string NodeString
        {
            get
            {
                return nodeString;
            }
            set
            {
                // The raw input is compared with the stored, already cleaned text. Setting
                // "a<br>b" again therefore passes the check, cleans the text again to the same
                // "a\nb" and raises another notice.
                if (nodeString != value)
                {
                    nodeString = value;
                    if (!string.IsNullOrEmpty(nodeString))
                    {
                        // "</br>" is replaced first; the order does not change the result, since
                        // none of the three tags contains another.
                        nodeString = nodeString.Replace("</br>", "\n");
                        nodeString = nodeString.Replace("<br/>", "\n");
                        nodeString = nodeString.Replace("<br>", "\n");
                        nodeString = nodeString.Replace("<hr>", "");
                        nodeString = nodeString.Replace("<u>", "");
                        nodeString = nodeString.Replace("<U>", "");
                        nodeString = nodeString.Replace("</u>", "");
                        nodeString = nodeString.Replace("</U>", "");
                    }
                    OnPropertyChanged("NodeString");
                }
            }
        }

        private ObservableCollection<String> subNodeIdentifiers;
        public ObservableCollection<String> SubNodeIdentifiers
        {
            get
            {
                return subNodeIdentifiers;
            }
            set
            {
                if (subNodeIdentifiers != value)
                {
                    subNodeIdentifiers = value;
                    OnPropertyChanged("SubNodeIdentifiers");
                }
            }
        }

        private string fontName;
        public string FontName
        {
            get
            {
                return fontName;
            }
            set
            {
                if (fontName != value)
                {
                    fontName = value;
                    // Only a non-empty name updates CurrentFontName. Clearing FontName leaves
                    // CurrentFontName at the last name that was set, whereas the colour setters
                    // fall back to the skin.
                    if (!string.IsNullOrEmpty(fontName)) CurrentFontName = fontName;
                    OnPropertyChanged("FontName");
                }
            }
        }

        private string textColor;
        public string TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                if (textColor != value)
                {
                    textColor = value;
                    // A non-empty colour becomes the current one. An empty one makes the current
                    // colour the skin's text colour for this NodeType, as an RGBA hex string, or
                    // Transparent when SkinModel is null. Set SkinModel and NodeType first,
                    // because the fallback reads them at this moment. Setting null when the stored
                    // value is already null changes nothing, so no fallback happens.
                    if (!string.IsNullOrEmpty(textColor))
                    {
                        CurrentTextColor = textColor;
                    }
                    else
                    {
                        CurrentTextColor = Common.ColorUtil.ColorToRGBAHex(this.SkinTextColor());
                    }
                    OnPropertyChanged("TextColor");
                }
            }
        }

        private string borderColor;
        public string BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                if (borderColor != value)
                {
                    borderColor = value;
                    // Same pattern as TextColor, using SkinBorderColor for the fallback.
                    if (!string.IsNullOrEmpty(borderColor))
                    {
                        CurrentBorderColor = borderColor;
                    }
                    else
                    {
                        CurrentBorderColor = Common.ColorUtil.ColorToRGBAHex(this.SkinBorderColor());
                    }
                    OnPropertyChanged("BorderColor");
                }
            }
        }

        private string contentColor;
        public string ContentColor
        {
            get
            {
                return contentColor;
            }
            set
            {
                if (contentColor != value)
                {
                    contentColor = value;
                    // Same pattern as TextColor; the fallback uses SkinBackColor, the skin's back
                    // colour.
                    if (!string.IsNullOrEmpty(contentColor))
                    {
                        CurrentContentColor = contentColor;
                    }
                    else
                    {
                        CurrentContentColor = Common.ColorUtil.ColorToRGBAHex(this.SkinBackColor());
                    }
                    OnPropertyChanged("ContentColor");
                }
            }
        }

        public string LineColor
        {
            get
            {
                return lineColor;
            }
            set
            {
                if (lineColor != value)
                {
                    // Null and empty are both stored as "", so after any set the getter returns a
                    // string, never null. Setting null over "" still counts as a change and raises
                    // a notice.
                    if (!string.IsNullOrEmpty(value))
                    {
                        lineColor = value;
                    }
                    else
                    {
                        lineColor = "";
                    }
                    OnPropertyChanged("LineColor");
                }
            }
        }

        private string contentImageUrl;
        public string ContentImageUrl
        {
            get
            {
                return contentImageUrl;
            }
            set
            {
                if (contentImageUrl != value)
                {
                    contentImageUrl = value;
                    OnPropertyChanged("ContentImageUrl");
                }
            }
        }

        private KeyValuePair<int, int> imageSize;
        //图片节点的大小(宽*高)
        public KeyValuePair<int, int> ImageSize
        {
            get { return imageSize; }
            set
            {
                // The Key and Value numbers are compared, so assigning a new pair with the same
                // width and height raises no notice. The same check is used by NodeSize and
                // NodeLocation.
                if (imageSize.Key != value.Key || imageSize.Value != value.Value)
                {
                    imageSize = value;
                    OnPropertyChanged("ImageSize");
                }
            }
        }

        private KeyValuePair<int, int> nodeSize;
        //节点图形的大小(宽*高)
        public KeyValuePair<int, int> NodeSize
        {
            get { return nodeSize; }
            set
            {
                if (nodeSize.Key != value.Key || nodeSize.Value != value.Value)
                {
                    nodeSize = value;
                    OnPropertyChanged("NodeSize");
                }
            }
        }

        private KeyValuePair<int, int> nodeLocation;
        //节点图形的左上角位置
        public KeyValuePair<int, int> NodeLocation
        {
            get { return nodeLocation; }
            set
            {
                if (nodeLocation.Key != value.Key || nodeLocation.Value != value.Value)
                {
                    nodeLocation = value;
                    OnPropertyChanged("NodeLocation");
                }
            }
        }

        private ObservableCollection<String> contentMapIdentifiers;
        public ObservableCollection<string> ContentMapIdentifiers
        {
            get
            {
                return contentMapIdentifiers;
            }
            set
            {
                if (contentMapIdentifiers != value)
                {
                    contentMapIdentifiers = value;
                    OnPropertyChanged("ContentMapIdentifiers");
                }
            }
        }

        private MMTextAlignment alignment;
        /// <summary>
        /// The constructor sets Center. The label conversion methods write the backing field
        /// directly, so their alignment changes raise no notice.
        /// </summary>
        public MMTextAlignment Alignment
        {
            get
            {
                return alignment;
            }
            set
            {
                if (alignment != value)
                {
                    alignment = value;
                    OnPropertyChanged("Alignment");
                }
            }
        }

        /// <summary>
        /// Unknown and Center both count as the default alignment.
        /// </summary>
        public bool IsCustomAlignment()
        {
            if (alignment == MMTextAlignment.Unknown || alignment == MMTextAlignment.Center) return false;
            else return true;
        }

        /// <summary>
        /// Both the public field and the property can be assigned. Writing the field skips the
        /// change notice.
        /// </summary>
        public Dictionary<string, int> customContentWidth;
        public Dictionary<string, int> CustomContentWidth
        {
            get
            {
                return customContentWidth;
            }
            set
            {
                if (customContentWidth != value)
                {
                    customContentWidth = value;
                    OnPropertyChanged("CustomContentWidth");
                }
            }
        }



        private int fontSize;
        public int FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                if (fontSize != value)
                {
                    // Any value below 8, including 0 or a negative value, is stored as 14. For
                    // example, setting 6 stores 14, and CurrentFontSize becomes 14 too.
                    if (value < 8)
                    {
                        fontSize = 14;//防止不合理的值
                    }
                    else
                    {
                        fontSize = value;
                    }
                    CurrentFontSize = fontSize;
                    OnPropertyChanged("FontSize");
                }
            }
        }
        /// <summary>
        /// The default font size is 0, the field's starting value before any set, or 14. Since the
        /// setter never stores anything below 8, 0 can only mean the size was never set.
        /// </summary>
        public bool IsCustomFontSize()
        {
            if (fontSize == 0) return false;
            else if (fontSize == 14) return false;
            else return true;
        }

        private int fontStyle;
        public int FontStyle
        {
            get
            {
                return fontStyle;
            }
            set
            {
                if (fontStyle != value)
                {
                    fontStyle = value;
                    CurrentFontStyle = fontStyle;
                    // NodeFontStyle is announced too, because that read-only property is computed
                    // from fontStyle.
                    OnPropertyChanged("NodeFontStyle");
                    OnPropertyChanged("FontStyle");
                }
            }
        }

        private ObservableCollection<string> leftNodeIDs;
        public ObservableCollection<string> LeftNodeIDs
        {
            get
            {
                return leftNodeIDs;
            }
            set
            {
                if (leftNodeIDs != value)
                {
                    leftNodeIDs = value;
                    OnPropertyChanged("LeftNodeIDs");
                }
            }
        }

        private ObservableCollection<string> rightNodeIDs;
        public ObservableCollection<string> RightNodeIDs
        {
            get
            {
                return rightNodeIDs;
            }
            set
            {
                if (rightNodeIDs != value)
                {
                    rightNodeIDs = value;
                    OnPropertyChanged("RightNodeIDs");
                }
            }
        }

        private byte[] contentImage;
        /// <summary>
        /// 已经废弃，采用本地文件
        /// </summary>
        public byte[] ContentImage
        {
            // SaveImageToLocal still reads these bytes and may replace them with a compressed
            // form.
            get
            {
                return contentImage;
            }
            set
            {
                if (contentImage != value)
                {
                    contentImage = value;
                    OnPropertyChanged("ContentImage");
                }
            }
        }

        private ObservableCollection<FormulaModel> formulaModels;
        public ObservableCollection<FormulaModel> FormulaModels
        {
            get
            {
                return formulaModels;
            }
            set
            {
                if (formulaModels != value)
                {
                    formulaModels = value;
                    OnPropertyChanged("FormulaModels");
                }
            }
        }

        private ObservableCollection<NodeModel> subNodeModels;
        /// <summary>
        /// The constructor creates this collection. GetChildsCount, GetAllNodes and SaveCopyImage
        /// iterate it without a null check, so it has to stay non-null for them.
        /// </summary>
        public ObservableCollection<NodeModel> SubNodeModels
        {
            get
            {
                return subNodeModels;
            }
            set
            {
                if (subNodeModels != value)
                {
                    subNodeModels = value;
                    OnPropertyChanged("SubNodeModels");
                }
            }
        }

        private ObservableCollection<MapModel> contentMapModels;
        public ObservableCollection<MapModel> ContentMapModels
        {
            get
            {
                return contentMapModels;
            }
            set
            {
                if (contentMapModels != value)
                {
                    contentMapModels = value;
                    OnPropertyChanged("ContentMapModels");
                }
            }
        }

        private MapModel _mapModel;
        /// <summary>
        /// A new MapModel is pushed to every child, and through the children's own setters to the
        /// whole subtree, in the same way as MapIdentifier.
        /// </summary>
        public MapModel MapModel
        {
            get { return _mapModel; }
            set
            {
                if (_mapModel != value)
                {
                    _mapModel = value;
                    if (SubNodeModels != null && SubNodeModels.Count > 0)
                    {
                        foreach (var node in SubNodeModels)
                        {
                            if (node.MapModel == null || node.MapModel != value)
                            {
                                node.MapModel = value;
                            }
                        }
                    }
                    OnPropertyChanged("MapModel");
                }
            }
        }

        private ObservableCollection<NodeModel> leftNodeModels;
        public ObservableCollection<NodeModel> LeftNodeModels
        {
            get
            {
                return leftNodeModels;
            }
            set
            {
                if (leftNodeModels != value)
                {
                    leftNodeModels = value;
                    OnPropertyChanged("LeftNodeModels");
                }
            }
        }

        private ObservableCollection<NodeModel> rightNodeModels;
        public ObservableCollection<NodeModel> RightNodeModels
        {
            get
            {
                return rightNodeModels;
            }
            set
            {
                if (rightNodeModels != value)
                {
                    rightNodeModels = value;
                    OnPropertyChanged("RightNodeModels");
                }
            }
        }

        private ObservableCollection<LinkModel> linkModels;
        public ObservableCollection<LinkModel> LinkModels
        {
            get
            {
                return linkModels;
            }
            set
            {
                if (linkModels != value)
                {
                    linkModels = value;
                    OnPropertyChanged("LinkModels");
                }
            }
        }

        /// <summary>
        /// A null value is replaced by a new empty list, never stored as null; unlike LinesData,
        /// the old list is not cleared. No notice is raised.
        /// </summary>
        public List<TableInfo> TableInfos
        {
            get
            {
                return _tableInfos;
            }
            set
            {
                if (value == null)
                {
                    value = new List<TableInfo>();
                }
                _tableInfos = value;
            }
        }

        /// <summary>
        /// A null value empties the current list in place, while a non-null value replaces the
        /// reference; both raise a notice. FgColorModels, BgColorModels and MarkLineModels follow
        /// the same rule. Assigning the list already held does nothing.
        /// </summary>
        public List<TextAttributeModel> TextAttributeModels
        {
            get
            {
                return _textAttributes;
            }
            set
            {
                if (_textAttributes != value)
                {
                    if (value == null)
                    {
                        _textAttributes.Clear();
                        OnPropertyChanged("TextAttributeModels");
                    }
                    else
                    {
                        _textAttributes = value;
                        OnPropertyChanged("TextAttributeModels");
                    }
                }
            }
        }

        public List<FgColorModel> FgColorModels
        {
            get
            {
                return _fgColors;
            }
            set
            {
                if (_fgColors != value)
                {
                    if (value == null)
                    {
                        _fgColors.Clear();
                        OnPropertyChanged("FgColorModels");
                    }
                    else
                    {
                        _fgColors = value;
                        OnPropertyChanged("FgColorModels");
                    }
                }
            }
        }

        public List<BgColorModel> BgColorModels
        {
            get
            {
                return _bgColors;
            }
            set
            {
                if (_bgColors != value)
                {
                    if (value == null)
                    {
                        _bgColors.Clear();
                        OnPropertyChanged("BgColorModels");
                    }
                    else
                    {
                        _bgColors = value;
                        OnPropertyChanged("BgColorModels");
                    }
                }
            }
        }

        public List<MarkLineModel> MarkLineModels
        {
            get
            {
                return _markLines;
            }
            set
            {
                if (_markLines != value)
                {
                    if (value == null)
                    {
                        _markLines.Clear();
                        OnPropertyChanged("MarkLineModels");
                    }
                    else
                    {
                        _markLines = value;
                        OnPropertyChanged("MarkLineModels");
                    }
                }
            }
        }

        /// <summary>
        /// Backed by the rank field.
        /// </summary>
        public int Rank
        {
            get
            {
                return rank;
            }
            set
            {
                if (rank != value)
                {
                    rank = value;
                    OnPropertyChanged("Rank");
                }
            }
        }

        private NodeModel parentNodeModel;
        /// <summary>
        /// ConvertAllLabelToNormalNode reads this to choose a converted label's type. CopyInstance
        /// sets it on the copied children.
        /// </summary>
        public NodeModel ParentNodeModel
        {
            get
            {
                return parentNodeModel;
            }
            set
            {
                if (parentNodeModel != value)
                {
                    parentNodeModel = value;
                    OnPropertyChanged("ParentNodeModel");
                }
            }
        }

        private string createTime;
        /// <summary>
        /// 子节点创建的时间格式为：20161025 16：03（yyyyMMdd HH:mm）
        /// </summary>
        public string CreateTime
        {
            get
            {
                return createTime;
            }
            set
            {
                if (createTime != value)
                {
                    createTime = value;
                    OnPropertyChanged("CreateTime");
                }
            }
        }

        private bool isSelected;
        /// <summary>
        /// Notifies on every assignment, even when the value has not changed, so listeners get a
        /// notice for each repeated selection.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        private MMNodeDirection nodeDirection;
        /// <summary>
        /// Like IsSelected, this notifies on every assignment.
        /// </summary>
        public MMNodeDirection NodeDirection
        {
            get
            {
                return nodeDirection;
            }
            set
            {
                nodeDirection = value;
                OnPropertyChanged("NodeDirection");
            }
        }

        private bool nodeImageUploaded;
        public bool NodeImageUploaded
        {
            get { return nodeImageUploaded; }
            set
            {
                if (nodeImageUploaded != value)
                {
                    nodeImageUploaded = value;
                    OnPropertyChanged("NodeImageUploaded");
                }
            }
        }

        public int ImgRotateAngle
        {
            get { return imgRotateAngle; }
            set
            {
                if (imgRotateAngle != value)
                {
                    imgRotateAngle = value;
                    OnPropertyChanged("ImgRotateAngle");
                }
            }
        }

        public int ImgStorageSize
        {
            get { return imgStorageSize; }
            set
            {
                if (imgStorageSize != value)
                {
                    imgStorageSize = value;
                    OnPropertyChanged("ImgStorageSize");
                }
            }
        }

        /// <summary>
        /// Writes only the Current* values. The stored FontName, FontSize and FontStyle stay as
        /// they are and no notice is raised; the FontSize minimum of 8 is not applied here.
        /// </summary>
        public void SetFont(string fontName, int fontSize, int style)
        {
            CurrentFontName = fontName;
            CurrentFontSize = fontSize;
            CurrentFontStyle = style;
        }

        /// <summary>
        /// 字体样式有五种:常规，带向上的箭头，带向下的箭头，左尖叫上的箭头，右尖括上的箭头。原先将五种方式指定为0、1、2、3、4，为方便代码查看和对城增加
        /// NodeFontStyle，之后代码中字体样式均采取NodeFontStyle中的名称来标识，同时对原数据进行兼容。
        /// </summary>
        public NodeFontStyle NodeFontStyle
        {
            // A plain cast of the stored int, so a style number outside NodeFontStyle comes back
            // as an undefined member.
            get
            {
                return (NodeFontStyle)fontStyle;
            }
        }

        private double maxWidth;
        public double MaxWidth
        {
            get
            {
                return maxWidth;
            }
            set
            {
                if (maxWidth != value)
                {
                    maxWidth = value;
                    OnPropertyChanged("MaxWidth");
                }
            }
        }
        /// <summary>
        /// The identifier field is written directly, so no notice is raised for it, and no handler
        /// can be attached before the constructor returns. The colour and font fields are not set
        /// here, so the Current* values stay null or 0 until their setters run.
        /// </summary>
        public NodeModel()
        {
            identifier = Guid.NewGuid().ToString();
            Alignment = MMTextAlignment.Center;
            SubNodeModels = new ObservableCollection<NodeModel>();
            ContentMapModels = new ObservableCollection<MapModel>();
            LeftNodeModels = new ObservableCollection<NodeModel>();
            RightNodeModels = new ObservableCollection<NodeModel>();
            FormulaModels = new ObservableCollection<FormulaModel>();
            SubNodeIdentifiers = new ObservableCollection<string>();
            CustomContentWidth = new Dictionary<string, int>();
            ImageSize = new KeyValuePair<int, int>();
            NodeSize = new KeyValuePair<int, int>();
            NodeLocation = new KeyValuePair<int, int>();
            ContentMapIdentifiers = new ObservableCollection<string>();
            CustomContentWidth = new Dictionary<string, int>();
            LeftNodeIDs = new ObservableCollection<string>();
            RightNodeIDs = new ObservableCollection<string>();
            LinkModels = new ObservableCollection<LinkModel>();
            TableInfos = new List<TableInfo>();
            CanSave = true;
        }
        /// <summary>
        /// Picks the skin's text colour by NodeType. Any type other than Root, Main, Normal or
        /// Label, Image for example, uses the normal-node colour, and a missing skin gives
        /// Transparent. SkinBackColor and SkinBorderColor below follow the same mapping.
        /// </summary>
        private System.Drawing.Color SkinTextColor()
        {
            if (this.SkinModel == null) return System.Drawing.Color.Transparent;
            switch (this.NodeType)
            {
                case MMNodeType.Root:
                    return this.SkinModel.rootNodeTextColor;
                case MMNodeType.Main:
                    return this.SkinModel.mainNodeTextColor;
                case MMNodeType.Normal:
                    return this.SkinModel.normalNodeTextColor;
                case MMNodeType.Label:
                    return this.SkinModel.labelNodeTextColor;
                default:
                    return this.SkinModel.normalNodeTextColor;
            }
        }

        private System.Drawing.Color SkinBackColor()
        {
            if (this.SkinModel == null) return System.Drawing.Color.Transparent;
            switch (this.NodeType)
            {
                case MMNodeType.Root:
                    return this.SkinModel.rootNodeBackColor;
                case MMNodeType.Main:
                    return this.SkinModel.mainNodeBackColor;
                case MMNodeType.Normal:
                    return this.SkinModel.normalNodeBackColor;
                case MMNodeType.Label:
                    return this.SkinModel.labelNodeBackColor;
                default:
                    return this.SkinModel.normalNodeBackColor;
            }
        }

        private System.Drawing.Color SkinBorderColor()
        {
            if (this.SkinModel == null) return System.Drawing.Color.Transparent;
            switch (this.NodeType)
            {
                case MMNodeType.Root:
                    return this.SkinModel.rootNodeBorderColor;
                case MMNodeType.Main:
                    return this.SkinModel.mainNodeBorderColor;
                case MMNodeType.Normal:
                    return this.SkinModel.normalNodeBorderColor;
                case MMNodeType.Label:
                    return this.SkinModel.labelNodeBorderColor;
                default:
                    return this.SkinModel.normalNodeBorderColor;
            }
        }

        /// <summary>
        /// Counts all descendants, not the node itself. Example: a root with children B and C,
        /// where B has three children, gives 2 + 3 + 0 = 5.
        /// </summary>
        public int GetChildsCount()
        {
            int count = 0;
            count += SubNodeModels.Count;
            foreach (NodeModel node in SubNodeModels)
            {
                count += node.GetChildsCount();
            }
            return count;
        }

        /// <summary>
        /// Returns the subtree in post-order: each child's subtree first, then the node itself
        /// last. For A with children B and C, where B has child D, the result is D, B, C, A.
        /// </summary>
        public ObservableCollection<NodeModel> GetAllNodes()
        {
            ObservableCollection<NodeModel> allNodes = new ObservableCollection<NodeModel>();
            foreach (NodeModel node in SubNodeModels)
            {
                // AddRange on an ObservableCollection comes from the Prism extensions imported
                // above.
                allNodes.AddRange(node.GetAllNodes());
            }
            allNodes.Add(this);
            return allNodes;
        }

        /// <summary>
        /// For Image nodes, writes the node's image file if it does not already exist, then does
        /// the same for every child. An existing target file is never overwritten.
        /// </summary>
        public void SaveCopyImage()
        {
            if (this.NodeType == MMNodeType.Image)
            {
                string targetPath = Common.ImageUtil.CreateImageResPath(identifier);
                if (!System.IO.File.Exists(targetPath))
                {
                    // With a SourceImageID, the file is copied from that image's resource file,
                    // and only if that file exists; if it is missing, nothing is written. Without
                    // one, the bytes come from ContentImage.
                    if (!string.IsNullOrEmpty(SourceImageID))
                    {
                        var sourcePath = Common.ImageUtil.GetImageNodeResFile(SourceImageID);
                        if (System.IO.File.Exists(sourcePath))
                        {
                            this.SaveImageToLocal(sourcePath, targetPath);
                        }
                    }
                    else
                    {
                        this.SaveImageToLocal(null, targetPath);
                    }
                }
            }
            // Uses the field without a null check, so SubNodeModels must not have been set to
            // null.
            foreach (var node in subNodeModels)
            {
                node.SaveCopyImage();
            }
        }

        /// <summary>
        /// Does nothing for nodes that are not Image nodes. When ContentImage is empty and
        /// sourcePath is given, it loads the source file, encodes it through BitmapToByte and
        /// writes it, then returns. Otherwise it writes ContentImage, compressing it first when it
        /// is over the size limit. With no bytes and no source path, nothing is written. Any
        /// exception is logged, not thrown.
        /// </summary>
        public void SaveImageToLocal(string sourcePath, string targetPath)
        {
            if (this.NodeType != MMNodeType.Image)
            {
                return;
            }
            try
            {
                if ((ContentImage == null || ContentImage.Length == 0) && !string.IsNullOrEmpty(sourcePath))
                {
                    using (Bitmap image = new Bitmap(sourcePath))
                    {
                        if (image != null)
                        {
                            // If BitmapToByte returns null, WriteAllBytes throws and the catch
                            // below logs it, so no file is written.
                            byte[] imageBytes = BitmapToByte(image);
                            System.IO.File.WriteAllBytes(targetPath, imageBytes);
                            return;
                        }
                    }
                }

                if (ContentImage != null && ContentImage.Length != 0)
                {
                    // The same ImageMaxSize megabyte limit as CompressBytesToLessThanOneMB.
                    // Oversized content is replaced in ContentImage by its compressed form, so the
                    // node keeps the smaller bytes afterwards; if compression fails, it keeps the
                    // original bytes.
                    int imageMaxSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["ImageMaxSize"]);
                    int imageSize = 1024 * 1024 * imageMaxSize;
                    if (ContentImage.Length > imageSize)
                    {
                        ContentImage = CompressBytesToLessThanOneMB(ContentImage) ?? ContentImage;
                        System.IO.File.WriteAllBytes(targetPath, ContentImage);
                    }
                    System.IO.File.WriteAllBytes(targetPath, ContentImage);
                }
            }
            catch (Exception e)
            {
                Infrastucture.Logger.LogException("图片保存失败！", e);
            }
        }

        /// <summary>
        /// Turns every Label node in the subtree into a non-label type and returns the nodes it
        /// changed: this node first, then the results of each child in order. If an exception
        /// occurs, it is logged, and the nodes collected so far are returned.
        /// </summary>
        public List<NodeModel> ConvertAllLabelToNormalNode()
        {
            List<NodeModel> changedNodeList = new List<NodeModel>();
            try
            {
                if (NodeType == MMNodeType.Label)
                {
                    // The first recorded type is kept: Root, the zero value, marks none recorded.
                    // Converting again leaves OldNodeType as it was, so a rollback can still find
                    // Label.
                    if (OldNodeType == MMNodeType.Root)
                    {
                        OldNodeType = NodeType;
                    }
                    // Relies on the ordering of MMNodeType. If the parent's type compares below
                    // Root, the label takes the member one step below the parent's. A Root parent,
                    // any other parent type, or no parent at all gives Normal. parentNodeModel
                    // must be set for this rule to apply.
                    if (this.parentNodeModel != null && this.parentNodeModel.NodeType < MMNodeType.Root)
                    {
                        NodeType = this.parentNodeModel.NodeType - 1;
                    }
                    else
                    {
                        NodeType = MMNodeType.Normal;
                    }
                    // Writes the field directly, so no Alignment notice is raised.
                    this.alignment = MMTextAlignment.Center;
                    changedNodeList.Add(this);
                }
                if (subNodeModels != null && subNodeModels.Count > 0)
                {
                    foreach (var item in subNodeModels)
                    {
                        changedNodeList.AddRange(item.ConvertAllLabelToNormalNode());
                    }
                }
            }
            catch (Exception e)
            {
                Infrastucture.Logger.LogException("转化成普通节点出错", e);
            }
            return changedNodeList;
        }

        /// <summary>
        /// 转换图文件子节点到标注节点
        /// </summary>
        /// <returns></returns>
        public List<NodeModel> RollBackLabelToNormalNodeConvert()
        {
            // Restores Label only on nodes whose OldNodeType is Label. It then resets OldNodeType
            // to Root, so a second rollback leaves the node unchanged. The returned list has the
            // same pre-order as the conversion, and errors are handled in the same way.
            List<NodeModel> changedNodeList = new List<NodeModel>();
            try
            {
                if (OldNodeType == MMNodeType.Label)
                {
                    NodeType = MMNodeType.Label;
                    OldNodeType = MMNodeType.Root;
                    // A restored label gets Left alignment, written to the field directly without
                    // a notice, where the conversion had set Center.
                    this.alignment = MMTextAlignment.Left;
                    changedNodeList.Add(this);
                }
                if (subNodeModels != null && subNodeModels.Count > 0)
                {
                    foreach (var item in subNodeModels)
                    {
                        changedNodeList.AddRange(item.RollBackLabelToNormalNodeConvert());
                    }
                }
            }
            catch (Exception e)
            {
                Infrastucture.Logger.LogException("转化成普通节点出错", e);
            }
            return changedNodeList;
        }

        /// <summary>
        /// Returns the input unchanged when it is within ImageMaxSize megabytes, and otherwise
        /// returns a JPEG re-encoding at a quality scaled by the size ratio. Example: with
        /// ImageMaxSize 1 the limit is 1,048,576 bytes, and a 4,194,304-byte input gets quality
        /// 1,048,576 × 100 / 4,194,304 = 25.
        /// </summary>
        public static byte[] CompressBytesToLessThanOneMB(byte[] bytes)
        {
            try
            {
                // Convert.ToInt32 turns a missing setting into 0, which makes the limit 0 bytes:
                // any non-empty input is then compressed, at quality 0. A setting that is not a
                // number throws, and the catch below returns null.
                int imageMaxSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["ImageMaxSize"]);
                int imageSize = 1024 * 1024 * imageMaxSize;
                if (bytes.Length > imageSize)
                {
                    // Computed in long, since imageSize * 100 is past int range from ImageMaxSize
                    // 21 up. The quality only scales with the ratio, so the output is not
                    // guaranteed to fit the limit.
                    int percentSize = (int)((long)imageSize * 100 / bytes.Length);
                    // ByteToBitmap returns null on bad data. CompressImage then fails on the null
                    // bitmap and also returns null, so the caller receives null.
                    using (Bitmap bitmap = ByteToBitmap(bytes))
                    {
                        return CompressImage(bitmap, percentSize);
                    }
                }
                else
                {
                    return bytes;
                }
            }
            catch (Exception ex)
            {
                EventNames.TrackedMessage msg = new EventNames.TrackedMessage("压缩Bytes出错！", EventNames.MessageType.Error, ex);
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<EventNames.SendMessageEvent>().Publish(msg);
                // Returns null instead of throwing. SaveImageToLocal handles this with ?? and
                // keeps the original bytes.
                return null;
            }
        }

        /// <summary>
        /// 将图片byte数据压缩并转成Bitmap
        /// </summary>
        /// <param name="bitmap">Bitmap图片</param>
        /// <param name="quality">0-100,0图片质量最差，100质量最好但产生的文件比较大</param>
        public static byte[] CompressImage(Bitmap bitmap, long quality)
        {
            // Encodes a copy of the bitmap as JPEG at the given quality, from 0 to 100. The caller
            // keeps ownership of the bitmap it passes in.
            try
            {
                byte[] imageBytes;
                using (Bitmap image = new Bitmap(bitmap))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        EncoderParameter qualityEncoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                        // If no JPEG encoder is found, this is null and Save throws; the catch
                        // then publishes the error and returns null.
                        ImageCodecInfo imageCodecInfo = ImageCodecInfo.GetImageEncoders().FirstOrDefault(o => o.FormatID == ImageFormat.Jpeg.Guid);
                        EncoderParameters encoderParameters = new EncoderParameters(1);
                        encoderParameters.Param[0] = qualityEncoderParameter;
                        image.Save(ms, imageCodecInfo, encoderParameters);
                        imageBytes = ms.ToArray();
                    }
                }
                return imageBytes;
            }
            catch (Exception ex)
            {
                EventNames.TrackedMessage msg = new EventNames.TrackedMessage("压缩Bitmap时出错！", EventNames.MessageType.Error, ex);
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<EventNames.SendMessageEvent>().Publish(msg);
                return null;
            }
        }

        /// <summary>
        /// 将Bitmap图片转换为byte数据
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static byte[] BitmapToByte(Bitmap bitmap)
        {
            // Copies the bitmap and turns the copy into bytes with ImageConverter. The caller
            // still owns the argument. On failure the error is published and null is returned.
            try
            {
                byte[] imageByte;
                using (Bitmap image = new Bitmap(bitmap))
                {
                    ImageConverter converter = new ImageConverter();
                    imageByte = (byte[])converter.ConvertTo(image, typeof(byte[]));
                }
                return imageByte;
            }
            catch (Exception ex)
            {
                EventNames.TrackedMessage msg = new EventNames.TrackedMessage("Bitmap 转 Bytes 出错！", EventNames.MessageType.Error, ex);
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<EventNames.SendMessageEvent>().Publish(msg);
                return null;
            }
        }

        /// <summary>
        /// 将byte数据转成Bitmap图片
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static Bitmap ByteToBitmap(byte[] bytes)
        {
            // Returns a new Bitmap that the caller must dispose, or null after publishing the
            // error if the bytes cannot be decoded.
            try
            {
                Bitmap image;
                using (MemoryStream ms = new MemoryStream(bytes))
                {
                    Bitmap streamImage = new Bitmap(ms);
                    // The bitmap read from the stream is cloned and then disposed before the
                    // stream closes, so the bitmap that is returned is a different object from the
                    // one that was read from the stream.
                    image = (Bitmap)streamImage.Clone();
                    streamImage.Dispose();
                    ms.Close();
                }
                return image;
            }
            catch (Exception ex)
            {
                EventNames.TrackedMessage msg = new EventNames.TrackedMessage("Bytes 转 Bitmap 出错！", EventNames.MessageType.Error, ex);
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<EventNames.SendMessageEvent>().Publish(msg);
                return null;
            }
        }

        /// <summary>
        /// 数据更新
        /// </summary>
        /// <param name="node"></param>
        public void DataUpdate(NodeModel node)
        {
            // Copies every writable public property value by reflection. Reference values, including the
            // collections, end up shared, not duplicated. Each setter runs, so change notices fire
            // as if the properties were set one by one. A null source does nothing.
            if (node != null)
            {
                // The CanWrite filter skips read-only properties such as NodeFontStyle; their
                // values follow from the backing data that the writable properties copy.
                var infos = typeof(NodeModel).GetProperties().Where(p => p.CanWrite);
                foreach (System.Reflection.PropertyInfo info in infos)
                {
                    info.SetValue(this, info.GetValue(node));
                }
            }
        }

        /// <summary>
        /// Deep-copies the SubNodeModels tree: each child is copied recursively and re-parented to
        /// the new node. Other collections and references come over through DataUpdate and stay
        /// shared with this node. Returns null, after logging, if anything throws.
        /// </summary>
        public NodeModel CopyInstance()
        {
            try
            {
                // The copy starts with a new GUID from the constructor. Everything after that
                // comes from the property values that DataUpdate copies.
                NodeModel node = new NodeModel();
                node.DataUpdate(this);

                ObservableCollection<NodeModel> subNodeModels = new ObservableCollection<NodeModel>();
                if (SubNodeModels != null)
                {
                    foreach (NodeModel model in SubNodeModels)
                    {
                        NodeModel nodeModel = model.CopyInstance();
                        if (nodeModel != null)
                        {
                            subNodeModels.Add(nodeModel);
                            // Each copied child is re-parented to the new node. The top-level copy
                            // keeps the source's own ParentNodeModel, which DataUpdate copied. A
                            // child whose copy returns null is left out.
                            nodeModel.ParentNodeModel = node;
                        }
                    }
                    // Replaces the SubNodeModels collection that DataUpdate had shared with the
                    // source, so the two trees no longer share their children.
                    node.SubNodeModels = subNodeModels;
                }
                return node;
            }
            catch (Exception e)
            {
                Infrastucture.Logger.LogException("复制节点出错", e);
            }
            return null;
        }

        /// <summary>
        /// Sets RelativeLocation to null on this node and every descendant.
        /// </summary>
        public void InitBranchRelativePosition()
        {
            //置空
            if (this.RelativeLocation != null)
            {
                this.RelativeLocation = null;
            }

            if (subNodeModels != null && subNodeModels.Count > 0)
            {
                foreach (var item in subNodeModels)
                {
                    item.InitBranchRelativePosition();
                }
            }
        }

        //分支节点位置偏移
        private void ChangeBranchRelativePositionWithOffset(Point offset)
        {
            // Adds offset to the RelativeLocation of this node and of every descendant. Nodes
            // without a location keep null, but their children are still shifted. The setter
            // truncates the sum: (10, 10) plus (2.6, 0) is stored as (12, 10).
            if (this.RelativeLocation != null)
            {
                Point relativeLocation = (Point)this.RelativeLocation;
                this.RelativeLocation = new Point(relativeLocation.X + offset.X, relativeLocation.Y + offset.Y);
            }
            if (subNodeModels != null && subNodeModels.Count > 0)
            {
                foreach (var item in subNodeModels)
                {
                    item.ChangeBranchRelativePositionWithOffset(offset);
                }
            }
        }
        /// <summary>
        /// Builds a file name from the cleaned node text and the given extension by calling
        /// Common.Utils.FileName.
        /// </summary>
        public string ExportFileName(string ext)
        {
            return Common.Utils.FileName(nodeString, ext);
        }
    }
}
