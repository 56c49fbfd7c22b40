/*
 * Holds a field name plus a dictionary of only the attributes that differ, which DDField.LoadDiff
 * reads. The dictionary is taken from DDFieldSettings_Diff and handed back to it by reference, and
 * Clone shares it too, so a change made through one object shows in all of them.
 */
using System.Collections.Generic;
using Push.Core;
using Push.Data;
using Push.Utils;

namespace Push.BRAVEREN.Common
{
  public class DDField_Diff : INamedItem
  {
    private DDField_Diff() { }
    public DDField_Diff(DDFieldSettings_Diff settings)
    {
      FieldName = settings.FieldName;
      hashData = settings.Data;
    }

    public string FieldName { get; private set; }

    private Dictionary<string, object> hashData = null;

    string INamedItem.Name
    {
      get
      {
        return FieldName;
      }
    }

    public string[] GetKeys()
    {
      return hashData.Exec(k => k.Key);
    }
    public bool HasData(string propName)
    {
      return hashData.ContainsKey(propName);
    }
    public object GetVal(string propName)
    {
      if (hashData.ContainsKey(propName))
      {
        return hashData[propName];
      }
      // Absent keys and keys stored with null both return null; HasData tells them apart.
      return null;
    }
    public DDField_Diff Clone()
    {
      return new DDField_Diff()
      {
        FieldName = FieldName,
        hashData = this.hashData,
      };
    }
    public DDFieldSettings_Diff ToSettings()
    {
      return new DDFieldSettings_Diff()
      {
        FieldName = FieldName,
        Data = hashData
      };
    }
  }
  public class DDFieldSettings_Diff
  {
    public string FieldName { get; set; }
    public Dictionary<string, object> Data { get; set; } = new Dictionary<string, object>();
  }
}
