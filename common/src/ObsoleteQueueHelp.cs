namespace common
{
    /// <summary>
    /// The older name of <see cref="QueueHelp{T}"/>, kept by the callers that still use it.
    /// </summary>
    public class ObsoleteQueueHelp<T> : QueueHelp<T>
    {
    }
}
