/*
 * Serializable base for API replies carrying a response code, message and data.
 */
using System;

namespace HttpTransport
{
    [Serializable]
    public abstract class HttpApiResponse
    {
        public string respcode;
        public string respMessage;
        public string data;
    }
}
