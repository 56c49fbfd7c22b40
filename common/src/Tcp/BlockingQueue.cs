using System;
using System.Collections.Concurrent;
using System.Threading;

namespace common.Tcp
{
    /// <summary>
    /// Items handed to a fixed number of consumer threads, in the order they were added; with one
    /// consumer they are handled one at a time in arrival order.
    /// </summary>
    public class BlockingQueue<T>
    {
        private readonly BlockingCollection<T> items = new BlockingCollection<T>();
        private readonly Action<T> handler;
        private readonly int consumers;

        public BlockingQueue(Action<T> handler, int consumers)
        {
            this.handler = handler;
            this.consumers = consumers;
        }

        public void Start()
        {
            for (int i = 0; i < consumers; i++)
            {
                new Thread(Consume) { IsBackground = true }.Start();
            }
        }

        public void Add(T item)
        {
            items.Add(item);
        }

        private void Consume()
        {
            foreach (var item in items.GetConsumingEnumerable())
            {
                try
                {
                    handler(item);
                }
                catch (Exception ex)
                {
                    LogHelper.Error("队列处理异常", ex);
                }
            }
        }
    }
}
