namespace Push.Utils
{
    /// <summary>压缩进度：第 index 个（从0起），共 total 个，当前文件名</summary>
    public delegate void ZipHandler(int index, int total, string name);

    /// <summary>解压进度：已读位置，压缩文件长度，当前项名</summary>
    public delegate void UnzipHandler(long position, long length, string name);
}
