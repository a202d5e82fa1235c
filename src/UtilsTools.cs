/*
 * Static helpers that read or replace whole text files and build random strings. The read and one
 * write use Encoding.Default; the other write uses UTF-8 and creates the folder first. RandomStr
 * picks one of three character sets by type and draws each character independently.
 */
using System;
using System.IO;
using System.Text;

namespace Utils
{
    /// <summary>
    /// 文本文件和随机字符串辅助类
    /// </summary>
    public class UtilsTools
    {
        /// <summary>
        /// 读取文本文件的全部内容，空文件返回空字符串；带 BOM 的 UTF-8 文件按 UTF-8 读取
        /// </summary>
        public static string ReadTxtFile(string path)
        {
            return (File.ReadAllText(path, Encoding.Default));
        }

        /// <summary>
        /// 以系统默认编码写入文本文件，替换原有内容
        /// </summary>
        public static void WriteTxtFile(string path, string text)
        {
            File.WriteAllText(path, text, Encoding.Default);
        }

        /// <summary>
        /// 以 UTF-8 编码写入文本文件，替换原有内容；文件所在文件夹不存在时先创建
        /// </summary>
        public static void WriteUTF8TxtFile(string path, string text)
        {
            // GetFullPath makes a bare file name resolve to the current folder, so
            // GetDirectoryName yields a real folder rather than an empty string that
            // CreateDirectory would reject.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, text, Encoding.UTF8);
        }

        /// <summary>
        /// 生成随机字符串：type 为 0 时只含数字，为 1 时只含大写字母，其它值含数字和大写字母
        /// </summary>
        /// <param name="length">字符个数</param>
        /// <param name="type">字符集</param>
        public static string RandomStr(int length, int type)
        {
            string chars;
            switch (type)
            {
                case 0:
                    chars = "0123456789";
                    break;
                case 1:
                    chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                    break;
                default:
                    chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                    break;
            }
            // A seed from a fresh GUID's hash gives calls made in quick succession unrelated
            // sequences.
            Random rnd = new Random(Guid.NewGuid().GetHashCode());
            StringBuilder sb = new StringBuilder();
            // A length of zero or less returns an empty string.
            for (int i = 0; i < length; i++)
            {
                sb.Append(chars[rnd.Next(chars.Length)]);
            }
            return (sb.ToString());
        }
    }
}
