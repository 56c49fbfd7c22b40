/*
 * Static helpers for files on disk: deleting files in one folder (all of them, one extension, or
 * the first one listed), reading a file into bytes, writing bytes to a file, and converting a byte
 * count to gigabytes. Most failures come back as false or null instead of an exception. The three
 * delete methods also pass the exception text to Log3DCamera.LogError, whose background thread
 * writes it to the error log.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Tools
{
    public static class FileHelper
    {
        /// <summary>
        /// 删除文件夹下指定类型文件
        /// </summary>
        /// <param name="filePath">文件夹路径</param>
        /// <param name="fileType">文件类型</param>
        /// <returns>true成功 false失败</returns>
        public static bool DeleteFile(string filePath, string fileType)
        {
            // Returns true whenever the folder exists, even if no file matched. If a delete throws
            // partway, the files already deleted stay deleted and the result is false.
            try
            {
                if (Directory.Exists(filePath))     //如果存在这个文件夹删除之 
                {
                    DirectoryInfo DirInfo = new DirectoryInfo(filePath);
                    FileSystemInfo[] fileInfo = DirInfo.GetFileSystemInfos();    //返回目录中所有文件和子目录
                    foreach (FileSystemInfo fsInfo in fileInfo)
                    {
                        // GetFileSystemInfos lists only the top level and folders are skipped
                        // here, so files inside subfolders are never deleted.
                        if (!(fsInfo is DirectoryInfo))     //判断是否文件夹
                        {
                            // Extension includes the dot and == is an ordinal, case-sensitive
                            // comparison. To delete a.bin, fileType must be ".bin"; "bin" or
                            // ".BIN" would not match.
                            if (fsInfo.Extension == fileType)
                            {
                                fsInfo.Delete();
                            }
                        }
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log3DCamera.LogError(ex.ToString());
                return false;
            }

        }

        /// <summary>
        /// 删除文件夹下所有文件
        /// </summary>
        /// <param name="filePath">文件夹路径</param>
        /// <returns>true成功 false失败</returns>
        public static bool DeleteAllFile(string filePath)
        {
            try
            {
                if (Directory.Exists(filePath))     //如果存在这个文件夹删除之 
                {
                    DirectoryInfo DirInfo = new DirectoryInfo(filePath);
                    FileSystemInfo[] fileInfo = DirInfo.GetFileSystemInfos();    //返回目录中所有文件和子目录
                    foreach (FileSystemInfo fsInfo in fileInfo)
                    {
                        if (!(fsInfo is DirectoryInfo))     //判断是否文件夹
                        {
                            fsInfo.Delete();
                        }
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log3DCamera.LogError(ex.ToString());
                return false;
            }

        }

        /// <summary>
        /// 文件转换Byte
        /// </summary>
        /// <param name="fileUrl">文件地址</param>
        public static byte[] FileToByte(string fileUrl)
        {
            try
            {
                // A missing or locked file yields null rather than an exception, so callers check
                // for null.
                using (FileStream fs = new FileStream(fileUrl, FileMode.Open, FileAccess.Read))
                {
                    byte[] byteArray = new byte[fs.Length];
                    int count = fs.Read(byteArray, 0, byteArray.Length);
                    return byteArray;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Byte转换文件
        /// </summary>
        /// <param name="byteArray">文件内容</param>
        /// <param name="floderName">文件夹名称</param>
        /// <param name="fileName">文件名</param>
        public static bool ByteToFile(byte[] byteArray, string floderName, string fileName)
        {
            //fileName是要生成文件的文件名
            //floderName文件夹名称
            if (!Directory.Exists(floderName)) //如果不存在这个文件夹创建之
            {
                // This call sits outside the try, so a failure here throws to the caller instead
                // of returning false.
                Directory.CreateDirectory(floderName);
            }
            // Plain concatenation adds no separator, so floderName must end with one. "C:\\out\\"
            // plus "a.bin" gives "C:\\out\\a.bin".
            var path = floderName + fileName;
            bool flag = false;
            try
            {
                // FileMode.Create replaces any existing content. Wait blocks until the write ends,
                // and a write failure reaches the catch and returns false.
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    Task task = fs.WriteAsync(byteArray, 0, byteArray.Length);
                    task.Wait();
                    flag = true;
                }
            }
            catch
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// byte转换G单位
        /// </summary>
        /// <param name="len"></param>
        /// <returns></returns>
        public static double ConvertByteToGByte(long len)
        {
            // The 1024.0 literal makes every division floating point. 1073741824 bytes gives 1.0
            // and 536870912 gives 0.5.
            return len / 1024.0 / 1024 / 1024;
        }

        /// <summary>
        /// 删除目录下第一个文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool DeleteFile(string path)
        {
            // Deletes only the first entry GetFiles returns, which is the listing order, not the
            // oldest or lowest name. A missing or empty folder returns false.
            try
            {
                if (!Directory.Exists(path))
                {
                    return false;
                }
                var di = new DirectoryInfo(path);
                FileInfo[] td = di.GetFiles();
                if (td.Length > 0)
                {
                    td[0].Delete();
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log3DCamera.LogError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Byte转换文件
        /// </summary>
        /// <param name="fileName">文件地址</param>
        public static bool ByteToFile(byte[] byteArray, string fileName)
        {
            bool flag = false;
            try
            {
                // Here fileName is the full path and its folder is not created first. Any failure,
                // including a missing folder, returns false.
                using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(byteArray, 0, byteArray.Length);
                    flag = true;
                }
            }
            catch
            {
                flag = false;
            }
            return flag;
        }
    }
}
