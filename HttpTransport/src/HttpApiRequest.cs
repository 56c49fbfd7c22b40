/*
 * Base for API request payloads; T ties each request to its expected response type.
 */
namespace HttpTransport
{
    public abstract class HttpApiRequest<T> where T : HttpApiResponse
    {
        public string devMac;
        public string devType;
        public string Body;
    }
}
