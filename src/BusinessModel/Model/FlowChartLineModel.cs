using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Newtonsoft.Json;

namespace Business.BusinessModel.Model
{
    /// <summary>
    /// A line of a flow chart, kept by its start node. fPos and ePos are PointInNodeType values;
    /// the font of the line's text box is stored in textFormat as JSON.
    /// </summary>
    public class FlowChartLineModel
    {
        private static int lastID;

        public int id;
        /// <summary>
        /// Identifier of the end node.
        /// </summary>
        public string eID;
        public int fPos;
        public int ePos;
        public Point fPoint;
        public Point ePoint;
        public List<int> offSet = new List<int>();
        public string textFormat;

        public FlowChartLineModel()
        {
            id = Interlocked.Increment(ref lastID);
        }

        [JsonIgnore]
        public string FontName { get; set; }

        [JsonIgnore]
        public int FontSize { get; set; }

        public int getID()
        {
            return id;
        }

        /// <summary>
        /// A copy with its own offSet list; newID gives the copy an id of its own.
        /// </summary>
        public FlowChartLineModel Clone(bool newID)
        {
            var copy = (FlowChartLineModel)MemberwiseClone();
            copy.offSet = offSet == null ? null : new List<int>(offSet);
            if (newID)
            {
                copy.id = Interlocked.Increment(ref lastID);
            }
            return copy;
        }

        /// <summary>
        /// Writes FontName and FontSize into textFormat.
        /// </summary>
        public void SerializeObject(JsonSerializerSettings settings)
        {
            textFormat = JsonConvert.SerializeObject(new { FontName, FontSize }, settings);
        }

        /// <summary>
        /// Reads FontName and FontSize back from textFormat, when it is set.
        /// </summary>
        public void DeserializeObject(JsonSerializerSettings settings)
        {
            if (!string.IsNullOrEmpty(textFormat))
            {
                var format = JsonConvert.DeserializeAnonymousType(textFormat, new { FontName = "", FontSize = 0 }, settings);
                FontName = format.FontName;
                FontSize = format.FontSize;
            }
        }
    }
}
