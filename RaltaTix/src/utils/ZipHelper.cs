using System.IO;
using Ionic.Zip;

namespace RaltaTix.utils
{
    public static class ZipHelper
    {
        /// <summary>
        /// 把一个文件压缩为zip，返回zip的字节
        /// </summary>
        public static byte[] CompressFile(string path)
        {
            using (var zip = new ZipFile())
            using (var ms = new MemoryStream())
            {
                zip.AddFile(path, "");
                zip.Save(ms);
                return ms.ToArray();
            }
        }
    }
}
