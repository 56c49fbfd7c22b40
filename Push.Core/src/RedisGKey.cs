namespace Push.Core
{
    /// <summary>
    /// To define what redis that you want to get DB from.
    /// </summary>
    public class RedisGKey
    {
        public const string DbVersion = "DbVersion";

        public const string Session = "Session";

        public const string Counter = "Counter";

        public const string System = "System";

        public const string Hash = "Hash";

        public const string Async = "Async";

        public const string Task = "Task";


        public const string Cache = "Cache";

        public const string FileCache = "FCache";


        public const string Lock = "Lock";

        public const string Data = "Data";
    }
}
