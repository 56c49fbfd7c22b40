/*
 * Parses two XML layouts into trees of AIO75Info records. ReadXml names the root from its Name
 * attribute and FillInfoProps recurses: F elements become properties, and each MultiCollection
 * group becomes a named list of child records that may nest further. ReadInformationXml reads a
 * flatter layout, where MasterInformation supplies the root's properties and every other top-level
 * element becomes one child list of single-level records.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Push.Utils;
using Push.Data;
using Push.Core;

namespace Push.BRAVEREN.Common
{
  public class AIO75Helper
  {
    public static AIO75Info ReadXml(string xmlContent)
    {
      XmlDocument xmlDocument = XmlHelper.ToXml(xmlContent);
      AIO75Info result = new AIO75Info(ReadInfoName(xmlDocument.DocumentElement));
      FillInfoProps(result, xmlDocument.DocumentElement);
      return result;
    }

    /// <summary>
    /// Takes the text after "Brivato.Erp.Models." up to the first comma, e.g.
    /// "Brivato.Erp.Models.Order, X" gives "Order". Returns null when the token is absent; a
    /// missing comma throws.
    /// </summary>
    static string ReadInfoName(XmlNode node)
    {
      string p_name = XmlHelper.GetAttribute(node, "Name");
      string p_token = "Brivato.Erp.Models";
      int pos = p_name.IndexOf(p_token);
      if (pos >= 0)
      {
        // The +1 skips the separator that follows the token.
        p_name = p_name.Substring(pos + p_token.Length + 1);
        return p_name.Substring(0, p_name.IndexOf(","));
      }
      return null;
    }

    static void FillInfoProps(AIO75Info info, XmlNode node)
    {
      foreach (XmlNode child in node.ChildNodes)
      {
        // Child elements other than F and MultiCollection are ignored.
        if (child.Name.IsEqual("F"))
        {
          string propName = XmlHelper.GetAttribute(child, "N");
          // Props is a Dictionary, so a repeated N value throws on Add.
          info.Props.Add(propName, new AIO75InfoProp(propName, child.InnerText));
          continue;
        }
        else if (child.Name.IsEqual("MultiCollection"))
        {
          foreach (XmlNode subCollection in child.ChildNodes)
          {
            // Every item in a group takes the group's name, not a name of its own.
            string childName = ReadInfoName(subCollection);
            List<AIO75Info> childs = new List<AIO75Info>();
            foreach (XmlNode subNode in subCollection.ChildNodes)
            {
              AIO75Info childInfo = new AIO75Info(childName);
              FillInfoProps(childInfo, subNode);
              childs.Add(childInfo);
            }
            // Two groups that resolve to the same name throw here.
            info.Childs.Add(childName, childs);
          }
          continue;
        }
      }
    }

    public static AIO75Info ReadInformationXml(string xmlContent)
    {
      XmlDocument xmlDocument = XmlHelper.ToXml(xmlContent);
      AIO75Info result = new AIO75Info("Root");
      foreach (XmlNode child in xmlDocument.DocumentElement.ChildNodes)
      {
        if (child.Name.IsEqual("MasterInformation"))
        {
          FillInformationProps(result, child);
        }
        else
        {
          string name = child.Name;
          List<AIO75Info> childInfos = new List<AIO75Info>();
          foreach (XmlNode subNode in child.ChildNodes)
          {
            AIO75Info subInfo = new AIO75Info(name);
            FillInformationProps(subInfo, subNode);
            childInfos.Add(subInfo);
          }
          result.Childs.Add(name, childInfos);
        }
      }
      return result;
    }

    /// <summary>
    /// Reads one level only: each child element's name is the key and its InnerText the value, so
    /// any nested markup is flattened into text.
    /// </summary>
    static void FillInformationProps(AIO75Info info, XmlNode node)
    {
      foreach (XmlNode child in node.ChildNodes)
      {
        info.Props.Add(child.Name, new AIO75InfoProp(child.Name, child.InnerText));
      }
    }
  }
}
