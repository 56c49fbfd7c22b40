/*
 * Turns a generic record tree into typed records by reflection. ToBRAVEREN<TInfo> makes a rule for
 * the root type, and the protected overload walks the tree: raw properties are converted into
 * matching schema fields, and a callback sees every property. Each child list becomes a
 * RecordTable<T> when listRules maps its name to a type and the target has a matching property.
 * AIO75InfoProp holds one raw name/value pair and can turn a display caption block into serialized
 * language text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Push.Core;
using Push.Data;
using Push.Utils;

namespace Push.BRAVEREN.Common
{
  /// <summary>
  /// Generic record read from the older release; ToBRAVEREN maps it onto typed record objects.
  /// </summary>
  public class AIO75Info
  {
    public AIO75Info(string name)
    {
      Name = name;
      Props = new Dictionary<string, AIO75InfoProp>();
      Childs = new Dictionary<string, List<AIO75Info>>();
    }

    public string Name { get; private set; }
    public Dictionary<string, AIO75InfoProp> Props { get; private set; }
    public Dictionary<string, List<AIO75Info>> Childs { get; private set; }

    public override string ToString()
    {
      return Name;
    }

    public TInfo ToBRAVEREN<TInfo>(AIO75To8Rule[] listRules, AIO75To8Action action)
    {
      AIO75To8Rule mRule = new AIO75To8Rule() { AIO75 = Name, BRAVEREN = typeof(TInfo) };
      return (TInfo)ToBRAVEREN(mRule, listRules, action);
    }

    protected object ToBRAVEREN(AIO75To8Rule mRule, AIO75To8Rule[] listRules, AIO75To8Action action)
    {
      object info = mRule.NewAIO8Info();
      Props.Values.ForEach(prop =>
      {
        RecordInfo recordInfo = info as RecordInfo;
        // Properties without a field of that name, or on a target that is not a RecordInfo, reach
        // only the callback.
        if (recordInfo != null && recordInfo.Exists(prop.Name))
        {
          VType dt = recordInfo.Schema[prop.Name].Type;
          recordInfo[prop.Name] = VHelper.ToVal(dt, prop.Value);
        }
        // Runs for every property, after any store.
        action?.Invoke(info, this, prop);
      });
      foreach (var child in Childs)
      {
        // Child lists with no rule for their name are skipped.
        AIO75To8Rule childTo8Rule = listRules.FindItem(x => x.AIO75.IsEqual(child.Key));
        if (childTo8Rule != null)
        {
          // The first public, writable, non-indexed RecordTable<T> property whose T is the rule's
          // type gets the list; without one the list is dropped.
          PropertyInfo pInfo = mRule.BRAVEREN.GetProperties(BindingFlags.Public | BindingFlags.Instance).FindItem(p =>
          {
            if (!p.CanWrite) return false;
            if (p.GetIndexParameters().Length > 0) return false;
            if (!p.PropertyType.IsGenericType) return false;
            if (typeof(RecordTable<>) != p.PropertyType.GetGenericTypeDefinition()) return false;
            if (childTo8Rule.BRAVEREN != p.PropertyType.GetGenericArguments()[0]) return false;
            return true;
          });
          if (pInfo != null)
          {
            System.Collections.IList subTable = childTo8Rule.NewAIO8Table() as System.Collections.IList;
            foreach (AIO75Info childInfo in child.Value)
            {
              // Reusing the child rule keeps one cached schema for all items.
              subTable.Add(childInfo.ToBRAVEREN(childTo8Rule, listRules, action));
            }
            pInfo.SetValue(info, subTable);
          }
        }
      }
      return info;
    }
  }

  public class AIO75InfoProp
  {
    public AIO75InfoProp(string name, string value)
    {
      Name = name;
      Value = value;
    }

    public string Name { get; private set; }
    public string Value { get; private set; }

    public bool IsDisplay
    {
      get
      {
        return Value.IsNotBlank() && Value.Contains("<Display>");
      }
    }

    public string ToLang()
    {
      // Expects a Display root holding a Caption element; each Caption child becomes a language
      // entry keyed by its element name, e.g. <en>Qty</en> gives en = Qty.
      XmlNode node = XmlHelper.ToXml(Value.Trim()).SelectSingleNode("Display/Caption");
      if (node != null)
      {
        IStringSerializer serializer = AppRoot.Get<IStringSerializer>();
        Lang lang = new Lang();
        foreach (XmlNode item in node.ChildNodes)
        {
          if (item.InnerText.IsNotEmpty())
          {
            lang[item.Name] = item.InnerText;
          }
        }
        return serializer.Serialize(lang, StringSerializerSettings.Default);
      }
      else
      {
        return null;
      }
    }

    public override string ToString()
    {
      return $"{Name} = {Value}";
    }
  }
}
