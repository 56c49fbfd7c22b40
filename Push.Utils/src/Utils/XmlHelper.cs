using System.Xml;

namespace Push.Utils
{
    public static class XmlHelper
    {
        public static XmlDocument ToXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        public static string GetAttribute(XmlNode node, string name)
        {
            XmlAttribute attr = node.Attributes?[name];
            return attr != null ? attr.Value : string.Empty;
        }

        public static XmlDeclaration AppendXmlDeclaration(XmlDocument doc)
        {
            XmlDeclaration declaration = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.AppendChild(declaration);
            return declaration;
        }

        public static XmlElement AppendMainElement(XmlDocument doc, string name)
        {
            XmlElement element = doc.CreateElement(name);
            doc.AppendChild(element);
            return element;
        }

        public static XmlElement AppendElement(XmlDocument doc, XmlElement parent, string name)
        {
            XmlElement element = doc.CreateElement(name);
            parent.AppendChild(element);
            return element;
        }

        public static XmlAttribute AppendAttribute(XmlDocument doc, XmlElement element, string name, string value)
        {
            XmlAttribute attr = doc.CreateAttribute(name);
            attr.Value = value;
            element.Attributes.Append(attr);
            return attr;
        }

        public static string ToString(XmlDocument doc)
        {
            return doc.OuterXml;
        }
    }
}
