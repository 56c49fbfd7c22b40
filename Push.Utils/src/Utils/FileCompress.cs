/*
 * Stores many entries in one stream. Each entry is Deflate-compressed and laid end to end,
 * followed by a Deflate-compressed UTF-8 XML index of File elements with Name, optional HashCode,
 * Start and Length, and finally four bytes holding the compressed index length. Every reader
 * starts from those last four bytes. AddFile appends by reading the index, writing the new entry
 * where the index began, then writing a fresh index and trailer. The Sync methods write entries at
 * the current position into a static list and emit the index only in SyncEnd, so SyncBegin, the
 * SyncAdd calls and SyncEnd must come in that order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace Push.Utils {
    /// <summary>
    /// 文件压缩类
    /// </summary>
    public class FileCompress {
        #region 私有方法
        /// <summary>
        /// 同步模式下,放置文件信息的变量
        /// </summary>
        protected static List<FileCompressInfo> _FileList;

        /// <summary>
        /// 压缩二进制数据
        /// </summary>
        private static byte[] Compress(byte[] byes) {
            using (MemoryStream destFS = new MemoryStream()) {
                // leaveOpen is true so destFS can still be read after the DeflateStream is
                // disposed, which is when the last compressed block is written.
                using (DeflateStream gzip = new DeflateStream(destFS, CompressionMode.Compress, true)) {
                    gzip.Write(byes, 0, byes.Length);
                }
                return destFS.ToArray();
            }
        }
        /// <summary>
        /// 解压二进制数据
        /// </summary>
        private static byte[] Decompress(byte[] byes) {
            using (MemoryStream srcFS = new MemoryStream(byes)) {
                using (DeflateStream gzip = new DeflateStream(srcFS, CompressionMode.Decompress, true)) {
                    MemoryStream destFS = new MemoryStream();
                    byte[] buffer = new byte[100]; int numRead;
                    // Inflates in 100-byte chunks until Read returns 0.
                    while (true) {
                        numRead = gzip.Read(buffer, 0, 100);
                        if (numRead == 0) break;
                        destFS.Write(buffer, 0, numRead);
                    }
                    return destFS.ToArray();
                }
            }
        }
        #endregion
        #region 外部模式
        /// <summary>
        /// 创建压缩包
        /// </summary>
        /// <param name="zipFileName">压缩包名</param>
        public static void Create(string zipFileName) {
            List<FileCompressInfo> compList = new List<FileCompressInfo>();

            // A new archive is just the compressed index of an empty FileList followed by its
            // length. FileMode.Create truncates any existing file.
            byte[] bytes = Compress(ToInfoBytes(compList));
            using (FileStream zipStream = new FileStream(zipFileName, FileMode.Create, FileAccess.Write)) {
                zipStream.Position = 0;
                zipStream.Write(bytes, 0, bytes.Length);
                // The trailer uses BitConverter's machine byte order, and AddFile and GetFileList
                // read it back the same way.
                zipStream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
                zipStream.Close();
            }
        }
        /// <summary>
        /// 追加压缩文本,仅限外部模式可用
        /// </summary>
        /// <param name="zipFileName">压缩包名</param>
        /// <param name="uniqueID">唯一性ID</param>
        /// <param name="str">字符类型文本</param>
        public static void AddString(string zipFileName, string uniqueID, string str) {
            using (FileStream zipStream = new FileStream(zipFileName, FileMode.Open, FileAccess.ReadWrite)) {
                // Text entries are UTF-8 and carry an empty hash. ToInfoBytes omits empty hashes,
                // so these entries reload with HashCode null.
                AddFile(zipStream, uniqueID, string.Empty, Encoding.UTF8.GetBytes(str));
                zipStream.Close();
            }
        }
        /// <summary>
        /// 追加压缩文件,仅限外部模式可用
        /// </summary>
        /// <param name="zipFileName">压缩包名</param>
        /// <param name="fileName">文件名称</param>
        /// <param name="hashCode">BASE64格式的文件HASH值,可为null</param>
        /// <param name="fileStream">文件二进制</param>
        public static void AddFile(string zipFileName, string fileName, string hashCode, byte[] fileStream) {
            // FileMode.Open requires an existing archive, normally one made by Create.
            using (FileStream zipStream = new FileStream(zipFileName, FileMode.Open, FileAccess.ReadWrite)) {
                AddFile(zipStream, fileName, hashCode, fileStream);
                zipStream.Close();
            }
        }
        #endregion
        #region 内部模式
        /// <summary>
        /// 追加压缩文本
        /// </summary>
        /// <param name="zipStream">压缩流</param>
        /// <param name="uniqueID">唯一性ID</param>
        /// <param name="str">字符类型文本</param>
        public static void AddString(Stream zipStream, string uniqueID, string str) {
            AddFile(zipStream, uniqueID, string.Empty, Encoding.UTF8.GetBytes(str));
        }
        /// <summary>
        /// 追加压缩文件
        /// </summary>
        /// <param name="zipStream">压缩流</param>
        /// <param name="fileName">文件名称</param>
        /// <param name="hashCode">BASE64格式的文件HASH值,可为null</param>
        /// <param name="fileStream">文件二进制</param>
        public static void AddFile(Stream zipStream, string fileName, string hashCode, byte[] fileStream) {
            byte[] bytesLength = new byte[4];
            //读出压缩包列表
            zipStream.Position = zipStream.Length - 4;
            zipStream.Read(bytesLength, 0, 4);
            int compLength = BitConverter.ToInt32(bytesLength, 0);
            // oldLength is where the index begins, which is also the end of the entry data and the
            // Start of the new entry. Example: a stream length of 500 and a compLength of 96 put
            // the index at 400..495, the trailer at 496..499 and oldLength at 400.
            int oldLength = (int)zipStream.Length - 4 - compLength;
            bytesLength = new byte[compLength];
            zipStream.Position = zipStream.Length - 4 - compLength;
            zipStream.Read(bytesLength, 0, compLength);
            List<FileCompressInfo> compList = ToInfoList(Decompress(bytesLength));
            //检验同名文件
            foreach (FileCompressInfo f in compList) {
                // A duplicate name throws FileException 1001 before anything is written, leaving
                // the archive as it was.
                if (f.FileName.IsEqual(fileName)) {
                    throw FileException.Existed(fileName);
                }
            }

            //写入新文件
            fileStream = Compress(fileStream);
            // The compressed entry overwrites the old index in place, and the rebuilt index and
            // its trailer follow directly after it.
            zipStream.Position = zipStream.Length - 4 - compLength;
            zipStream.Write(fileStream, 0, fileStream.Length);
            FileCompressInfo compInfo = new FileCompressInfo();
            compInfo.FileName = fileName;
            compInfo.HashCode = hashCode;
            compInfo.Start = oldLength;
            // Length is the compressed size, which GetFile reads back before inflating.
            compInfo.Length = fileStream.Length;
            compList.Add(compInfo);

            // The list now holds the old entries plus the new one, and it is rewritten as a whole.
            byte[] bytes = Compress(ToInfoBytes(compList));
            zipStream.Write(bytes, 0, bytes.Length);
            zipStream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
        }
        #endregion
        #region 同步模式
        /// <summary>
        /// 同步模式：开始
        /// </summary>
        /// <param name="zipStream">压缩流</param>
        public static void SyncBegin(Stream zipStream) {
            // Only resets the static list. That list is shared by all callers, so two sync
            // sessions at once would mix their entries, and _FileList is null until this runs.
            _FileList = new List<FileCompressInfo>();
        } 
        /// <summary>
        /// 同步模式：追加压缩文本
        /// </summary>
        /// <param name="zipStream">压缩流</param>
        /// <param name="uniqueID">唯一性ID</param>
        /// <param name="str">字符类型文本</param>
        public static void SyncAddString(Stream zipStream, string uniqueId, string str) {
            SyncAddFile(zipStream, uniqueId, string.Empty, Encoding.UTF8.GetBytes(str));
        }
        /// <summary>
        /// 同步模式：追加压缩文件
        /// </summary>
        /// <param name="zipStream">压缩流</param>
        /// <param name="fileName">文件名称</param>
        /// <param name="hashCode">BASE64格式的文件HASH值,可为null</param>
        /// <param name="fileStream">文件二进制</param>
        public static void SyncAddFile(Stream zipStream, string fileName, string hashCode, byte[] fileStream) {
            // Start is the stream's position before the write, and GetFile later seeks to it
            // absolutely, so the stream should begin at the archive's first byte. No
            // duplicate-name check is made here, unlike AddFile.
            fileStream = Compress(fileStream);

            FileCompressInfo compInfo = new FileCompressInfo();
            compInfo.FileName = fileName;
            compInfo.HashCode = hashCode;
            compInfo.Start = (int)zipStream.Position;
            compInfo.Length = fileStream.Length;
            _FileList.Add(compInfo);

            zipStream.Write(fileStream, 0, fileStream.Length);
        }
        /// <summary>
        /// 同步模式：结束
        /// </summary>
        /// <param name="zipStream">压缩流</param>
        public static void SyncEnd(Stream zipStream) {
            // Writes the index and trailer at the current position, after the last entry, then
            // drops the list, so a new session needs SyncBegin.
            byte[] bytes = Compress(ToInfoBytes(_FileList));
            zipStream.Write(bytes, 0, bytes.Length);
            zipStream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            _FileList = null;
        }
        #endregion

        /// <summary>
        /// 获取文本
        /// </summary>
        /// <param name="zipFileName">压缩包文件名称</param>
        /// <param name="uniqueID">唯一性ID</param>
        /// <returns>返回值</returns>
        public static string GetString(string zipFileName, string uniqueID) {
            // Decoded as UTF-8 to match AddString.
            return Encoding.UTF8.GetString(GetFile(zipFileName, uniqueID));
        }
        /// <summary>
        /// 获取文本
        /// </summary>
        /// <param name="zipStream">压缩流</param>
        /// <param name="uniqueID">唯一性ID</param>
        /// <returns>返回值</returns>
        public static string GetString(Stream zipStream, string uniqueID) {
            return Encoding.UTF8.GetString(GetFile(zipStream, uniqueID));
        }

        /// <summary>
        /// 获取文件二进制
        /// </summary>
        /// <param name="zipFileName">压缩包文件名称</param>
        /// <param name="fileName">文件名称</param>
        /// <returns>返回值</returns>
        public static byte[] GetFile(string zipFileName, string fileName) {
            byte[] bytes;
            using (FileStream zipStream = new FileStream(zipFileName, FileMode.Open, FileAccess.Read)) {
                bytes = GetFile(zipStream, fileName);
                zipStream.Close();
            }
            return bytes;
        }
        /// <summary>
        /// 获取文件二进制
        /// </summary>
        /// <param name="zipStream">压缩流</param>
        /// <param name="fileName">文件名称</param>
        /// <returns>返回值</returns>
        public static byte[] GetFile(Stream zipStream, string fileName) {
            // The first entry whose name matches decides the result. An entry with a hash and
            // Length 0 holds no data of its own; its bytes come from the first entry with the same
            // hash and a nonzero Length. Example: a {Hash H, Start 0, Length 120} and b {Hash H,
            // Length 0} make GetFile for b read 120 bytes at offset 0.
            List<FileCompressInfo> compList = GetFileList(zipStream);
            foreach (FileCompressInfo fci in compList) {
                if (fci.FileName.IsEqual(fileName)) {
                    if (!string.IsNullOrEmpty(fci.HashCode) && fci.Length == 0) {
                        foreach (FileCompressInfo ff in compList) {
                            // The entry found here may have any name; only its hash and nonzero
                            // Length matter.
                            if (ff.HashCode.IsEqual(fci.HashCode) && ff.Length != 0) {
                                byte[] datas = new byte[ff.Length];
                                zipStream.Position = ff.Start;
                                zipStream.Read(datas, 0, ff.Length);
                                return Decompress(datas);
                            }
                        }
                    } else {
                        byte[] datas = new byte[fci.Length];
                        zipStream.Position = fci.Start;
                        zipStream.Read(datas, 0, fci.Length);
                        return Decompress(datas);
                    }
                }
            }
            // Reached when no name matches, or when every matching hash-only entry has no entry
            // with data under the same hash.
            throw FileException.NotFound(fileName);
        }

        /// <summary>
        /// 获取信息列表
        /// </summary>
        /// <param name="fileName">压缩包文件名称</param>
        /// <returns>返回值</returns>
        public static FileCompressInfo[] GetFileList(string zipFileName) {
            List<FileCompressInfo> list;
            using (FileStream zipStream = new FileStream(zipFileName, FileMode.Open, FileAccess.Read)) {
                list = GetFileList(zipStream);
                zipStream.Close();
            }
            return list.ToArray();
        }
        /// <summary>
        /// 获取信息列表
        /// </summary>
        /// <param name="zipStream">压缩流</param>
        /// <returns>返回值</returns>
        public static List<FileCompressInfo> GetFileList(Stream zipStream) {
            byte[] bytesLength = new byte[4];
            // Reads the 4-byte trailer at the end to learn the compressed index size, then reads
            // that many bytes just before it.
            zipStream.Position = zipStream.Length - 4;
            zipStream.Read(bytesLength, 0, 4);
            int compLength = BitConverter.ToInt32(bytesLength, 0);
            bytesLength = new byte[compLength];
            zipStream.Position = zipStream.Length - 4 - compLength;
            zipStream.Read(bytesLength, 0, compLength);
            return ToInfoList(Decompress(bytesLength));
        }

        /// <summary>
        /// 文件HASH值是否存在
        /// </summary>
        /// <param name="fileName">压缩包文件名称</param>
        /// <param name="hashCode">BASE64格式的文件HASH值</param>
        /// <returns>返回值</returns>
        public static bool HasHashCode(string zipFileName, string hashCode) {
            bool b = false;
            using (FileStream fs = new FileStream(zipFileName, FileMode.Open, FileAccess.Read)) {
                foreach (FileCompressInfo f in GetFileList(fs)) {
                    // Once b is true, further comparisons are skipped, though the loop still
                    // visits every entry.
                    if (!b && f.HashCode.IsEqual(hashCode)) b = true;
                }
                fs.Close();
            }
            return b;
        }
        /// <summary>
        /// 压缩文本是否存在
        /// </summary>
        /// <param name="fileName">压缩包文件名称</param>
        /// <param name="uniqueId">压缩文本</param>
        /// <returns>返回值</returns>
        public static bool HasString(string zipFileName, string uniqueId) {
            // Text entries are stored with their uniqueId as the name, so the file lookup answers
            // this.
            return HasFile(zipFileName, uniqueId);
        }
        /// <summary>
        /// 压缩文件是否存在
        /// </summary>
        /// <param name="fileName">压缩包文件名称</param>
        /// <param name="fileName">压缩文件名称</param>
        /// <returns>返回值</returns>
        public static bool HasFile(string zipFileName, string fileName) {
            bool b = false;
            using (FileStream fs = new FileStream(zipFileName, FileMode.Open, FileAccess.Read)) {
                foreach (FileCompressInfo f in GetFileList(fs)) {
                    if (!b && f.FileName.IsEqual(fileName)) b = true;
                }
                fs.Close();
            }
            return b;
        }
        #region 数据转换
        /// <summary>
        /// 将信息二进制转为信息列表 
        /// </summary>
        private static List<FileCompressInfo> ToInfoList(byte[] bytes) {
            List<FileCompressInfo> compList = new List<FileCompressInfo>();
            // Name, Start and Length must be present. A missing one makes the attribute indexer
            // return null, and reading Value then throws.
            XmlDocument doc = XmlHelper.ToXml(Encoding.UTF8.GetString(bytes));
            foreach (XmlNode nodeComp in doc.DocumentElement.ChildNodes) {
                FileCompressInfo comp = new FileCompressInfo();
                comp.FileName = nodeComp.Attributes["Name"].Value;
                if (nodeComp.Attributes["HashCode"] != null) comp.HashCode = nodeComp.Attributes["HashCode"].Value;//用于兼容旧版1.7.8
                comp.Start = Convert.ToInt32(nodeComp.Attributes["Start"].Value);
                comp.Length = Convert.ToInt32(nodeComp.Attributes["Length"].Value);
                compList.Add(comp);
            }
            return compList;
        }
        /// <summary>
        /// 将信息列表转为信息二进制
        /// </summary>
        private static byte[] ToInfoBytes(List<FileCompressInfo> compList) {
            // Produces a FileList root with one File element per entry, the same shape ToInfoList
            // parses.
            XmlDocument doc = new XmlDocument();
            XmlHelper.AppendXmlDeclaration(doc);
            XmlElement root = XmlHelper.AppendMainElement(doc, "FileList");
            foreach (FileCompressInfo comp in compList) {
                XmlElement element = XmlHelper.AppendElement(doc, root, "File");
                XmlHelper.AppendAttribute(doc, element, "Name", comp.FileName);
                // An empty or null HashCode writes no attribute, so ToInfoList reads it back as
                // null.
                if (!string.IsNullOrEmpty(comp.HashCode)) XmlHelper.AppendAttribute(doc, element, "HashCode", comp.HashCode);//用于兼容旧版1.7.8
                XmlHelper.AppendAttribute(doc, element, "Start", comp.Start.ToString());
                XmlHelper.AppendAttribute(doc, element, "Length", comp.Length.ToString());
            }
            return Encoding.UTF8.GetBytes(XmlHelper.ToString(doc));
        }
        #endregion
    }
    /// <summary>
    /// 文件压缩信息
    /// </summary>
    public class FileCompressInfo {
        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// BASE64格式的文件HASH值
        /// </summary>
        public string HashCode { get; set; }
        /// <summary>
        /// 开始点位
        /// </summary>
        public int Start { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        public int Length { get; set; }
    }


    /// <summary>
    /// Created only through Existed (code 1001) and NotFound (code 1002), since the constructor is
    /// private. ErrMsg holds the same text as Message.
    /// </summary>
    public class FileException : Exception {
        private FileException(int errCode, string errMsg, string fileName)
            : base(errMsg) {
            this.ErrCode = errCode;
            this.ErrMsg = errMsg;
            this.FileName = fileName;
        }

        /// <summary>
        /// 错误码
        /// </summary>
        public int ErrCode { get; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrMsg { get; }

        /// <summary>
        /// 压缩文件
        /// </summary>
        public string FileName { get; }
        /// <summary>
        /// 压缩包内已存在文件
        /// </summary>
        public static FileException Existed(string fileName) {
            return new FileException(1001, string.Format("压缩包内已存在文件\"{0}\".", fileName), fileName);
        }
        /// <summary>
        /// 压缩包内找不到文件
        /// </summary>
        public static FileException NotFound(string fileName) {
            return new FileException(1002, string.Format("压缩包内找不到文件\"{0}\".", fileName), fileName);
        }

    }
}
