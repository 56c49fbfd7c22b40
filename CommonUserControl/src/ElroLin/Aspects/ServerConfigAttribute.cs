/*
 * Intercepts reads of a field or property and supplies a value from BasePath/ConfigName.xml,
 * picked by XPath and optionally an attribute, falling back to DefaultValue. The cache and
 * BasePath are static, so every location using this aspect shares them. SetBasePath and
 * ClearBasePath change the folder and empty the cache, which makes every later read reload from
 * the new folder. Successful int, string or bool conversions are cached under the joined name,
 * XPath and attribute.
 */
using PostSharp.Aspects;
using PostSharp.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ElroLin.Aspects
{
    [PSerializable]
    public class ServerConfigAttribute : LocationInterceptionAspect
    {
        public string ConfigName { get; set; }
        public string TagName { get; set; }
        public string TagAttribute { get; set; }
        /// <summary>
        /// Returned when the file cannot be read or parsed, or when the XPath matches nothing; it
        /// is assigned as is and is never converted to the location's type.
        /// </summary>
        public object DefaultValue { get; set; }
        private string GetKey()
        {
            return this.ConfigName + this.TagName + this.TagAttribute;
        }
        public ServerConfigAttribute(string configName, string tagName, string tagAttribute)
        {
            ConfigName = configName;
            TagName = tagName;
            TagAttribute = tagAttribute;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override void OnGetValue(LocationInterceptionArgs args)
        {
            if (configDictionary.ContainsKey(GetKey()))
            {
                args.SetNewValue(configDictionary[GetKey()]);
            }
            else
            {
                XmlDocument xmldocument = null;
                // Any read or parse failure is swallowed and leaves xmldocument null, so the
                // default is used instead.
                try
                {
                    var configContent = File.ReadAllText(Path.GetFullPath(BasePath + "/" + this.ConfigName + ".xml"));
                    xmldocument = new XmlDocument();
                    xmldocument.LoadXml(configContent);
                }
                catch (Exception)
                { 
                    
                }


                if (xmldocument == null)
                {
                    // Failures are not cached, so a later read after SetBasePath or a change to
                    // the file can still succeed.
                    args.Value = DefaultValue;
                    return;
                }

                System.Xml.XmlNode nodegroup = xmldocument.SelectSingleNode(TagName ?? "");
                if (nodegroup == null)
                {
                    args.Value = DefaultValue;
                    return;
                }
                var value = "";
                if (string.IsNullOrEmpty(TagAttribute))
                {
                    value = nodegroup.InnerText;
                }
                else
                {
                    value = nodegroup.Attributes?[TagAttribute]?.InnerText;
                }

                if (args.Location.LocationType == typeof(int))
                {
                    // Convert.ToInt32 gives 0 for a missing attribute and throws for non-numeric
                    // text, and that exception is not caught.
                    int
                    intValue = Convert.ToInt32(value);
                    args.SetNewValue(intValue);
                    configDictionary[GetKey()] = intValue;
                    args.ProceedGetValue();
                }
                if (args.Location.LocationType == typeof(string))
                {
                    args.SetNewValue(value);
                    configDictionary[GetKey()] = value;
                    args.ProceedGetValue();
                }
                if (args.Location.LocationType == typeof(bool))
                {
                    // Only the exact text "1" maps to true.
                    bool boolValue = value == "1";
                    args.SetNewValue(boolValue);
                    configDictionary[GetKey()] = boolValue;
                    args.ProceedGetValue();
                }
            }
            base.OnGetValue(args);
        }

        public static void SetBasePath(string path)
        {
            BasePath = path;
            // Clearing drops values read from the old folder; without it, reads would keep
            // returning them.
            configDictionary.Clear();
        }

        public static void ClearBasePath()
        {
            BasePath = "";
            configDictionary.Clear();
        }

        private static Dictionary<string, object> configDictionary = new Dictionary<string, object>();
        private static string BasePath = "";
    }
}
