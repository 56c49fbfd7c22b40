using System.Collections.Generic;
using System.Linq;

namespace LannoZo.Models
{
    /// <summary>
    /// The print pool of one printer: its batches in the order they were added.
    /// </summary>
    public class PrinterTask
    {
        private readonly List<Dictionary<string, PrintReqList>> taskList = new List<Dictionary<string, PrintReqList>>();

        public IEnumerable<Dictionary<string, PrintReqList>> TaskList
        {
            get
            {
                lock (taskList)
                {
                    return taskList.ToList();
                }
            }
        }

        public void Add(Dictionary<string, PrintReqList> task)
        {
            lock (taskList)
            {
                taskList.Add(task);
            }
        }

        /// <summary>
        /// Whether a batch of this printer is printing.
        /// </summary>
        public bool IsRunning()
        {
            return TaskList.Any(dict => dict.Values.Any(list => list.IsRunning));
        }
    }
}
