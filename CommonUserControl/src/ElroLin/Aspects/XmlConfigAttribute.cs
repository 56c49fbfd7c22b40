/*
 * Intercepts reads of a field or property and fills it by XML-deserializing the file at BasePath
 * combined with ConfigPath into the location's declared type. Results go in a static dictionary
 * keyed by the resolved full path and shared by every location using this aspect. SetBasePath and
 * ClearBasePath reset that dictionary.
 */
using PostSharp.Aspects;
using PostSharp.Serialization;
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace ElroLin.Aspects
{
    [PSerializable]
    public class XmlConfigAttribute:LocationInterceptionAspect
    {
        public static void SetBasePath(string path)
        {
            BasePath = path;
            configDictionary.Clear();
        }

        public static void ClearBasePath()
        {
            BasePath = "";
            configDictionary.Clear();
        }

        public  string ConfigPath { get; set; }
        public XmlConfigAttribute(string configPath) 
        {
            ConfigPath = configPath;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override void OnGetValue(LocationInterceptionArgs args)
        {
            // Resolved under the current base folder on every read.
            var fullPath =Path.GetFullPath(Path.Combine(BasePath, ConfigPath));
            // Because the key is the full path, the same ConfigPath under two base folders is
            // stored as two entries.
            if (configDictionary.ContainsKey(fullPath))
            {
                args.SetNewValue(configDictionary[fullPath]);
            }
            else
            {
                var obj = ParseToObj(fullPath, args.Location.LocationType);
                // A null result from a missing or unreadable file is cached too, so the file is
                // not retried until the base path is set or cleared.
                configDictionary[fullPath] = obj;
                args.SetNewValue(obj);
            }
            base.OnGetValue(args);
        }

        private object ParseToObj(string path, Type type)
        {
            // Any failure, including a type that XmlSerializer cannot handle, returns null instead
            // of throwing.
            try
            {
                if (!File.Exists(path))
                {
                    return null;
                }
                var file = File.ReadAllText(path);
                XmlSerializer serializer = new XmlSerializer(type);
                using (StringReader sr = new StringReader(file))
                {
                    return serializer.Deserialize(sr);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string BasePath = "";
        private static Dictionary<string, object> configDictionary = new Dictionary<string, object>();    
    }
}
