/*
 * Generic reply envelope that pairs a success flag, a message and a numeric code with a typed data
 * payload.
 */
namespace HttpTransport.DataService
{
    public class ApiReturnModel<T>
    {
        public bool Sucessed { get; set; }
        public string Message { get; set; }
        public int Code { get; set; }
        public T Data { get; set; }
    }
}
