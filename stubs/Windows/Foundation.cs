// Stand-in for Windows.Foundation (WinRT async operations and typed events), as the BLE stand-in uses them.
using System;
using System.Threading.Tasks;

namespace Windows.Foundation
{
    public enum AsyncStatus { Started = 0, Completed = 1, Canceled = 2, Error = 3 }

    public delegate void AsyncOperationCompletedHandler<TResult>(IAsyncOperation<TResult> asyncInfo, AsyncStatus asyncStatus);

    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    public interface IAsyncOperation<TResult>
    {
        AsyncOperationCompletedHandler<TResult> Completed { get; set; }
        TResult GetResults();
    }

    // Runs the work on the thread pool; Completed is called once, when set after completion too (as WinRT does).
    internal class AsyncOperation<TResult> : IAsyncOperation<TResult>
    {
        private readonly object gate = new object();
        private AsyncOperationCompletedHandler<TResult> completed;
        private AsyncStatus status = AsyncStatus.Started;
        private TResult result;

        public AsyncOperation(Func<TResult> work)
        {
            Task.Run(() =>
            {
                AsyncStatus s;
                try { result = work(); s = AsyncStatus.Completed; }
                catch (Exception) { s = AsyncStatus.Error; }
                AsyncOperationCompletedHandler<TResult> h;
                lock (gate) { status = s; h = completed; }
                h?.Invoke(this, s);
            });
        }

        public AsyncOperationCompletedHandler<TResult> Completed
        {
            get { return completed; }
            set
            {
                AsyncStatus s;
                lock (gate) { completed = value; s = status; }
                if (s != AsyncStatus.Started) value?.Invoke(this, s);
            }
        }

        public TResult GetResults() => result;
    }
}
