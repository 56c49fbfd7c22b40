/*
 * Sends a login request as JSON to a fixed endpoint, carrying the user name and password plus
 * fixed type, id, timeStamp and dev_id values. Setting Proxy to null bypasses any system proxy.
 * The response body is read into result, and a new ReturnMsg is returned whenever the upload does
 * not throw.
 */
using Entities;
using System.Net;
using System.Text;

namespace FENBEVIA.Services
{
    public class CvLoginService : ILoginService
    {
        private string url = "http://10.130.135.25:9090/tcUpload/login";
        public ReturnMsg Login(string userName, string pwd)
        {
            using (WebClient webClient = new WebClient
            {
                Encoding = Encoding.UTF8,
                Proxy = null,
            })
            {
                var obj = new
                {
                    type = "0",
                    userName = userName,
                    password = pwd,
                    id = "1",
                    timeStamp = "1636439732750",
                    dev_id = "1",
                    
                };
                string data = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
                webClient.Headers.Add(HttpRequestHeader.ContentType, "application/json");
                string result = webClient.UploadString(url, data);
                
                
            }

            return new ReturnMsg();
        }
    }
}
