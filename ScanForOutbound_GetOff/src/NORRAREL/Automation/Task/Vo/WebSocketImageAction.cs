/*
 * Holds an image's raw bytes and file name together with the NorrarelCode string that identifies
 * its source.
 */
using System.Threading.Tasks;

namespace NORRAREL.Automation.Task.Vo
{
    public class WebSocketImageAction
    {
        public byte[] ImgBuffer { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// 摄像头标识,原来有人叫他钩子码
        /// </summary>
        public string NorrarelCode { get; set; }

    
    }
}
