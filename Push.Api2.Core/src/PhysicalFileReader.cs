/*
 * Reads a file on disk in fixed-size blocks. Open must be called first; it opens a read-only
 * stream that other readers may share. Until Open is called, FileSize, Position and Read throw
 * through CheckStream. Each Read fills the shared Block buffer and returns how many bytes it
 * holds, and Close or Dispose releases the stream.
 */
using System;
using System.IO;
using Push.Core;

namespace Push.Api2.Core
{
    /// <summary>
    /// 大块内容
    /// </summary>
    public class PhysicalFileReader : IFileAsyncReader, IDisposable
    {
        /// <summary>
        /// 100 × 1024 = 102400 bytes per block.
        /// </summary>
        private const int DefaultBlockSize = 100 * 1024;

        private FileStream stream;

        /// <summary>
        /// 构建实例
        /// </summary>
        /// <param name="physicalFile"></param>
        public PhysicalFileReader(string physicalFile)
            :this(physicalFile, DefaultBlockSize)
        {
        }

        /// <summary>
        /// 构建实例
        /// </summary>
        /// <param name="physicalFile"></param>
        /// <param name="blockSize"></param>
        public PhysicalFileReader(string physicalFile, int blockSize)
        {
            this.PhysicalFile = physicalFile;
            this.BlockSize = blockSize;
            // The buffer is allocated once and reused by every Read, so its contents must be
            // consumed before the next call.
            this.Block = new byte[blockSize];
        }

        /// <summary>
        /// 块长度
        /// </summary>
        public int BlockSize { get; }

        /// <summary>
        /// 块数据
        /// </summary>
        public byte[] Block { get; }

        /// <summary>
        /// 物理文件
        /// </summary>
        public string PhysicalFile { get; }

        /// <summary>
        /// 打开文档
        /// </summary>
        /// <returns></returns>
        public IFileAsyncReader Open()
        {
            // Returns this so the caller can chain Open with the reads that follow.
            this.stream = new FileStream(this.PhysicalFile, FileMode.Open, FileAccess.Read, FileShare.Read);

            return this;
        }

        /// <summary>
        /// 文件大小
        /// </summary>
        public long FileSize
        {
            get
            {
                CheckStream();
                return this.stream.Length;
            }
        }

        /// <summary>
        /// 当前位置
        /// </summary>
        public long Position
        {
            get
            {
                CheckStream();
                return this.stream.Position;
            }
            set
            {
                CheckStream();
                // Setting the position moves where the next Read starts, for example to skip ahead
                // in the file.
                this.stream.Position = value;
            }
        }

        /// <summary>
        /// 校验流
        /// </summary>
        protected void CheckStream()
        {
            if (this.stream == null)
            {
                throw new WarnException(1120010, R.G(112014001));
            }
        }

        /// <summary>
        /// 读取长度
        /// </summary>
        /// <returns>真实长度</returns>
        public int Read()
        {
            CheckStream();
            // Returns the number of bytes actually read, which may be less than BlockSize; e.g. a
            // 250000-byte file yields 102400, 102400, 45200 and then 0 at the end. Only that many
            // leading bytes of Block are valid.
            return this.stream.Read(this.Block, 0, this.BlockSize);
        }

        /// <summary>
        /// 关闭流
        /// </summary>
        public void Close()
        {
            // A second Close does nothing. Setting stream to null makes later calls throw through
            // CheckStream until Open is called again.
            if (this.stream != null)
            {
                this.stream.Close();
                this.stream.Dispose();
                this.stream = null;
            }
        }

        #region IDisposable Support

        public void Dispose()
        {
            Close();
        }

        #endregion
    }
}
