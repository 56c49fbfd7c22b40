/*
 * Declares a contract for executing typed HTTP API requests, optionally with a token and
 * timestamp, plus a string-code callback delegate.
 */
using System;

namespace HttpTransport
{
    public interface IHttpOperation
    {
        T Execute<T>(HttpApiRequest<T> request) where T : HttpApiResponse;
        T Execute<T>(HttpApiRequest<T> request, string Token) where T : HttpApiResponse;
        T Execute<T>(HttpApiRequest<T> request, string Token, DateTime timestamp) where T : HttpApiResponse;

    }
    public delegate void ModeNewTcpSuccess(string code);
}
