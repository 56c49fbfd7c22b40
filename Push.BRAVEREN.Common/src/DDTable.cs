/*
 * DDTable is a table definition with an identifier, description, language data, version and a
 * fixed, name-keyed list of DDField objects. It is built from DDTableSettings and converted back
 * by ToSettings, and Clone copies the header and clones every field. CloneByDiff builds a new
 * table from this one plus a DDTable_Diff. Diff data overrides header values and diff fields are
 * merged by name, case-insensitively, leaving this table unchanged.
 */
using System;
using System.Collections.Generic;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public class DDTable : INamedItem
    {
        private DDTable() { }
        public DDTable(DDTableSettings settings)
        {
            TableID = settings.TableID;
            TableDesc = settings.TableDesc;
            TableLang = settings.TableLang;
            TableVersion = settings.TableVersion;
            var listFields = new List<DDField>();
            settings.Fields.ForEach((DDFieldSettings f) =>
            {
                listFields.Add(new DDField(f));
            });
            Fields = new NamedFixedCollection<DDField>(listFields.ToArray());
        }

        public string TableID { get; private set; }
        public string TableDesc { get; private set; }
        public string TableLang { get; private set; }
        /// <summary>
        /// TableLang is deserialized into a Lang on each call. When it is empty, TableDesc is
        /// returned unchanged; otherwise Lang.GetText resolves the text from TableDesc.
        /// </summary>
        public string GetLangText()
        {
            Lang lang = TableLang.IsEmpty() ? null : SString.Deserialize<Lang>(TableLang);
            return lang == null ? TableDesc : lang.GetText(TableDesc);
        }
        /// <summary>
        /// Same as the overload above, but asks Lang for the text in langId.
        /// </summary>
        public string GetLangText(string langId)
        {
            Lang lang = TableLang.IsEmpty() ? null : SString.Deserialize<Lang>(TableLang);
            return lang == null ? TableDesc : lang.GetText(langId, TableDesc);
        }
        public string TableVersion { get; private set; }
        public NamedFixedCollection<DDField> Fields { get; private set; }
        string INamedItem.Name
        {
            get
            {
                return this.TableID;
            }
        }
        /// <summary>
        /// Example: TableID ORD and TableDesc Orders give [ORD]Orders.
        /// </summary>
        public override string ToString()
        {
            return "[" + TableID + "]" + TableDesc;
        }

        public DDTable Clone()
        {
            DDTable t = new DDTable();
            t.TableID = TableID;
            t.TableDesc = TableDesc;
            t.TableLang = TableLang;
            t.TableVersion = TableVersion;
            var listFields = new List<DDField>();
            Fields.ForEach((f) =>
            {
                listFields.Add(f.Clone());
            });
            t.Fields = new NamedFixedCollection<DDField>(listFields.ToArray());
            return t;
        }

        public DDTableSettings ToSettings()
        {
            DDTableSettings settings = new DDTableSettings();
            settings.TableID = TableID;
            settings.TableDesc = TableDesc;
            settings.TableLang = TableLang;
            settings.TableVersion = TableVersion;
            Fields.ForEach((f) =>
            {
                settings.Fields.Add(f.ToSettings());
            });
            return settings;
        }

        /// <summary>
        /// Header values are copied first so that the diff's stored values, applied through
        /// SetPropValue, overwrite them.
        /// </summary>
        public DDTable CloneByDiff(DDTable_Diff dbTable)
        {
            DDTable clone = new DDTable();
            clone.TableID = this.TableID;
            clone.TableDesc = this.TableDesc;
            clone.TableLang = this.TableLang;
            clone.TableVersion = this.TableVersion;
            dbTable.GetKeys().ForEach((k) =>
            {
                clone.SetPropValue(k, dbTable.GetVal(k));
            });

            // listIndexs holds lowercased field names at the same positions as listFields, so
            // IndexOf finds the field to update.
            List<string> listIndexs = new List<string>();
            var listFields = new List<DDField>();
            this.Fields.ForEach((f) =>
            {
                listIndexs.Add(f.FieldName.ToLower());
                listFields.Add(f.Clone());
            });
            // Example: fields Code, Name and diff fields name, Price give Code, then Name updated
            // by LoadDiff, then a new Price. A diff name appended earlier in this loop is found
            // again, so a repeated diff field updates the field added before.
            dbTable.Fields.ForEach((DDField_Diff dbField) =>
            {
                var index = listIndexs.IndexOf(dbField.FieldName.ToLower());
                if (index >= 0)
                {
                    listFields[index].LoadDiff(dbField);
                }
                else
                {
                    // The name is recorded as well, so later diff entries with the same name match
                    // this new field.
                    listIndexs.Add(dbField.FieldName.ToLower());
                    listFields.Add(new DDField(dbField));
                }
            });
            clone.Fields = new NamedFixedCollection<DDField>(listFields.ToArray());
            return clone;
        }
    }

    public class DDTableSettings : INamedItem
    {
        /// <summary>
        /// Fields starts as an empty list so DDTable.ToSettings can add to it.
        /// </summary>
        public DDTableSettings()
        {
            Fields = new List<DDFieldSettings>();
        }
        public string TableID { get; set; }
        public string TableDesc { get; set; }
        public string TableLang { get; set; }
        public string TableVersion { get; set; }
        public List<DDFieldSettings> Fields { get; set; }
        string INamedItem.Name
        {
            get
            {
                return this.TableID;
            }
        }
    }
}
