using System.IO;

namespace Common
{
    public static class ImageUtil
    {
        /// <summary>
        /// ImageRes/&lt;id&gt;.png under the data folder; the folder is created when missing.
        /// </summary>
        public static string CreateImageResPath(string id)
        {
            string folder = Path.Combine(Utils.DataPath, "ImageRes");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, id + ".png");
        }

        /// <summary>
        /// The image file of the node, or "" when it does not exist.
        /// </summary>
        public static string GetImageNodeResFile(string id)
        {
            string path = CreateImageResPath(id);
            return File.Exists(path) ? path : "";
        }
    }
}
