using System.IO;

namespace RaltaTix.entity
{
    /// <summary>
    /// 表单项：文本值，或带文件名的文件内容
    /// </summary>
    public class FormItemModel
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public string FileName { get; set; }
        public Stream FileContent { get; set; }

        public bool IsFile
        {
            get { return FileContent != null && !string.IsNullOrEmpty(FileName); }
        }
    }
}
