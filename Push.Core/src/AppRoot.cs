/*
 * Keeps a process-wide registry of service instances keyed by a type's full name, optionally
 * followed by a colon and a subkey. Registering by type creates one instance per call with new
 * TClass(); registering by value stores the given object. Adds and removes take a shared lock so
 * the existence check and the change happen together, while lookups read the synchronized
 * Hashtable directly and throw a WarnException when a key is absent. EnvConfig and EnvStore look
 * up data providers here by subkey, Env runs every registered IEnvStartup, and the logging
 * properties resolve the factory registered without a subkey.
 */
using System.Collections;
using System.Collections.Generic;

namespace Push.Core
{
    public class AppRoot
    {
        /// <summary>
        /// Public and shared by every caller; writes should go through Register and UnRegister so
        /// the lock and duplicate check apply.
        /// </summary>
        public static Hashtable hashService;
        private static object lockObj;
        static AppRoot()
        {
            lockObj = new object();
            hashService = Hashtable.Synchronized(new Hashtable());
        }

        public static void Register<TService, TClass>()
            where TClass : class, new()
        {
            var key = GetServiceKey<TService>();
            AddService(key, new TClass());
        }

        public static void Register<TService, TClass>(string subkey)
            where TClass : class, new()
        {
            CheckSubKey<TService>(subkey);
            var key = GetServiceKey<TService>(subkey);
            AddService(key, new TClass());
        }

        public static void Register<TService>(TService service)
        {
            var key = GetServiceKey<TService>();
            AddService(key, service);
        }

        public static void Register<TService>(string subkey, TService service)
        {
            CheckSubKey<TService>(subkey);
            var key = GetServiceKey<TService>(subkey);
            AddService(key, service);
        }

        static void AddService(string serviceKey, object service)
        {
            if (service == null)
                throw new WarnException(1090006, R.G(109001006, ""));

            // ContainsKey and Add must act as one step. Without the lock, two threads could both
            // pass the check, and the second Add would throw from the Hashtable instead of raising
            // the WarnException.
            lock (lockObj)
            {
                if (hashService.ContainsKey(serviceKey))
                    throw new WarnException(1090001, string.Format(R.G(109001001, ""), serviceKey));

                hashService.Add(serviceKey, service);
            }
        }

        static void CheckSubKey<TService>(string subkey)
        {
            var key = GetServiceKey<TService>();

            // Null and empty subkeys are rejected, so subkey overloads never produce a key ending
            // in a bare colon. The unkeyed key is computed only for the message.
            if (string.IsNullOrEmpty(subkey))
                throw new WarnException(1090005, string.Format(R.G(109001004, ""), key));
        }

        public static string GetServiceKey<TService>()
        {
            return typeof(TService).FullName;
        }

        public static string GetServiceKey<TService>(string subkey)
        {
            // Example: a type whose FullName is A.B with subkey x gives "A.B:x". The unkeyed form
            // of the same type is just "A.B", so the two never collide.
            return string.Format("{0}:{1}", typeof(TService).FullName, subkey);
        }

        public static bool IsRegister<TService>()
        {
            var key = GetServiceKey<TService>();
            return hashService.ContainsKey(key);
        }

        public static bool IsRegister<TService>(string subkey)
        {
            CheckSubKey<TService>(subkey);
            var key = GetServiceKey<TService>(subkey);
            return hashService.ContainsKey(key);
        }

        public static bool IsRegisterService(string serviceKey)
        {
            return hashService.ContainsKey(serviceKey);
        }

        public static void UnRegister<TService>()
        {
            var key = GetServiceKey<TService>();
            UnRegisterService(key);
        }

        public static void UnRegister<TService>(string subkey)
        {
            CheckSubKey<TService>(subkey);
            var key = GetServiceKey<TService>(subkey);
            UnRegisterService(key);
        }

        public static void UnRegisterService(string serviceKey)
        {
            lock (lockObj)
            {
                if (!hashService.ContainsKey(serviceKey))
                    throw new WarnException(1090002, string.Format(R.G(109001002, ""), serviceKey));

                hashService.Remove(serviceKey);
            }
        }

        public static TService[] GetServices<TService>()
        {
            var list = new List<TService>();

            var objServices = hashService.Values;
            // Scans every entry, including those stored under subkeys, and matches by runtime
            // type. Hashtable order is unspecified, so callers that need an order must sort the
            // result.
            foreach (var objService in objServices)
            {
                if (objService is TService)
                {
                    list.Add((TService)objService);
                }
            }
            return list.ToArray();
        }

        public static TService Get<TService>()
        {
            var key = GetServiceKey<TService>();
            return (TService)GetService(key);
        }

        public static TService Get<TService>(string subkey)
        {
            CheckSubKey<TService>(subkey);
            var key = GetServiceKey<TService>(subkey);
            return (TService)GetService(key);
        }

        static object GetService(string serviceKey)
        {
            // A missing key raises a WarnException rather than returning null.
            if (!hashService.ContainsKey(serviceKey))
                throw new WarnException(1090002, string.Format(R.G(109001002, ""), serviceKey));

            return hashService[serviceKey];
        }

        public static IFlog FLog_FX
        {
            // Requires an IFLogFactory registered without a subkey; otherwise Get throws a
            // WarnException on each access.
            get => Get<IFLogFactory>().FxLog;
        }

        public static IFlog FLog_DB
        {
            get => Get<IFLogFactory>().DbLog;
        }

        public static IFlog FLog_API
        {
            get => Get<IFLogFactory>().ApiLog;
        }

        public static IFlog FLog_Cust
        {
            get => Get<IFLogFactory>().CustLog;
        }
    }
}
