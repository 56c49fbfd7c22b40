using System.Collections.Concurrent;
using System.Collections.Generic;

namespace common
{
    /// <summary>
    /// A queue shared by the threads that fill it and the worker that drains it.
    /// </summary>
    public class QueueHelp<T>
    {
        private readonly ConcurrentQueue<T> queue = new ConcurrentQueue<T>();

        public int Count => queue.Count;

        public void Enqueue(T item)
        {
            queue.Enqueue(item);
        }

        /// <summary>
        /// The oldest item, or default (null) when the queue is empty.
        /// </summary>
        public T Dequeue()
        {
            return queue.TryDequeue(out T item) ? item : default(T);
        }

        /// <summary>
        /// A snapshot of the items waiting now.
        /// </summary>
        public List<T> GetCurrentQueue()
        {
            return new List<T>(queue.ToArray());
        }
    }
}
