using System;
using System.IO;
using System.Text;

namespace SyraZo.Windows
{
    /// <summary>
    /// Web 报表的准备状态
    /// </summary>
    internal enum ReportState
    {
        Empty,
        Report,
        Done
    }

    /// <summary>
    /// Web 报表辅助方法
    /// </summary>
    internal static class WebUtils
    {
        /// <summary>
        /// 报表唯一标识：给定的标识，未给定时新建
        /// </summary>
        public static string GetGUID(string guid)
        {
            return string.IsNullOrEmpty(guid) ? Guid.NewGuid().ToString("N") : guid;
        }

        /// <summary>
        /// 是否PNG图片（文件头 89 50 4E 47 0D 0A 1A 0A）
        /// </summary>
        public static bool IsPng(byte[] value)
        {
            byte[] head = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (value == null || value.Length < head.Length) return false;
            for (int i = 0; i < head.Length; i++)
                if (value[i] != head[i]) return false;
            return true;
        }

        /// <summary>
        /// 以UTF8写入文本
        /// </summary>
        public static void Write(Stream stream, string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
