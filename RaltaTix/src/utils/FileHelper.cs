using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace RaltaTix.utils
{
    public static class FileHelper
    {
        /// <summary>
        /// 目录（含子目录）下的文件数
        /// </summary>
        public static int GetFilesCount(DirectoryInfo dirInfo)
        {
            return dirInfo.GetFiles("*", SearchOption.AllDirectories).Length;
        }

        /// <summary>
        /// 目录下的文件：文件名 → 完整路径；目录不存在时为空
        /// </summary>
        public static Dictionary<string, string> CheckDirFile(string path)
        {
            var files = new Dictionary<string, string>();
            if (!Directory.Exists(path))
            {
                return files;
            }
            foreach (var file in new DirectoryInfo(path).GetFiles())
            {
                files[file.Name] = file.FullName;
            }
            return files;
        }

        /// <summary>
        /// 把采集文本写入程序目录下 WebLog\{时间}.log，返回文件路径；time 为所用的时间串
        /// </summary>
        public static string CreateWebLog(string strJson, out string time)
        {
            time = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebLog");
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, time + ".log");
            File.WriteAllText(path, strJson, Encoding.UTF8);
            return path;
        }

        public static void WriteToFile(byte[] bytes, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }
    }
}
