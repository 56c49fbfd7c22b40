/*
 * Keeps an in-process list of AppTaskHandle objects and drives them from one System.Timers.Timer
 * that ticks every second once Start is called. listHandles holds the handles and hashIndex maps
 * each UniqueID to its list position, and both change together under lockObj. On each tick,
 * handles whose interval has passed are collected under the lock and started after it is released.
 * Handles whose task has AutoReset false are dropped from the list after they fire. Register adds
 * a task. RegisterOnce replaces a handle whose task has the same runtime type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Push.Core
{
    public static class AppTasking
    {
        /// <summary>
        /// Once a handle's Error count reaches this value, the next tick stops it. TaskStart clears
        /// the count and restarts the handle.
        /// </summary>
        private const int MaxError = 10; //连续执行异常次数。

        private static object lockObj = new object();
        private static System.Timers.Timer timer = null;
        
        private static List<AppTaskHandle> listHandles = new List<AppTaskHandle>();
        /// <summary>
        /// Maps UniqueID to the handle's index in listHandles. TaskStart and TaskStop look handles
        /// up through it, so it must match the list order.
        /// </summary>
        private static Hashtable hashIndex = System.Collections.Hashtable.Synchronized(new Hashtable());

        static AppTasking()
        {
            IsRunning = false;
        }

        /// <summary>
        /// 注册任务
        /// </summary>
        /// <param name="task"></param>
        public static void Register(IAppTask task)
        {
            lock (lockObj)
            {
                var item = new AppTaskHandle(task);
                listHandles.Add(item);
                // The new handle is last in the list, so its index is Count - 1.
                hashIndex.Add(item.UniqueID, listHandles.Count - 1);
            }
        }
        /// <summary>
        /// 注册任务（单例模式）
        /// </summary>
        /// <param name="task"></param>
        public static void RegisterOnce(IAppTask task)
        {
            lock (lockObj)
            {
                AppTaskHandle exists = null;
                listHandles.ForEach(item =>
                {
                    // Tasks match by exact runtime type, not by instance. If several match,
                    // ForEach leaves the last one found in exists.
                    if (item.Task.GetType() == task.GetType())
                        exists = item;
                });
                AppTaskHandle handle = new AppTaskHandle(task);
                if (exists != null)
                {
                    // The replacement takes over the old UniqueID, so the hashIndex entry for that
                    // id is used to pick the position for the new handle.
                    handle.UniqueID = exists.UniqueID;
                    TaskStop(exists.UniqueID);                    
                    listHandles.Remove(exists);
                    listHandles.Insert((int)hashIndex[handle.UniqueID], handle);
                }
                else
                {
                    listHandles.Add(handle);
                    hashIndex.Add(handle.UniqueID, listHandles.Count - 1);
                }
            }
        }

        /// <summary>
        /// 取消注册任务
        /// </summary>
        /// <param name="exists"></param>
        public static void UnRegister(AppTaskHandle exists)
        {
            if (exists != null)
            {
                lock (lockObj)
                {
                    // Removing a handle shifts the indices of later handles, so the whole index is
                    // rebuilt from the list in order.
                    TaskStop(exists.UniqueID);
                    listHandles.Remove(exists);
                    hashIndex.Clear();
                    for (int i = 0; i < listHandles.Count; i++)
                        hashIndex.Add(listHandles[i].UniqueID, i);
                }
            }
        }

        /// <summary>
        /// 启动单个任务
        /// </summary>
        /// <param name="uniqueId"></param>
        public static void TaskStart(string uniqueId)
        {
            lock (lockObj)
            {
                // Unknown ids are ignored. A restart clears the error count and resets StartTime,
                // so the next run comes one full Interval later.
                if (hashIndex.Contains(uniqueId))
                {
                    int index = (int)hashIndex[uniqueId];
                    listHandles[index].Error = 0;
                    listHandles[index].SetStartTime(DateTime.Now);
                    listHandles[index].Start();
                }
            }
        }
        /// <summary>
        /// 停止单个任务
        /// </summary>
        /// <param name="uniqueId"></param>
        public static void TaskStop(string uniqueId)
        {
            lock (lockObj)
            {
                if (hashIndex.Contains(uniqueId))
                {
                    int index = (int)hashIndex[uniqueId];
                    listHandles[index].Stop();
                }
            }
        }

        /// <summary>
        /// 启动
        /// </summary>
        public static void Start()
        {
            // A second Start does nothing while running. Stop only disables the timer, and a later
            // Start creates a new timer.
            if (!IsRunning)
            {
                timer = new System.Timers.Timer();
                timer.Elapsed += Timer_Elapsed;
                timer.Interval = 1000;//1秒执行一次
                timer.AutoReset = true;
                timer.Enabled = true;
                IsRunning = true;
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public static void Stop()
        {
            if (IsRunning)
            {
                timer.Enabled = false;
                IsRunning = false;
            }
        }

        /// <summary>
        /// 是否启动
        /// </summary>
        public static bool IsRunning { get; private set; }



        /// <summary>
        /// 获取任务处理列表
        /// </summary>
        public static AppTaskHandle[] GetHandlers()
        {
            List<AppTaskHandle> list = new List<AppTaskHandle>();
            lock (lockObj)
            {
                // Returns a copy taken under the lock, so callers can enumerate it while the timer
                // replaces the list.
                list.AddRange(listHandles);
            }
            return list.ToArray();
        }

        private static void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            List<AppTaskHandle> handlers = new List<AppTaskHandle>();
            lock (lockObj)
            {
                DateTime now = DateTime.Now;

                List<AppTaskHandle> listLocal = new List<AppTaskHandle>();
                foreach (var item in listHandles)
                {
                    // The stop happens before the running check below, so a handle at the error
                    // limit is skipped from this tick on until TaskStart restarts it.
                    if (item.Error >= MaxError)
                    {
                        item.Stop();
                    }
                    bool isKeep = true;
                    if (item.IsRunning)
                    {
                        // Example: with Interval 5 and StartTime 10:00:00, elapsed is 5 at
                        // 10:00:05. The handle fires and StartTime moves to that tick.
                        if (item.CalcElapsed(now) >= item.Task.Interval)
                        {
                            item.SetStartTime(DateTime.Now);
                            handlers.Add(item);

                            // A task with AutoReset false fires once and is left out of the new
                            // list, which removes it from AppTasking.
                            isKeep = item.Task.AutoReset;
                        }
                    }

                    if (isKeep)
                        listLocal.Add(item);
                }
                // The filtered list replaces the old one, and a fresh synchronized index is built
                // from it so that ids point at current positions.
                listHandles = listLocal;
                hashIndex = System.Collections.Hashtable.Synchronized(new Hashtable());
                for (int i = 0; i < listHandles.Count; i++)
                {
                    hashIndex.Add(listHandles[i].UniqueID, i);
                }
            }
            // Tasks are started outside the lock. AsyncExecuting returns at once, so a long task
            // does not delay the next tick.
            foreach (var item in handlers)
            {
                item.AsyncExecuting();
            }
        }
    }
}
