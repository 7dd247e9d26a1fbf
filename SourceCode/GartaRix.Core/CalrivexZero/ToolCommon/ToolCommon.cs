/*
 * Small static helpers used across the code: an empty POST over WebClient, log4net logging keyed
 * by the caller's runtime type, emptiness and enum-to-int checks, and a setting lookup. The file
 * helpers save base64 images as PNG, recompress images as JPEG toward a size limit and delete
 * files, all with paths under the site's base directory.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using Abp.Configuration;
using log4net;

namespace CalrivexZero.ToolCommon
{
    public static class HttpHelper
    {
        /// <summary>空内容 POST 请求，返回应答内容</summary>
        public static string RequestPost(string url)
        {
            using (var client = new WebClient())
            {
                return client.UploadString(url, "POST", "");
            }
        }
    }
}

namespace CalrivexZero.ToolCommon.LogHelpers
{
    public static class LogHelper
    {
        public static void LogError(this object source, Exception exception)
        {
            // The logger is chosen by the runtime type of source, so entries land under the
            // concrete class; the exception message becomes the log text.
            LogManager.GetLogger(source.GetType()).Error(exception.Message, exception);
        }

        public static void LogDebug(this object source, string message)
        {
            LogManager.GetLogger(source.GetType()).Debug(message);
        }
    }
}

namespace CalrivexZero.ToolCommon.StringModel
{
    public static class StringHelper
    {
        /// <summary>null 或空字符串（对 object 扩展，string 上的同名扩展优先）</summary>
        public static bool IsEmpty(this object value)
        {
            // Any object whose ToString gives null or an empty string counts as empty, such as a
            // StringBuilder holding no text.
            return value == null || string.IsNullOrEmpty(value.ToString());
        }
    }

    public static class EnumHelper
    {
        public static int ToInt(Enum value)
        {
            return Convert.ToInt32(value);
        }
    }
}

namespace CalrivexZero.ToolCommon.ToolString
{
    public static class JsonObjectHelper
    {
        /// <summary>配置值</summary>
        public static string GetValue(ISettingManager settingManager, string name)
        {
            return settingManager.GetSettingValue(name);
        }
    }
}

namespace CalrivexZero.ToolCommon.FileHelpers
{
    public static class FileUpload
    {
        /// <summary>
        /// base64 图片保存为 uploadPath 下的 fileName.png，返回相对网站的路径；失败返回 error@原因
        /// </summary>
        public static string Base64ToPng(string base64, string fileName, string uploadPath)
        {
            try
            {
                // uploadPath is appended to the base directory as it is, and the returned path is
                // uploadPath + fileName + ".png"; for example, "Upload/" and "a" give
                // "Upload/a.png".
                var folder = AppDomain.CurrentDomain.BaseDirectory + uploadPath;
                Directory.CreateDirectory(folder);
                using (var stream = new MemoryStream(Convert.FromBase64String(base64)))
                using (var image = Image.FromStream(stream))
                {
                    image.Save(Path.Combine(folder, fileName + ".png"), ImageFormat.Png);
                }
                return uploadPath + fileName + ".png";
            }
            catch (Exception ex)
            {
                // Errors are returned instead of thrown: invalid base64 or non-image data comes
                // back as a string starting with "error@".
                return "error@" + ex.Message;
            }
        }

        /// <summary>
        /// 压缩图片：按质量 quality 保存，大于 size KB 时降低质量再压；sfsc 为首次调用时小图原样保存
        /// </summary>
        public static bool CompressImage(string sFile, string dFile, int quality, int size, bool sfsc)
        {
            // Only on the first call is a source already within size KB copied unchanged; for
            // example, size 200 allows up to 204800 bytes.
            if (sfsc && new FileInfo(sFile).Length <= size * 1024L)
            {
                File.Copy(sFile, dFile, true);
                return true;
            }
            try
            {
                using (var image = Image.FromFile(sFile))
                {
                    var encoder = ImageCodecInfo.GetImageEncoders().First(e => e.FormatID == ImageFormat.Jpeg.Guid);
                    var parameters = new EncoderParameters(1);
                    parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                    image.Save(dFile, encoder, parameters);
                }
                // Each retry re-encodes the original source at 10 less quality until the output
                // fits or quality reaches 10; for example, 80 can step through 70, 60 and so on
                // down to 10. The result is true even if the last output is still too big.
                if (new FileInfo(dFile).Length > size * 1024L && quality > 10)
                {
                    return CompressImage(sFile, dFile, quality - 10, size, false);
                }
                return true;
            }
            catch (Exception)
            {
                // Failures inside the try, such as an unreadable image, return false instead of
                // throwing.
                return false;
            }
        }

        /// <summary>删除网站下的文件</summary>
        public static void DeleteFile(string url)
        {
            // Uses the same base-directory concatenation as Base64ToPng, so a path it returned
            // removes that image; a missing file is ignored.
            var path = AppDomain.CurrentDomain.BaseDirectory + url;
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
