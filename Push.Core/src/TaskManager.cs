/*
 * Coordinates the Redis-backed task schedule for a tenant environment. TaskStoreFactory keeps each
 * task's definition and counters under its task key, and TaskExecFactory keeps the sorted set of
 * next run scores. Init rebuilds both from every ITaskExecute service under a Redis lock, and Add
 * and Delete change one task. TimeElapsed publishes due task keys as TaskMQ messages under another
 * lock. Execute takes such a message, runs the task's ITaskExecute, and then either reschedules
 * the task or removes both of its records.
 */
using Push.Core;
using System;
using System.Collections.Generic;

namespace Push.Core
{
    /// <summary>
    /// 任务
    /// </summary>
    public class TaskManager
    {
        private static TaskStoreFactory storeFactory = new TaskStoreFactory();
        private static TaskExecFactory execFactory = new TaskExecFactory();



        /// <summary>
        /// 初始化全部任务
        /// </summary>
        public static void Init(Env env)
        {
            //尝试初始化。确保任务存储Zone及各个具体的任务信息不再处理中。存在则忽略
            //已经初始化时，应该先当前Zone的所有任务
            //然后逐个读取服务提供的任务列表，进行配置。
            TaskStatusHelper.TryInit(env, () =>
            {
                //清空：任务执行zone + 各个任务Key
                var members = execFactory.GetMembers(env);
                // The old zone members are the task keys of the previous schedule. Their hashes
                // are deleted before the zone itself, so no task record is left without a zone
                // entry.
                if (members.Length > 0)
                {
                    storeFactory.Delete(members);
                }
                execFactory.Clear(env);

                var now = DateTime.Now;
                //处理各个提供方任务
                var services = AppRoot.GetServices<ITaskExecute>();
                List<VScore> listExec = new List<VScore>();
                foreach (var it in services)
                {
                    var tasks = it.LoadTasks(env);
                    foreach (var task in tasks)
                    {
                        // A task whose CalcNext gives null is skipped here and not stored, whereas
                        // Add rejects it.
                        var nextTime = task.CalcNext(now);
                        if (nextTime.HasValue)
                        {
                            // Create writes the hash and returns the task key, which becomes the
                            // zone member. All scores are added in one call after every service
                            // has been read.
                            var taskKey = storeFactory.Create(env, task, nextTime.Value);

                            var score = execFactory.CalcScore(nextTime.Value);
                            listExec.Add(new VScore(taskKey, score));
                        }
                    }
                }
                if (listExec.Count > 0)
                {
                    execFactory.AddOrUpdate(env, listExec.ToArray());
                }
            });
        }

        /// <summary>
        /// 删除定时任务
        /// </summary>
        /// <param name="env"></param>
        /// <param name="executeId"></param>
        /// <param name="taskId"></param>
        public static void Delete(Env env, string executeId, string taskId)
        {
            // The key is rebuilt from executeId and taskId the same way Create builds it, so both
            // records are removed without loading the task.
            var taskKey = storeFactory.CalcRedisKey(env, executeId, taskId);
            storeFactory.Delete(taskKey);
            execFactory.Delete(env, taskKey);
        }

        /// <summary>
        /// 添加用于定时执行的任务
        /// </summary>
        /// <param name="env"></param>
        /// <param name="task"></param>
        public static void Add(Env env, TaskInfo task)
        {
            var now = DateTime.Now;
            //下次执行时刻
            var nextTime = task.CalcNext(now);

            // A task with no next run is rejected with a WarnException before anything is written.
            if (!nextTime.HasValue)
                throw new WarnException(1090013, string.Format(R.G(109010001, "定时任务配置无效:{0}"), task.TaskName));

            //存储任务
            var taskKey = storeFactory.Create(env, task, nextTime.Value);

            //执行时序做存储处理
            var score = execFactory.CalcScore(nextTime.Value);
            execFactory.AddOrUpdate(env, taskKey, score);
        }

