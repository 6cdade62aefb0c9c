using System.Collections.Generic;

namespace Business.Base
{
    /// <summary>
    /// Converts a stored location "x,y" to and from a pair of ints.
    /// </summary>
    public static class MMNodeBaseUtils
    {
        public static KeyValuePair<int, int> LocationToKeyValuePair(string location)
        {
            string[] parts = location.Split(',');
            return new KeyValuePair<int, int>(int.Parse(parts[0]), int.Parse(parts[1]));
        }

        public static string KeyValuePairToLocation(KeyValuePair<int, int> pair)
        {
            return pair.Key + "," + pair.Value;
        }
    }
}
