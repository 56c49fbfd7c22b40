/*
 * A module id and its table definitions, serialized through CustJsonConverter as a
 * DDModuleSettings object. ToJsonObj converts each DDTable to its settings, and LoadJsonObj
 * rebuilds the tables from them, so a write followed by a read gives equivalent tables.
 */
using Newtonsoft.Json;
using Push.Core;
using Push.Data;
using Push.Utils;

namespace Push.BRAVEREN.Common
{
  [JsonConverter(typeof(CustJsonConverter))]
  public class DDModule: ICustJson
  {
    /// <summary>
    /// Needed by CustJsonConverter, which creates the instance before calling LoadJsonObj; ModuleID
    /// and Tables stay null until then.
    /// </summary>
    public DDModule()
    {
      // empty
    }
    public DDModule(string moduleId, DDTableSettings[] listTables)
    {
      ModuleID = moduleId;

      var ddTables = new System.Collections.Generic.List<DDTable>();
      listTables.ForEach(t =>
      {
        ddTables.Add(new DDTable(t));
      });
      Tables = new NamedFixedCollection<DDTable>(ddTables.ToArray());
    }

    public string ModuleID { get; private set; }
    public NamedFixedCollection<DDTable> Tables { get; private set; }

    public System.Type JsonType
    {
      get
      {
        return typeof(DDModuleSettings);
      }
    }

    public object ToJsonObj()
    {
      return new DDModuleSettings()
      {
        ModuleID = ModuleID,
        Tables = Tables.Exec(x => x.ToSettings()),
      };
    }

    public void LoadJsonObj(object jsonObj)
    {
      DDModuleSettings settings = jsonObj as DDModuleSettings;
      // An object of any other type is ignored, leaving the module unchanged.
      if (settings != null)
      {
        ModuleID = settings.ModuleID;

        var ddTables = new System.Collections.Generic.List<DDTable>();
        settings.Tables.ForEach(t =>
        {
          ddTables.Add(new DDTable(t));
        });
        Tables = new NamedFixedCollection<DDTable>(ddTables.ToArray());
      }
    }
  }
  public class DDModuleSettings
  {
    public string ModuleID { get; set; }
    public DDTableSettings[] Tables { get; set; }
  }
}
