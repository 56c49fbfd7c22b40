/*
 * DDTable_Diff carries one table's overrides: a dictionary of table-level values and a fixed,
 * name-keyed collection of field diffs. It is built from DDTableSettings_Diff and turned back into
 * it by ToSettings, and DDTable.CloneByDiff reads it through GetKeys, GetVal and Fields. The data
 * dictionary is passed by reference through the constructor, Clone and ToSettings, so all of them
 * share one dictionary.
 */
using System.Collections.Generic;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public class DDTable_Diff : INamedItem
    {
        /// <summary>
        /// Same instance as the settings' Data; it is never copied here.
        /// </summary>
        private Dictionary<string, object> hashData;
        private DDTable_Diff() { }
        public DDTable_Diff(DDTableSettings_Diff settings)
        {
            TableID = settings.TableID;
            this.hashData = settings.Data;
            var listFields = new List<DDField_Diff>();
            settings.Fields.ForEach((DDFieldSettings_Diff f) =>
            {
                listFields.Add(new DDField_Diff(f));
            });
            Fields = new NamedFixedCollection<DDField_Diff>(listFields.ToArray());
        }

        public string TableID { get; private set; }

        public string[] GetKeys()
        {
            return this.hashData.Exec((k) =>
            {
                return k.Key;
            });
        }

        public bool HasData(string propName)
        {
            return this.hashData.ContainsKey(propName);
        }

        /// <summary>
        /// Returns null both for a missing key and for a key stored with null; use HasData to tell
        /// them apart.
        /// </summary>
        public object GetVal(string propName)
        {
            if (this.hashData.ContainsKey(propName))
            {
                return this.hashData[propName];
            }
            return null;
        }

        public NamedFixedCollection<DDField_Diff> Fields { get; private set; }
        /// <summary>
        /// Collection lookups use TableID as the item name.
        /// </summary>
        string INamedItem.Name
        {
            get
            {
                return this.TableID;
            }
        }
        /// <summary>
        /// Field diffs are cloned one by one, but the data dictionary is the same object as this
        /// one's.
        /// </summary>
        public DDTable_Diff Clone()
        {
            DDTable_Diff t = new DDTable_Diff();
            t.TableID = TableID;
            t.hashData = this.hashData;

            var listFields = new List<DDField_Diff>();
            Fields.ForEach((f) =>
            {
                listFields.Add(f.Clone());
            });
            t.Fields = new NamedFixedCollection<DDField_Diff>(listFields.ToArray());
            return t;
        }

        /// <summary>
        /// A fresh settings object already holds an empty Fields list, so the field settings are
        /// appended to it.
        /// </summary>
        public DDTableSettings_Diff ToSettings()
        {
            DDTableSettings_Diff settings = new DDTableSettings_Diff();
            settings.TableID = TableID;
            settings.Data = this.hashData;
            Fields.ForEach((f) =>
            {
                settings.Fields.Add(f.ToSettings());
            });
            return settings;
        }
    }

    public class DDTableSettings_Diff : INamedItem
    {
        public Dictionary<string, object> Data = new Dictionary<string, object>();
        public string TableID { get; set; }
        string INamedItem.Name
        {
            get
            {
                return this.TableID;
            }
        }
        /// <summary>
        /// Initialized so ToSettings can append without a null check.
        /// </summary>
        public List<DDFieldSettings_Diff> Fields { get; set; } = new List<DDFieldSettings_Diff>();
    }
}
