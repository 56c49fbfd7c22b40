/*
 * Wraps one IAppTask with the scheduling state that AppTasking's one-second timer reads: a running
 * flag, the moment the handle was last started or fired, and a count of failures in a row. On each
 * tick the timer compares CalcElapsed with the task's Interval, resets StartTime and calls
 * AsyncExecuting. AsyncExecuting runs TimeUp on a thread-pool task, so a slow task does not hold
 * up the timer.
 */
using System;
using System.Threading.Tasks;

namespace Push.Core
{
    public class AppTaskHandle
    {
        /// <summary>
        /// A new handle gets a 32-character hex id in Guid "N" format. It starts running with
        /// StartTime set to now, so its first run comes one Interval after creation.
        /// </summary>
        public AppTaskHandle(IAppTask task)
        {
            this.Task = task;
            this.UniqueID = Guid.NewGuid().ToString("N");
            SetStartTime(DateTime.Now);
            Start();
        }

        /// <summary>
        /// 唯一ID
        /// </summary>
        public string UniqueID { get; set; }
        /// <summary>
        /// 任务
        /// </summary>
        public IAppTask Task { get; private set; }
        /// <summary>
        /// 执行错误累计
        /// </summary>
        public int Error { get; set; }

        /// <summary>
        /// 异步执行
        /// </summary>
        public void AsyncExecuting()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    // A success clears Error, so the count only tracks consecutive failures. Each
                    // exception is logged and adds one, and AppTasking stops the handle once the
                    // count reaches its limit.
                    Task.TimeUp();
                    Error = 0;
                }
                catch (Exception ex)
                {
                    AppRoot.FLog_FX.Error(string.Format(R.Envir(109006001, "定时服务[{0}]异常!"), Task.GetDisp()), ex);
                    Error++;
                }
            });
        }

        /// <summary>
        /// 是否启动
        /// </summary>
        public bool IsRunning { get; private set; }
        /// <summary>
        /// 启动
        /// </summary>
        public void Start()
        {
            if (!IsRunning)
            {
                IsRunning = true;
            }
        }
        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            if (IsRunning)
            {
                IsRunning = false;
            }
        }

        /// <summary>
        /// 启动时间
        /// </summary>
        public DateTime StartTime { get; private set; }
        /// <summary>
        /// 重置启动时间
        /// </summary>
        public void SetStartTime(DateTime now)
        {
            StartTime = now;
        }
        /// <summary>
        /// 计算自启动经过的时间 单位秒
        /// </summary>
        /// <param name="now"></param>
        /// <returns></returns>
        public int CalcElapsed(DateTime now)
        {
            // Seconds are truncated toward zero, so 2.9 seconds gives 2. A clock moved backward
            // gives a negative value.
            return (int)(now - StartTime).TotalSeconds;
        }
    }
}
