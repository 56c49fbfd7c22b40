/*
 * Compression helpers, built on System.IO.Compression for GZip byte arrays and on SharpZipLib for
 * zip archives on disk or in memory. GZip compresses or restores a whole byte array in one call.
 * ZipHelper writes a folder tree or a list of files into a zip file. It also extracts a zip file
 * into a folder, skipping entries that resolve outside it, and packs or unpacks BinaryFile
 * name-and-bytes pairs without touching disk. The optional handler callbacks report progress as
 * each entry is handled.
 */
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Push.Utils
{
    /// <summary>
    /// A file name with its full contents, used as the input and output of the in-memory zip
    /// methods.
    /// </summary>
    public class BinaryFile
    {
        public string FileName { get; set; }

        public byte[] FileBytes { get; set; }
    }
    public static class GZip
    {
        /// <summary>
        /// 将传入的二进制字符串资料以GZip算法压缩
        /// </summary>
        /// <param name="bytes">原始字符串的二进制资料</param>
        /// <returns>经GZip压缩后的二进制资料</returns>
        public static byte[] Compress(byte[] bytes)
        {
            // Input for which IsNotEmpty is false is returned as is, without a GZip header.
            if (bytes.IsNotEmpty())
            {
                byte[] b;
                using (MemoryStream ms = new System.IO.MemoryStream())
                {
                    // leaveOpen is true so ms can still be read after the GZip stream is disposed.
                    // Disposing that stream first flushes the last compressed block and the
                    // trailer, which is why ToArray comes after the inner using.
                    using (System.IO.Compression.GZipStream zip = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress, true))
                    {
                        zip.Write(bytes, 0, bytes.Length);
                    }
                    b = ms.ToArray();
                }
                return b;
            }
            return bytes;
        }

        /// <summary>
        /// 将传入的二进制字符串资料以GZip算法解压缩
        /// </summary>
        /// <param name="bytes">经GZip压缩后的二进制字符串</param>
        /// <returns>原始未压缩的二进制字符串资料</returns>
        public static byte[] Decompress(byte[] bytes)
        {
            byte[] buffer = new byte[1024];
            if (bytes.IsNotEmpty())
            {
                using (MemoryStream ms = new System.IO.MemoryStream())
                {
                    using (MemoryStream stream = new System.IO.MemoryStream(bytes))
                    {
                        using (System.IO.Compression.GZipStream zip = new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Decompress, true))
                        {
                            while (true)
                            {
                                // Copies in 1024-byte chunks into ms until Read returns 0.
                                int size = zip.Read(buffer, 0, 1024);
                                if (size == 0)
                                {
                                    break;
                                }
                                ms.Write(buffer, 0, size);
                            }
                        }
                    }
                    return ms.ToArray();
                }
            }
            return bytes;
        }
    }
    /// <summary>
    /// Zip包
    /// </summary>
    public class ZipHelper
    {
        const int BlockSize = 10240;

        /// <summary>
        /// 压缩文文件夹
        /// </summary>
        /// <param name="zipPath"></param>
        /// <param name="zipFile"></param>
        public static void ZipPath(string zipPath, string zipFile)
        {
            ZipPath(zipPath, zipFile, null);
        }
        /// <summary>
        /// Entries keep their paths relative to zipPath. handler is called with the zero-based
        /// index, the file count and the entry name before that file's bytes are written.
        /// </summary>
        public static void ZipPath(string zipPath, string zipFile, ZipHandler handler)
        {
            using (ZipOutputStream zipOutput = new ZipOutputStream(System.IO.File.Create(zipFile)))
            {
                int index = 0;
                DirectoryInfo di = new DirectoryInfo(zipPath);
                // Only files are listed, so empty folders do not appear in the archive.
                FileInfo[] files = di.GetFiles("*.*", System.IO.SearchOption.AllDirectories);
                foreach (FileInfo file in files)
                {
                    // Strips the root plus one separator: the root "C:\data\" trims to "C:\data"
                    // (7 characters), so "C:\data\sub\a.txt" becomes "sub\a.txt".
                    string fileName = file.FullName.Substring(di.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length + 1);
                    ZipEntry entery = new ZipEntry(fileName);
                    entery.DateTime = file.LastWriteTime;
                    zipOutput.PutNextEntry(entery);

                    if (handler != null)
                    {
                        handler(index++, files.Length, fileName);
                    }

                    using (FileStream fs = file.OpenRead())
                    {
                        byte[] buffer = new byte[BlockSize];
                        int size = 0;
                        do
                        {
                            // The copy loop stops after a read of 0 bytes; that last Write of 0
                            // bytes adds nothing.
                            size = fs.Read(buffer, 0, buffer.Length);
                            zipOutput.Write(buffer, 0, size);
                        } while (size > 0);
                    }
                }

                // Finish writes the archive's central directory, without which the file is not a
                // readable zip.
                zipOutput.Finish();
                zipOutput.Close();
            }
        }

        /// <summary>
        /// 压缩多个文件
        /// </summary>
        /// <param name="listFiles"></param>
        /// <param name="zipFile"></param>
        public static void ZipFiles(string[] listFiles, string zipFile)
        {
            ZipFiles(listFiles, zipFile, null);
        }
        /// <summary>
        /// Only each file's name becomes its entry name, so folder structure is dropped.
        /// </summary>
        public static void ZipFiles(string[] listFiles, string zipFile, ZipHandler handler)
        {
            using (ZipOutputStream zipOutput = new ZipOutputStream(System.IO.File.Create(zipFile)))
            {
                int index = 0;
                foreach (string f in listFiles)
                {
                    FileInfo file = new FileInfo(f);
                    ZipEntry entery = new ZipEntry(file.Name);
                    entery.DateTime = file.LastWriteTime;
                    zipOutput.PutNextEntry(entery);

                    if (handler != null)
                    {
                        handler(index++, listFiles.Length, file.Name);
                    }

                    using (FileStream fs = file.OpenRead())
                    {
                        byte[] buffer = new byte[BlockSize];
                        int size = 0;
                        do
                        {
                            size = fs.Read(buffer, 0, buffer.Length);
                            zipOutput.Write(buffer, 0, size);
                        } while (size > 0);
                    }
                }

                zipOutput.Finish();
                zipOutput.Close();
            }
        }

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="zipFile"></param>
        public static void Unzip(string zipFile, string targetPath)
        {
            Unzip(zipFile, targetPath, null);
        }
        /// <summary>
        /// Entries are read in archive order, and each one is created under targetPath only when
        /// IsInsidePath accepts it. handler is called for every entry, skipped or not, with the
        /// stream Position and the archive file length.
        /// </summary>
        public static void Unzip(string zipFile, string targetPath, UnzipHandler handler)
        {
            using (FileStream file = System.IO.File.OpenRead(zipFile))
            {
                using (ZipInputStream zipInput = new ZipInputStream(file))
                {
                    ZipEntry entry = zipInput.GetNextEntry();
                    while (entry != null)
                    {
                        bool allowed = IsInsidePath(targetPath, entry.Name);
                        if (allowed && entry.IsDirectory)
                        {
                            string newFolderName = System.IO.Path.Combine(targetPath, entry.Name);
                            if (!System.IO.Directory.Exists(newFolderName))
                                System.IO.Directory.CreateDirectory(newFolderName);
                        }
                        else if (allowed)
                        {
                            FileInfo fi = new FileInfo(Path.Combine(targetPath, entry.Name));
                            // The parent folder is created on demand, so a file entry is written
                            // even if no entry for its folder came first.
                            if (!fi.Directory.Exists)
                                fi.Directory.Create();

                            using (FileStream fs = fi.Create())
                            {
                                byte[] buffer = new byte[BlockSize];
                                while (true)
                                {
                                    int size = zipInput.Read(buffer, 0, buffer.Length);
                                    if (size > 0)
                                    {
                                        fs.Write(buffer, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                fs.Close();
                            }
                            // The timestamp is set after the file stream is closed, so writing the
                            // contents does not overwrite it.
                            fi.LastWriteTime = entry.DateTime;
                        }
                        if (handler != null)
                        {
                            handler(zipInput.Position, file.Length, entry.Name);
                        }
                        entry = zipInput.GetNextEntry();
                    }
                    zipInput.Close();
                }
            }
        }
        /// <summary>
        /// Accepts an entry only if its combined full path starts with the target root. The root
        /// gets exactly one trailing separator, so for target "out" an entry resolving into "out2"
        /// fails. "../x.txt" fails too, because it resolves beside "out". An empty target means the
        /// current folder.
        /// </summary>
        private static bool IsInsidePath(string targetPath, string entryName)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(targetPath) ? "." : targetPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(targetPath, entryName));
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Builds the archive in memory. Each entry name is reduced to its file name, and the
        /// result carries zipFile as its name.
        /// </summary>
        public static BinaryFile BinaryZip(BinaryFile[] listFiles, string zipFile)
        {
            BinaryFile binary = new BinaryFile();
            binary.FileName = zipFile;
            using (MemoryStream stream = new MemoryStream())
            {
                using (ZipOutputStream zipOutput = new ZipOutputStream(stream))
                {
                    foreach (var file in listFiles)
                    {
                        ZipEntry entery = new ZipEntry(Path.GetFileName(file.FileName));
                        zipOutput.PutNextEntry(entery);
                        zipOutput.Write(file.FileBytes, 0, file.FileBytes.Length);
                    }
                    zipOutput.Finish();
                    zipOutput.Close();
                }
                // MemoryStream.ToArray still returns the data after the stream is closed, so it is
                // read only after the zip stream has been finished and closed.
                binary.FileBytes = stream.ToArray();
                stream.Close();
            }
            return binary;
        }
        /// <summary>
        /// Every entry becomes one BinaryFile with the name stored in the archive, folder parts
        /// included. Nothing is written to disk, so no path check is made.
        /// </summary>
        public static BinaryFile[] BinaryUnzip(BinaryFile zipFile)
        {
            List<BinaryFile> list = new List<BinaryFile>();
            using (MemoryStream stream = new MemoryStream(zipFile.FileBytes))
            {
                using (ZipInputStream zipInput = new ZipInputStream(stream))
                {
                    ZipEntry entry = zipInput.GetNextEntry();
                    while (entry != null)
                    {
                        var fi = new BinaryFile();
                        fi.FileName = entry.Name;
                        using (MemoryStream file = new MemoryStream())
                        {
                            byte[] buffer = new byte[BlockSize];
                            while (true)
                            {
                                int size = zipInput.Read(buffer, 0, buffer.Length);
                                if (size > 0)
                                {
                                    file.Write(buffer, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            fi.FileBytes = file.ToArray();
                            file.Close();
                        }
                        list.Add(fi);

                        entry = zipInput.GetNextEntry();
                    }
                    zipInput.Close();
                }
                stream.Close();
            }
            return list.ToArray();
        }


    }
}
