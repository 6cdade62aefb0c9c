/*
 * Holds a node's stored values as public fields; the six list fields start empty rather than null,
 * so code can add to them at once.
 */
using System.Collections.Generic;
using Business.BusinessModel.Model;

namespace Business.Base
{
    /// <summary>
    /// The stored form of a node: the fields that NodeModel's properties read and write.
    /// </summary>
    public class MMNodeBase
    {
        public string identifier;
        /// <summary>
        /// borderType through endLineCap, with lineColor, back the border and line style that
        /// NodeModelCompareExtension rates as medium changes.
        /// </summary>
        public int borderType;
        public int lineType;
        public int lineThickness;
        public int frontLineCap;
        public int endLineCap;
        public int frontLinePos;
        public int endLinePos;
        public int rank;
        public int imgRotateAngle;
        public int imgStorageSize;
        /// <summary>
        /// "x,y", see MMNodeBaseUtils.
        /// </summary>
        public string relativeLocation;
        public string lineColor;
        /// <summary>
        /// Flow chart lines that start at this node.
        /// </summary>
        public List<FlowChartLineModel> _linesData = new List<FlowChartLineModel>();
        public List<TableInfo> _tableInfos = new List<TableInfo>();
        public List<TextAttributeModel> _textAttributes = new List<TextAttributeModel>();
        public List<FgColorModel> _fgColors = new List<FgColorModel>();
        public List<BgColorModel> _bgColors = new List<BgColorModel>();
        public List<MarkLineModel> _markLines = new List<MarkLineModel>();
    }
}
