/*
 * Carries a single error code as one byte, range 0 to 255.
 */
namespace WifiJet.Service
{
    public class ErrorUpload
    {
        private byte errorCode;
        /// <summary>
        /// 错误码
        /// </summary>
        public byte ErrorCode { get => errorCode; set => errorCode = value; }
    }
}
