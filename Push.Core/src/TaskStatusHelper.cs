/*
 * Wraps an action in RedisLocked.TryExec for the environment, under the names Task and Init for
 * initialization or Task and Exec for the due-task check. Any exception, whether from the lock
 * call or from the action, is caught and logged as a warning, so neither TaskManager.Init nor
 * TimeElapsed sees it and the schedule work simply does not happen that time.
 */
using System;

namespace Push.Core
{
    public class TaskStatusHelper
    {
        private const string _Task = "Task";
        private const string _Init = "Init";
        private const string _Exec = "Exec";

        /// <summary>
        /// 独占执行初始化
        /// </summary>
        /// <param name="env"></param>
        /// <param name="action"></param>
        public static void TryInit(Env env, Action action)
        {
            try
            {
                RedisLocked.TryExec(env, _Task, _Init, db =>
                {
                    action?.Invoke();
                });
            }
            catch (Exception ex)
            {
                AppRoot.FLog_FX.Warn(R.G(109011001, "任务业务存在互斥锁，无法进行初始化操作。"), ex);
            }

        }

        public static void TryExec(Env env, Action action)
        {
            try
            {
                RedisLocked.TryExec(env, _Task, _Exec, db =>
                {
                    action?.Invoke();
                });
            }
            catch (Exception ex)
            {
                AppRoot.FLog_FX.Warn(R.G(109011003, "任务业务存在互斥锁，无法进行执行操作。"), ex);
            }
        }
    }
}
