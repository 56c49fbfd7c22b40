namespace HttpTransport
{
    /// <summary>
    /// Reply to the mty/cloud process messages: code ("000" success), message and data.
    /// </summary>
    public class BaseResponseNew<T>
    {
        public string code { get; set; }

        public string msg { get; set; }

        public T data { get; set; }
    }
}
