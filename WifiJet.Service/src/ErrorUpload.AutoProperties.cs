/*
 * Holds an error code stored as a single byte value.
 */
using common;
using NORRAREL.Automation.Model;

namespace WifiJet.Service
{
    public class ErrorUpload
    {
        public byte ErrorCode
        {
            get; set;
        }
    }
}
