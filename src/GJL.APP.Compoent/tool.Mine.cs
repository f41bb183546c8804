/*
 * Renders a URL as a QR code with medium error correction and eight pixels per module, then saves
 * it as a JPEG after creating the target folder.
 */
using System.Drawing.Imaging;
using System.IO;
using QRCoder;

namespace GJL.APP.Compoent
{
    public partial class tool
    {
        /// <summary>把 url 生成二维码 JPEG 图片存到 path（目录不存在时先建）</summary>
        public static void createQRCode(string url, string path)
        {
            // Backslashes become '/' so that GetDirectoryName finds the folder on systems where
            // '/' is the only separator as well as on Windows. A bare file name gives an empty
            // folder name, and CreateDirectory throws on it.
            path = path.Replace('\\', '/');
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var generator = new QRCodeGenerator())
            using (QRCodeData code = generator.CreateQrCode(url, QRCodeGenerator.ECCLevel.M))
            using (var image = new QRCode(code).GetGraphic(8))
            {
                image.Save(path, ImageFormat.Jpeg);
            }
        }
    }
}
