/*
 * Stores each task as a Redis hash under a key built from service name, env.CalcUniqueID(),
 * ExecuteID and TaskID. The hash has fields for the task's JSON, a run count, the creation time
 * and the next run time. Create writes all four fields and returns the key that TaskExecFactory
 * uses as a zone member. GetTask reads the JSON back with the same serializer settings, and
 * IncCount and SetNextTime update the record after each repeated run.
 */
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;

namespace Push.Core
{
    public class TaskStoreFactory
    {
        private const string Hash_Task = "Task";
        private const string Hash_Count = "Count";
        private const string Hash_NextTime = "NextTime";
        private const string Hash_InitTime = "InitTime";

        /// <summary>
        /// 创建任务
        /// </summary>
        /// <param name="env"></param>
        /// <param name="task"></param>
        /// <param name="nextTime"></param>
        /// <returns></returns>
        public string Create(Env env, TaskInfo task, DateTime nextTime)
        {
            // A task with the same ExecuteID and TaskID in the same environment gets the same key,
            // so its fields are written again, including Count set back to 0.
            string taskKey = CalcRedisKey(env, task);
            RedisFactory.ExecSys(db =>
            {
                JsonSerializerSettings setting = GetJsonSettings();
                string value = JsonConvert.SerializeObject(task, setting);

                List<KValue> listKey = new List<KValue>();
                listKey.Add(new KValue(Hash_Task, value));
                listKey.Add(new KValue(Hash_Count, 0L));
                // Times are stored as local-time text to the second, without milliseconds or time
                // zone.
                listKey.Add(new KValue(Hash_InitTime, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}"));
                listKey.Add(new KValue(Hash_NextTime, $"{nextTime:yyyy-MM-dd HH:mm:ss}"));

                db.HashSet(taskKey, listKey.ToArray());
            });
            return taskKey;
        }

        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="listTaskKeys"></param>
        public void Delete(params string[] listTaskKeys)
        {
            RedisFactory.ExecSys(db =>
            {
                // Keys are deleted one by one inside a single ExecSys call. An empty list deletes
                // nothing.
                foreach (var taskKey in listTaskKeys)
                {
                    db.KeyDelete(taskKey);
                }
            });
        }

        public TaskInfo GetTask(string taskKey)
        {
            TaskInfo task = null;
            RedisFactory.ExecSys(db =>
            {
                string json = db.HashGet<string>(taskKey, Hash_Task);
                // Null is returned when the Task field is missing or empty.
                if (!string.IsNullOrEmpty(json))
                {
                    JsonSerializerSettings setting = GetJsonSettings();
                    task = JsonConvert.DeserializeObject<TaskInfo>(json, setting);
                }
            });
            return task;
        }

        private JsonSerializerSettings GetJsonSettings()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.Indented;
            // Enums such as TimeKind are written as names and dates are written without fractions
            // or offsets. GetTask reads the JSON back with these same settings.
            settings.Converters.Add(new StringEnumConverter());
            settings.Converters.Add(new IsoDateTimeConverter() { DateTimeFormat = "yyyy-MM-dd'T'HH:mm:ss" });
            return settings;
        }

        public void SetNextTime(string taskKey, DateTime nextTime)
        {
            RedisFactory.ExecSys(db =>
            {
                db.HashSet<string>(taskKey, Hash_NextTime, $"{nextTime:yyyy-MM-dd HH:mm:ss}");
            });
        }

        public void IncCount(string taskKey)
        {
            RedisFactory.ExecSys(db =>
            {
                db.HashIncrement(taskKey, Hash_Count, 1);
            });
        }

        #region redis-key构造

        public string CalcRedisKey(Env env, TaskInfo task)
        {
            string serviceName = AppConfig.Environment.ServiceName;
            // Example: ExecuteID A and TaskID 7 give a key ending in :A:7. The overload below must
            // build the same text so that TaskManager.Delete finds records made here.
            return $"Task:{serviceName}:{env.CalcUniqueID()}:{task.ExecuteID}:{task.TaskID}";
        }

        public string CalcRedisKey(Env env, string executeId, string taskId)
        {
            string serviceName = AppConfig.Environment.ServiceName;
            return $"Task:{serviceName}:{env.CalcUniqueID()}:{executeId}:{taskId}";
        }

        #endregion
    }
}
