using System.Threading;

namespace LannoZo.Models
{
    /// <summary>
    /// One print batch: its key, the printer whose pool holds it, its labels and the thread that prints them.
    /// </summary>
    public class PrintReqList
    {
        public string Key { get; set; }

        public string PrinterKey { get; set; }

        public PrintReq[] List { get; set; }

        public Thread PrintThread { get; set; }

        public bool IsRunning { get; set; }

        public int PrintedCount { get; set; }

        /// <summary>
        /// The worker stops before its next label.
        /// </summary>
        public void Pause()
        {
            IsRunning = false;
        }

        /// <summary>
        /// Runs the batch on its thread.
        /// </summary>
        public void Start()
        {
            IsRunning = true;
            PrintThread.Start(this);
        }
    }
}