        /// <summary>
        /// 时钟执行
        /// </summary>
        public static void TimeElapsed(Env env)
        {
            //尝试执行。确保Zone+Task不被重复执行。存在则忽略
            TaskStatusHelper.TryExec(env, () =>
            {
                //取到期的任务
                var now = DateTime.Now;
                var score = execFactory.CalcScore(now);

                // The range starts at 1, so members zeroed by an earlier call and not yet
                // rescheduled are left out. Everything due up to the current second is returned
                // and zeroed in the same call. Example: a task scored 86430 is returned once the
                // current score reaches 86430.
                var taskKeys = execFactory.RangeToZero(env, 1, score);
                if (taskKeys != null && taskKeys.Length > 0)
                {
                    var factory = AppRoot.Get<IMQFactory>();
                    // One channel is opened for the batch and disposed after all messages are
                    // published.
                    using (var channel = factory.CreateChannel())
                    {
                        const string exchange = "Push.Direct";
                        var routingKey = MQ.RoutingKey.GetEnvTask(env);
                        foreach (var taskKey in taskKeys)
                        {
                            //把执行计划，发布给各个应用。【用到执行记录，需要租户上下文】
                            var mq = new TaskMQ();
                            mq.TaskKey = taskKey;
                            // The tenant ids travel with the key because Execute switches to that
                            // tenant before running the task.
                            mq.CompanyID = env.CompanyID;
                            mq.AccountID = env.AccountID;
                            mq.CorpID = env.CorpID;
                            string message = Newtonsoft.Json.JsonConvert.SerializeObject(mq);
                            channel.Publish(exchange, routingKey, message);
                        }
                    }
                }
            });

            //定时器检测定向机器码是否发布变更。原因是因为定时器只会随着定时器的停启重新应用新版本
            if (!string.IsNullOrEmpty(env.AppVersion))
            {
                //投递指定的定向版本号
                if (!string.Equals(env.AppVersion, Push.BRAVEREN.Dravelio.AppVersion, StringComparison.CurrentCultureIgnoreCase))
                {
                    var mc = AppConfig.Environment;
                    AppRoot.FLog_FX.Info($"微服务: {mc.ServiceName}.{mc.ServiceIp}.{mc.ServicePort}, 移除租户: {env.CompanyID}:{env.AccountID}:{env.CorpID}");
                    SaasEnvStore.TryRemove(env.CompanyID, env.AccountID, env.CorpID);
                }
            }
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="taskMQ"></param>
        public static void Execute(TaskMQ taskMQ)
        {
            var taskKey = taskMQ.TaskKey;
            var task = storeFactory.GetTask(taskMQ.TaskKey);
            // A key whose hash holds no task JSON is ignored and nothing is rescheduled or
            // deleted.
            if (task != null)
            {
                SaasEnv.ChangeTo(taskMQ.CompanyID, taskMQ.AccountID, taskMQ.CorpID);

                // Exceptions from the task are logged as warnings and do not skip the steps below,
                // so a failing repeating task keeps being rescheduled.
                try
                {
                    var execute = AppRoot.Get<ITaskExecute>(task.ExecuteID);
                    execute.Execute(task);
                }
                catch (Exception ex)
                {
                    AppRoot.FLog_FX.Warn(string.Format(R.G(109010002, "任务[{0}:{1}]执行发生异常。"), taskKey, task.TaskName), ex);
                }


                // env is read after ChangeTo, so the zone updated below belongs to the message's
                // tenant.
                var env = SaasEnv.Current;
                if (task.Repeat)//是否需要下次执行。否则清除数据
                {
                    var now = DateTime.Now;
                    // For tasks without a date window, this adds the span to the moment this run
                    // finished, so a slow run shifts later runs. Date-window tasks stay on slots
                    // counted from the window start.
                    var nextTime = task.CalcNext(now);
                    if (nextTime.HasValue)
                    {
                        // Count is incremented only when a repeating task is rescheduled.
                        storeFactory.IncCount(taskKey);
                        storeFactory.SetNextTime(taskKey, nextTime.Value);

                        var score = execFactory.CalcScore(nextTime.Value);
                        execFactory.AddOrUpdate(env, taskKey, score);
                    }
                    else
                    {
                        // A repeating task with no further slot is removed in the same way as a
                        // one-shot task.
                        storeFactory.Delete(taskKey);
                        execFactory.Delete(env, taskKey);
                    }
                }
                else
                {
                    storeFactory.Delete(taskKey);
                    execFactory.Delete(env, taskKey);
                }
            }
        }
    }
}
