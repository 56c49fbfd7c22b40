/*
 * Appends or overwrites lines in text files under a folder, creating the folder first, and lists a
 * folder's files of one extension. The append methods open with FileMode.Append and the ReWrite
 * methods with FileMode.Create, which truncates. Each call opens and closes the file itself, and
 * file-system exceptions are not caught here, so they reach the caller.
 */
using System.Collections.Generic;
using System.IO;

namespace Tools
{
    /// <summary>  
    /// txt读写文件操作  
    /// </summary>  
    public class TxtHelper
    {
        /// <summary>  
        /// 写入一行字符串，如果不存在则创建  
        /// </summary>  
        public static void WriteLine(string folderName, string fileName, string line)
        {
            string dataDir = folderName;
            if (!Directory.Exists(dataDir))
            {
                Directory.CreateDirectory(dataDir);
            }
            // Only this method puts a backslash between folder and file name. The other writers
            // concatenate directly, so they need a folder that already ends in a separator.
            string filePath = dataDir + "\\" + fileName;
            // FileShare.Write lets other writers open the file at the same time. The StreamWriter
            // writes UTF-8 by default.
            using (FileStream fs = File.Open(filePath, FileMode.Append, FileAccess.Write, FileShare.Write))
            using (StreamWriter sw = new StreamWriter(fs))
            {
                sw.WriteLine(line);
            }
        }

        /// <summary>  
        /// 写入多行字符串，如果不存在这创建  
        /// </summary>  
        public static void WriteLines(string folderName, string fileName, List<string> lines)
        {
            string dataDir = folderName;
            if (!Directory.Exists(dataDir))
            {
                Directory.CreateDirectory(dataDir);
            }
            string filePath = dataDir + fileName;
            // Lines are written in list order, and the writer flushes them when disposed at the
            // end of the using block.
            using (FileStream fs = File.Open(filePath, FileMode.Append, FileAccess.Write, FileShare.Write))
            using (StreamWriter sw = new StreamWriter(fs))
            {
                lines.ForEach((string line) =>
                {
                    sw.WriteLine(line);
                });
            }
        }

        /// <summary>  
        /// 覆盖一行字符串，如果不存在则创建  
        /// </summary>  
        public static void ReWriteLine(string folderName, string fileName, string line)
        {
            string dataDir = folderName;
            if (!Directory.Exists(dataDir))
            {
                Directory.CreateDirectory(dataDir);
            }
            string filePath = dataDir + fileName;
            // Truncates any existing file, so afterwards the file holds only this one line.
            using (FileStream fs = File.Open(filePath, FileMode.Create, FileAccess.Write, FileShare.Write))
            using (StreamWriter sw = new StreamWriter(fs))
            {
                sw.WriteLine(line);
            }
        }

        /// <summary>  
        /// 覆盖多行字符串，如果不存在则创建  
        /// </summary>  
        public static void ReWriteLines(string folderName, string fileName, List<string> lines)
        {
            string dataDir = folderName;
            if (!Directory.Exists(dataDir))
            {
                Directory.CreateDirectory(dataDir);
            }
            string filePath = dataDir + fileName;
            // Replaces the whole file with the given lines. An empty list leaves an empty file.
            using (FileStream fs = File.Open(filePath, FileMode.Create, FileAccess.Write, FileShare.Write))
            using (StreamWriter sw = new StreamWriter(fs))
            {
                lines.ForEach((string line) =>
                {
                    sw.WriteLine(line);
                });
            }
        }

        /// <summary>
        /// 获取指定后缀类型文件
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="fileType"></param>
        /// <returns></returns>
        public static List<string> GetAllFiles(string folderName, string fileType)
        {
            // The pattern is "*." plus fileType, so fileType is given without a dot, as in "txt".
            // Only the top folder is searched, and a missing folder throws
            // DirectoryNotFoundException.
            string[] fileNames = Directory.GetFiles(folderName, "*." + fileType);
            List<string> fileList = new List<string>();
            foreach (var item in fileNames)
                fileList.Add(Path.GetFileName(item));
            return fileList;
        }
    }
}
