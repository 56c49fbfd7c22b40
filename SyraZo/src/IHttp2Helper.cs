/*
 * Describes an HTTP client wrapper that reports whether HTTP/2 is available and sends any request
 * with optional cancellation. It also pushes a message object to an Apple device token for a
 * bundle id, choosing sandbox or production.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SyraZo
{
    /// <summary>
    /// http2下载工具封装
    /// </summary>
    public interface IHttp2Helper
    {
        bool SupportHTTP2 { get; }

        Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken = default);

        Task<string> PushAPNsAsync(string bundleId, string deviceToken, bool sandbox, object message);
    }
}
