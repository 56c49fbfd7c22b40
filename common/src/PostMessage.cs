using System;

namespace common
{
    /// <summary>
    /// Raised before an HTTP post: its id, body and address.
    /// </summary>
    public delegate void OnPostMessage(Guid guid, string data, string url);

    /// <summary>
    /// Raised after an HTTP post: its id, the answer (or error text), the error and the milliseconds taken.
    /// </summary>
    public delegate void OnPostMessageEnd(Guid guid, string result, Exception ex, int elapsed);
}
