using System;
using System.Threading.Tasks;

namespace RaltaTix.utils
{
    public static class TaskExCum
    {
        /// <summary>
        /// 在线程池上运行
        /// </summary>
        public static Task Run(Action action)
        {
            return Task.Factory.StartNew(action);
        }
    }
}
