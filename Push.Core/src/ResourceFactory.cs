/*
 * Maps resource file names to assemblies and namespaces, registered once through Initialize. It
 * creates a ResourceManager per file the first time that file is asked for, then caches it.
 * GetString returns the entry whose name is the numeric id. It falls back to the caller's default
 * when the file is unknown, the factory is not initialized, or the entry is missing or empty.
 */
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Push.Core
{
    public class ResourceFactory
    {
        /// <summary>
        /// hashResources holds the registrations; hashManagers caches the managers built from them
        /// on demand.
        /// </summary>
        private static Hashtable hashManagers;
        private static Hashtable hashResources;
        private static object lockObj = new object();

        public static void Initialize(params IResource[] listResources)
        {
            lock (lockObj)
            {
                // Calling Initialize again replaces both tables, dropping earlier registrations
                // and cached managers.
                hashManagers = Hashtable.Synchronized(new Hashtable());
                hashResources = Hashtable.Synchronized(new Hashtable());

                foreach (var resource in listResources)
                {
                    foreach (var resFile in resource.ResFiles)
                    {
                        // Hashtable.Add throws on a duplicate key, so two resources listing the
                        // same file name make Initialize fail partway.
                        hashResources.Add(resFile, new ResourceInfo(resFile, resource.Assembly, resource.Namespace));
                    }
                }
            }
        }

        public static ResourceManager GetManager(string resFile)
        {
            ResourceManager manager = null;
            // Before Initialize, hashResources is null and every lookup returns null.
            if (resFile != null && hashResources != null && hashResources.Contains(resFile))
            {
                if (!hashManagers.Contains(resFile))
                {
                    lock (lockObj)
                    {
                        if (!hashManagers.Contains(resFile))
                        {
                            ResourceInfo r = (ResourceInfo)hashResources[resFile];
                            // The base name joins namespace and file, so namespace "N" with file
                            // "Push.Utils" looks for "N.Push.Utils" in the registered assembly.
                            manager = new ResourceManager(string.Format("{0}.{1}", r.Namespace, r.ResFile), r.Assembly);
                            hashManagers.Add(resFile, manager);
                        }
                    }
                }
                else
                    manager = (ResourceManager)hashManagers[resFile];
            }
            return manager;
        }

        public static string GetString(string resFile, int resId, string defResContent)
        {
            ResourceManager manager = GetManager(resFile);
            if (manager != null)
            {
                // The entry name is the id's decimal text, looked up in the current thread's
                // culture.
                string content = manager.GetString(string.Format("{0}", resId), CultureInfo.CurrentCulture);
                if (!string.IsNullOrEmpty(content))
                    return content;
            }
            return defResContent;
        }

        public static string GetString(CultureInfo cultureInfo, string resFile, int resId, string defResContent)
        {
            ResourceManager manager = GetManager(resFile);
            if (manager != null)
            {
                // Same lookup as above, but the culture is supplied by the caller.
                string content = manager.GetString(string.Format("{0}", resId), cultureInfo);
                if (!string.IsNullOrEmpty(content))
                    return content;
            }
            return defResContent;
        }

        private class ResourceInfo
        {
            public ResourceInfo(string resFile, Assembly assembly, string nameSpace)
            {
                this.ResFile = resFile;
                this.Assembly = assembly;
                this.Namespace = nameSpace;
            }

            public string ResFile { get; private set; }

            public Assembly Assembly { get; private set; }

            public string Namespace { get; private set; }
        }
    }
}
