using System.IO;

namespace Push.Utils
{
	/// <summary>
	/// 文件HASH操作
	/// </summary>
	public class FileHash{
        /// <summary>
        /// 计算文本HASH
        /// </summary>
        public static string ComputeText(string text) {
            return Hash64.SHA1(text);
        }
		/// <summary>
		/// 单文件HASH
		/// </summary>
		public static string Compute(string filePath){
			if(File.Exists(filePath)){
                using (FileStream fs = File.OpenRead(filePath)) {
                    return Hash64.SHA1(fs);
                }
			}else return null;
		}
		/// <summary>
		/// 字节数组hash
		/// </summary>
		public static string Compute(byte[] bytes){
			return Hash64.SHA1(bytes);
		}
		/// <summary>
		/// 根据文件流计算hash
		/// </summary>
		public static string Compute(Stream stream){
			return Hash64.SHA1(stream);
		}
	}
}
