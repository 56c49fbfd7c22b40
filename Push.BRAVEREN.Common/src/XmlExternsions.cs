/*
 * Null-tolerant extension helpers for reading and writing an XmlNode's text and attributes, and
 * for appending child elements in a chained style. The getters return null for a null node or a
 * missing attribute. The setters skip a null node and return the node, so calls can be chained.
 */
using System.Linq;
using Push.Data;
using Newtonsoft.Json.Linq;
using Push.Data.Mapping;
using Push.Core;
using System.Xml;

namespace Push.BRAVEREN.Common
{
    public static class XmlExternsions
    {
        public static string Text(this System.Xml.XmlNode xmlNode)
        {
            if (xmlNode != null)
            {
                return xmlNode.InnerText;
            }
            return null;
        }

        public static System.Xml.XmlNode Text(this System.Xml.XmlNode xmlNode, string innerText)
        {
            if (xmlNode != null)
            {
                xmlNode.InnerText = innerText;
            }
            return xmlNode;
        }

        public static string Attr(this System.Xml.XmlNode xmlNode, string attrName)
        {
            if(xmlNode != null)
            {
                // Requires an element node, since Attributes is null for other node types.
                var attr = xmlNode.Attributes[attrName];
                if(attr != null)
                {
                    return attr.Value;
                }
            }
            return null;
        }

        public static System.Xml.XmlNode Attr(this System.Xml.XmlNode xmlNode, System.Xml.XmlDocument xml, string attrName, string attrValue)
        {
            if (xmlNode != null)
            {
                var attr = xml.CreateAttribute(attrName);
                // An empty attrValue still appends the attribute, with an empty value.
                if (attrValue.IsNotEmpty())
                {
                    attr.Value = attrValue;
                }
                xmlNode.Attributes.Append(attr);
            }
            return xmlNode;
        }

        /// <summary>
        /// Returns the parent, not the new child, so chained calls add siblings: node.KeepAdd(xml,
        /// "A").KeepAdd(xml, "B") gives node two children.
        /// </summary>
        public static System.Xml.XmlNode KeepAdd(this System.Xml.XmlNode xmlNode, System.Xml.XmlDocument xml, string elementName)
        {
            var element = xml.CreateElement(elementName);
            xmlNode.AppendChild(element);
            return xmlNode;
        }

        public static System.Xml.XmlNode KeepAdd(this System.Xml.XmlNode xmlNode, System.Xml.XmlDocument xml, string elementName, string elementValue)
        {
            var element = xml.CreateElement(elementName);
            // An empty elementValue still appends the element, left with no text.
            if (elementValue.IsNotEmpty())
            {
                element.InnerText = elementValue;
            }
            xmlNode.AppendChild(element);
            return xmlNode;
        }
    }
}
