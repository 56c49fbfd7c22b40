using System.IO;
using System.Net;

namespace common
{
    public static class Help
    {
        /// <summary>
        /// The body of the error response a failed web request carried, or its message when it carried none.
        /// </summary>
        public static string ReadEx(this WebException ex)
        {
            if (ex.Response == null)
            {
                return ex.Message;
            }
            using (var reader = new StreamReader(ex.Response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
