using System.Threading.Tasks;

namespace common
{
    /// <summary>
    /// The log of the high-throughput mode, written off the scanning thread.
    /// </summary>
    public static class LogForCrazy
    {
        public static void WriteLogAsyn(string message)
        {
            Task.Run(() => LogHelper.GetLogger("Crazy").Info(message));
        }
    }
}
