/*
 * Describes one attachment line in eight string properties. Size and OpDate are kept as text, so
 * callers format and parse them.
 */
namespace Push.BRAVEREN.Common
{
    public class AttachLineInfo
    {
        public string ID { get; set; }
        public string FileName { get; set; }
        public string FileVersion { get; set; }
        public string FilePath { get; set; }
        public string AttType { get; set; }
        public string Size { get; set; }
        public string OpDate { get; set; }
        public string UserText { get; set; }
    }
}
