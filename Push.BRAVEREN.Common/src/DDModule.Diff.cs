/*
 * Holds a module's set of table diffs and converts it to and from DDModuleSettings_Diff, the plain
 * shape named by JsonType for CustJsonConverter. The settings-taking constructor and LoadJsonObj
 * both wrap each DDTableSettings_Diff in a DDTable_Diff. ToJsonObj maps each table back with
 * ToSettings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    [JsonConverter(typeof(CustJsonConverter))]
    public class DDModule_Diff : ICustJson
    {
        /// <summary>
        /// Leaves ModuleID and Tables null until LoadJsonObj fills them.
        /// </summary>
        public DDModule_Diff() { }
        public DDModule_Diff(string moduleId, DDTableSettings_Diff[] listTables)
        {
            ModuleID = moduleId;
            List<DDTable_Diff> ddTables = new List<DDTable_Diff>();
            listTables.ForEach((t) =>
            {
                ddTables.Add(new DDTable_Diff(t));
            });
            Tables = new NamedFixedCollection<DDTable_Diff>(ddTables.ToArray());
        }

        public string ModuleID { get; private set; }
        public NamedFixedCollection<DDTable_Diff> Tables { get; private set; }

        #region ICustJson 成员
        public Type JsonType
        {
            get { return typeof(DDModuleSettings_Diff); }
        }

        public object ToJsonObj()
        {
            DDModuleSettings_Diff d = new DDModuleSettings_Diff();
            d.ModuleID = ModuleID;
            d.Tables = Tables.Exec((x) =>
            {
                return x.ToSettings();
            });
            return d;
        }

        /// <summary>
        /// Input that is not a DDModuleSettings_Diff, including null, is ignored and leaves the
        /// current state as it was.
        /// </summary>
        public void LoadJsonObj(object jsonObj)
        {
            DDModuleSettings_Diff t = jsonObj as DDModuleSettings_Diff;
            if (t != null)
            {
                ModuleID = t.ModuleID;
                List<DDTable_Diff> ddTables = new List<DDTable_Diff>();
                t.Tables.ForEach((tb) =>
                {
                    ddTables.Add(new DDTable_Diff(tb));
                });
                Tables = new NamedFixedCollection<DDTable_Diff>(ddTables.ToArray());
            }
        }
        #endregion
    }

    /// <summary>
    /// Plain settings form that is serialized in place of DDModule_Diff.
    /// </summary>
    public class DDModuleSettings_Diff
    {
        public string ModuleID { get; set; }
        public DDTableSettings_Diff[] Tables { get; set; }
    }
}
