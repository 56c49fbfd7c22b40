/*
 * Maintains one Redis sorted set per tenant environment, keyed by service name and
 * env.CalcUniqueID(). Its members are task keys and its scores are next run times in whole seconds
 * from a fixed base moment. TaskManager adds or updates members when it schedules tasks, reads due
 * members with RangeToZero, and deletes or clears members when tasks end or are reinitialized.
 * Every method goes through RedisFactory.ExecSys.
 */
using System;
using System.Collections.Generic;

namespace Push.Core
{
    public class TaskExecFactory
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="env"></param>
        /// <param name="taskKey"></param>
        /// <param name="score"></param>
        public void AddOrUpdate(Env env, string taskKey, double score)
        {
            string redisKey = CalcRedisKey(env);
            RedisFactory.ExecSys(db =>
            {
                db.ZSetAdd(redisKey, taskKey, score);
            });
        }

        public void AddOrUpdate(Env env, VScore[] vScores)
        {
            string redisKey = CalcRedisKey(env);
            RedisFactory.ExecSys(db =>
            {
                db.ZSetAdd(redisKey, vScores);
            });
        }


        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="env"></param>
        /// <param name="taskKey"></param>
        public void Delete(Env env, string taskKey)
        {
            string redisKey = CalcRedisKey(env);
            RedisFactory.ExecSys(db =>
            {
                db.ZSetRemove(redisKey, taskKey);
            });
        }



        public void Clear(Env env)
        {
            string redisKey = CalcRedisKey(env);
            RedisFactory.ExecSys(db =>
            {
                db.KeyDelete(redisKey);
            });
        }



        /// <summary>
        /// 区间取值-1秒前
        /// </summary>
        /// <param name="env"></param>
        /// <param name="minScore"></param>
        /// <param name="maxScore"></param>
        /// <returns></returns>
        public string[] RangeToZero(Env env, double minScore, double maxScore)
        {
            string redisKey = CalcRedisKey(env);

            string[] listTasks = null;

            RedisFactory.ExecSys(db =>
            {
                // Due members are those scored from minScore to maxScore. Their scores are then
                // reset to zero, so a later call starting at 1 skips them until they are
                // rescheduled with a new score.
                listTasks = db.ZSetRangeByScore<string>(redisKey, minScore, maxScore);

                if (listTasks.Length > 0)
                {
                    List<VScore> list = new List<VScore>();
                    foreach (var item in listTasks)
                    {
                        list.Add(new VScore(item, 0));
                    }
                    db.ZSetAdd(redisKey, list.ToArray());
                }
            });
            return listTasks;
        }

        public string[] GetMembers(Env env)
        {
            string redisKey = CalcRedisKey(env);
            string[] listTasks = null;
            RedisFactory.ExecSys(db =>
            {
                // Rank 0 to -1 selects every member of the set, ordered by score.
                listTasks = db.ZSetRangeByRank<string>(redisKey, 0, -1);
            });
            return listTasks;
        }

        public double CalcScore(DateTime date)
        {
            //基准：2024-01-01 00:00:00 已这个日期为0
            //1秒=1，1分=60，1小时=3600, 1日=86400，1月=30天, 1年=365天 
            return Math.Floor((date - new DateTime(2024, 1, 1, 0, 0, 0)).TotalSeconds);
        }

        protected string CalcRedisKey(Env env)
        {
            string serviceName = AppConfig.Environment.ServiceName;
            return $"Task:{serviceName}:{env.CalcUniqueID()}:Zone:Exec";
        }
    }
}
