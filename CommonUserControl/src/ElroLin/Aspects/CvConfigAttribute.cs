/*
 * Intercepts reads of a field or property and supplies a value from an XML file in a config folder
 * two levels above the application's startup folder. The value is picked by XPath and, optionally,
 * an attribute name. OnGetValue first looks in a per-aspect dictionary keyed by the joined file,
 * XPath and attribute strings. On a miss it loads the file, converts the text to int, string or
 * bool by the location's type, writes the result into the location and caches it.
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
    public class CvConfigAttribute : LocationInterceptionAspect
    {
        public string ConfigName { get; set; }
        public string TagName { get; set; }
        public string TagAttribute { get; set; }
        /// <summary>
        /// Owned by this aspect instance; an entry is added only after a successful int, string or
        /// bool conversion, so failed lookups are retried on each read.
        /// </summary>
        private Dictionary<string, object> configDictionary = new Dictionary<string, object>();
        public CvConfigAttribute(string configName, string tagName, string tagAttribute)
        {
            ConfigName = configName;
            TagName = tagName;
            TagAttribute = tagAttribute;
        }

        private string GetKey()
        {
            return this.ConfigName + this.TagName + this.TagAttribute;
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
                var currentDir =Directory.GetCurrentDirectory();
                // Resolves the relative path from the startup folder, so a startup folder ending
                // in bin\Debug with ConfigName "Cv" reads config\Cv.xml beside bin; the process
                // current directory stays changed after this read.
                Directory.SetCurrentDirectory(System.Windows.Forms.Application.StartupPath);
                string configContent = File.ReadAllText(Path.GetFullPath("../../config/" + this.ConfigName + ".xml"));
                XmlDocument xmldocument = new XmlDocument();
                xmldocument.LoadXml(configContent);

                System.Xml.XmlNode nodegroup = xmldocument.SelectSingleNode(TagName ?? "");
                if (nodegroup == null)
                {
                    // A missing node gives null and is not cached, so the file is read again on
                    // the next access.
                    args.Value = null;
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
                    // Convert.ToInt32 gives 0 for a missing attribute (null) and throws on text
                    // that is not a number.
                    int
                    intValue = Convert.ToInt32(value);
                    args.SetNewValue(intValue);
                    configDictionary[GetKey()] = intValue;
                    // SetNewValue stores the value into the location, and ProceedGetValue reads it
                    // back into args.Value.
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
                    // Only the exact text "1" is true; "true", "0" or a missing attribute all give
                    // false.
                    bool boolValue = value == "1";
                    args.SetNewValue(boolValue);
                    configDictionary[GetKey()] = boolValue;
                    args.ProceedGetValue();
                }
            }
            // For a location type other than int, string or bool, nothing is cached and this
            // returns the location's stored value.
            base.OnGetValue(args);
        }
    }
}
