using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace HttpTransport
{
    /// <summary>
    /// A web client that posts the fields and files set on it as one multipart/form-data body.
    /// </summary>
    public class CMyWebClient : MyWebClient
    {
        private readonly string boundary = "----" + DateTime.Now.Ticks.ToString("x");
        private readonly MemoryStream form = new MemoryStream();

        public void SetFieldValue(string fieldName, string fieldValue)
        {
            Write($"--{boundary}\r\nContent-Disposition: form-data; name=\"{fieldName}\"\r\n\r\n{fieldValue}\r\n");
        }

        public void SetFieldValue(string fieldName, string fileName, string contentType, byte[] fileBytes)
        {
            Write($"--{boundary}\r\nContent-Disposition: form-data; name=\"{fieldName}\"; filename=\"{fileName}\"\r\nContent-Type: {contentType}\r\n\r\n");
            form.Write(fileBytes, 0, fileBytes.Length);
            Write("\r\n");
        }

        /// <summary>
        /// Posts the form to url; result is the answer text, or the error when it failed.
        /// </summary>
        public bool Upload(string url, out string result)
        {
            try
            {
                var body = form.ToArray().Concat(Encoding.UTF8.GetBytes($"--{boundary}--\r\n")).ToArray();
                Headers[HttpRequestHeader.ContentType] = "multipart/form-data; boundary=" + boundary;
                result = Encoding.UTF8.GetString(UploadData(url, "POST", body));
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        private void Write(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            form.Write(bytes, 0, bytes.Length);
        }
    }
}
