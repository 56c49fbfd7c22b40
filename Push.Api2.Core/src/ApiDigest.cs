/*
 * Signs and checks a request on behalf of an application. The client sets AppID, AppVersion and
 * Timestamp (from CalcTimestamp), puts CalcDigest's result over a parameter string and the app
 * secret into Digest, and Write sends all four values in the encoded X-PushApi-Digest header. The
 * server rebuilds the object with CreateBy and calls Check with its own parameter string and
 * secret; Check recomputes the hash and compares it with Digest.
 */
using System;
using Push.Utils;
using System.Security.Cryptography;
using System.Text;
using Push.Core;

namespace Push.Api2.Core
{
    [Serializable]
    public class ApiDigest : IApiRequestData
    {
        public string AppID { get; set; }

        public string AppVersion { get; set; }

        public string Digest { get; set; }

        public long Timestamp { get; set; }

        public long CalcTimestamp()
        {
            // Whole seconds since the Unix epoch, measured from local DateTime.Now.
            // Convert.ToInt64 rounds the fraction, e.g. 90.6 s gives 91.
            return Convert.ToInt64((DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds);
        }

        public string CalcDigest(string paramString, string appSecret)
        {
            // The hash input is the three parts joined with no separator, e.g. paramString a=1,
            // Timestamp 100 and secret s hash the string a=1100s. Timestamp must be set before
            // this is called.
            return HashHex.MD5(string.Format("{0}{1}{2}", paramString, this.Timestamp, appSecret));
        }

        public bool Check(string paramString, string appSecret)
        {
            return this.CalcDigest(paramString, appSecret).IsEqual(this.Digest);
        }

        public string BuildHeaderValue(Encoding encoding)
        {
            return ApiUtils.HeaderEncode(new ApiValueCollection { { "AppID", this.AppID }, { "AppVersion", this.AppVersion }, { "Timestamp", this.Timestamp.ToString() }, { "Digest", this.Digest } }, encoding);
        }

        #region IApiRequestData Members

        public void Write(IApiWebRequest request)
        {
            string value = this.BuildHeaderValue(request.Encoding);
            request.Headers.Add("X-PushApi-Digest", value);
        }

        public void Read(IApiRequest request)
        {
            string value = request.Headers.Get("X-PushApi-Digest");
            if (!value.IsEmpty())
            {
                ApiValueCollection collection = ApiUtils.HeaderDecode(value, request.Encoding);
                this.AppID = collection.Get("AppID");
                this.AppVersion = collection.Get("AppVersion");
                // A non-numeric Timestamp value makes Int64.Parse throw rather than leaving the
                // field at 0.
                this.Timestamp = Int64.Parse(collection.Get("Timestamp"));
                this.Digest = collection.Get("Digest");
            }
            else
            {
                this.AppID = null;
                this.AppVersion = null;
                this.Timestamp = 0;
                this.Digest = null;
            }
        }
        #endregion

        public static ApiDigest CreateBy(IApiRequest request)
        {
            ApiDigest digest = new ApiDigest();
            digest.Read(request);
            return digest;
        }

        public string Debug()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Digest: {");
            sb.AppendLine("    AppID: " + this.AppID);
            sb.AppendLine("    AppVersion: " + this.AppVersion);
            sb.AppendLine(string.Format("    Timestamp: {0}", this.Timestamp));
            sb.AppendLine("    Digest: " + this.Digest);
            sb.AppendLine("}");
            return sb.ToString();
        }
    }
}
