/*
 * Writes an image as PNG to the given path. CreateDirectory first makes any missing folders and
 * does nothing when they already exist.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace GJL.APP.Compoent
{
    public partial class tool
    {
        /// <summary>把图片存为 PNG 到 path（目录不存在时先建）</summary>
        public static void productImage(Image img, string path, bool isThumb, string data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            img.Save(path, ImageFormat.Png);
        }
    }
}
