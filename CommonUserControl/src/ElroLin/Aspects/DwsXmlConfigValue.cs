/*
 * Intercepts reads of a field or property and fills it by XML-deserializing a file into the
 * location's declared type. The file is found at GlobalDefine.ConfigLocalPath plus the given path.
 * The result is kept in a per-aspect dictionary keyed by that path alone, so the file is parsed
 * once and later reads get the same object back.
 */
using PostSharp.Aspects;
using PostSharp.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ElroLin.Aspects
{
    [PSerializable]
    public class DwsXmlConfigValue:LocationInterceptionAspect
    {
        public DwsXmlConfigValue(string configPath, string xpath)
        {
            ConfigPath = configPath;
            Xpath = xpath;
        }

        public string ConfigPath { get; set; }
        public string Xpath { get; set; }
        private Dictionary<string, object> configDictionary = new Dictionary<string, object>();

        [System.Diagnostics.DebuggerNonUserCode]
        public override void OnGetValue(LocationInterceptionArgs args)
        {
            if (configDictionary.ContainsKey(this.ConfigPath))
            {
                args.SetNewValue(configDictionary[this.ConfigPath]);
            }
            else
            {
                // A missing file, or XML that does not match the type, throws out of the getter
                // and leaves nothing cached.
                var obj=ParseToObj(this.ConfigPath, args.Location.LocationType);
                configDictionary[this.ConfigPath] = obj;
                args.SetNewValue(obj);
            }
            base.OnGetValue(args);
        }

        private object ParseToObj(string path,Type type)
        {
            var fullPath = GlobalDefine.ConfigLocalPath + path;
            var file = File.ReadAllText(fullPath);
            XmlSerializer serializer = new XmlSerializer(type);
            using (StringReader sr = new StringReader(file))
            {
                return serializer.Deserialize(sr);
            }
        }
    }
}
