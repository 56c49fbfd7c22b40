using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Push.Core;
using Push.Utils;
using Xunit;

namespace Push.Tests
{
    public class HttpClientTests
    {
        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Answers one request with "METHOD path|X-Test header|content type|body".</summary>
        private static Task<string> ServeOnce(HttpListener listener)
        {
            return Task.Run(() =>
            {
                var ctx = listener.GetContext();
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                string reply = $"{ctx.Request.HttpMethod} {ctx.Request.Url.AbsolutePath}|{ctx.Request.Headers["X-Test"]}|{ctx.Request.ContentType}|{body}";
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
                return reply;
            });
        }

        [Fact]
        public void GetAndPostAgainstLoopbackServer()
        {
            string url = $"http://127.0.0.1:{FreePort()}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            try
            {
                var headers = new HttpParameters();
                headers.Add("X-Test", "h1");

                var served = ServeOnce(listener);
                Assert.Equal("GET /api/items|h1||", HttpClient.DoGet(url + "api/items", headers).AsText());

                served = ServeOnce(listener);
                string json = HttpClient.DoPostJson(url + "api/save", null, "{\"n\":\"值\"}").AsText();
                Assert.StartsWith("POST /api/save||application/json", json);
                Assert.EndsWith("|{\"n\":\"值\"}", json);

                served = ServeOnce(listener);
                var forms = new HttpParameters();
                forms.Add("a", "1 2");
                forms.Add("b", "x&y");
                string form = HttpClient.DoPostForms(url + "api/form", null, forms).AsText();
                Assert.EndsWith("|a=1+2&b=x%26y", form);
                served.Wait(5000);
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void GetDecodesABodyInTheCharsetTheServerNames()
        {
            string url = $"http://127.0.0.1:{FreePort()}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            try
            {
                var served = Task.Run(() =>
                {
                    var ctx = listener.GetContext();
                    byte[] bytes = Encoding.GetEncoding("gb2312").GetBytes("上海转运中心");
                    ctx.Response.ContentType = "text/plain; charset=gb2312";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                });
                Assert.Equal("上海转运中心", HttpClient.DoGet(url + "site", null).AsText());
                served.Wait(5000);
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void ConnectionFailureRaisesWarnException()
        {
            var ex = Assert.Throws<WarnException>(() => HttpClient.DoGet($"http://127.0.0.1:{FreePort()}/none", null));
            Assert.Equal(1170002, ex.ErrCode);
        }
    }
}
