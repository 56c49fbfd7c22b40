// Stand-in for FastReport .NET: RegisteredObjects, the registry of object types and report functions (a tree of
// ObjectInfo under "Functions"), and the engine's small XmlDocument/XmlItem the function tree is written to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace FastReport.Utils
{
    public class ObjectInfo
    {
        public string Name { get; internal set; }

        internal string Text { get; set; }

        internal Type Object { get; set; }

        internal MethodInfo Function { get; set; }

        internal int ImageIndex { get; set; }

        internal List<ObjectInfo> Items { get; } = new List<ObjectInfo>();

        public void EnumItems(List<ObjectInfo> list)
        {
            list.Add(this);
            foreach (var item in Items) item.EnumItems(list);
        }

        internal ObjectInfo FindOrCreate(string path)
        {
            var node = this;
            foreach (var name in path.Split(','))
            {
                var child = node.Items.FirstOrDefault(i => i.Name == name && i.Function == null && i.Object == null);
                if (child == null) node.Items.Add(child = new ObjectInfo { Name = name, Text = name });
                node = child;
            }
            return node;
        }
    }

    public static class RegisteredObjects
    {
        public static ObjectInfo Objects { get; } = CreateRoot();

        private static ObjectInfo CreateRoot()
        {
            var root = new ObjectInfo { Name = string.Empty };
            root.FindOrCreate("Functions");
            return root;
        }

        public static void AddFunctionCategory(string category, string text)
        {
            Objects.FindOrCreate("Functions," + category).Text = text;
        }

        public static void AddFunction(MethodInfo function, string category)
        {
            Objects.FindOrCreate("Functions," + category).Items.Add(new ObjectInfo { Name = function.Name, Text = function.Name, Function = function });
        }

        public static void Add(Type obj, string category, int imageIndex)
        {
            Objects.FindOrCreate(category).Items.Add(new ObjectInfo { Name = obj.Name, Text = obj.Name, Object = obj, ImageIndex = imageIndex });
        }

        public static bool IsTypeRegistered(Type obj)
        {
            var all = new List<ObjectInfo>();
            Objects.EnumItems(all);
            return all.Any(i => i.Object == obj);
        }

        /// <summary>Writes the categories and functions under rootItem as "Functions"/"Function" nodes.</summary>
        public static void CreateFunctionsTree(Report report, ObjectInfo rootItem, XmlItem rootNode)
        {
            foreach (var item in rootItem.Items)
            {
                var node = rootNode.Add();
                if (item.Function != null)
                {
                    node.Name = "Function";
                    node.SetProp("Name", item.Name);
                    node.SetProp("Text", item.Function.ReturnType.Name + " " + item.Name + "(" +
                        string.Join(", ", item.Function.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name)) + ")");
                }
                else
                {
                    node.Name = "Functions";
                    node.SetProp("Name", item.Name);
                    node.SetProp("Text", item.Text);
                    CreateFunctionsTree(report, item, node);
                }
            }
        }
    }

    public class XmlItem
    {
        public string Name { get; set; } = string.Empty;

        internal List<XmlItem> Items { get; } = new List<XmlItem>();

        internal List<KeyValuePair<string, string>> Properties { get; } = new List<KeyValuePair<string, string>>();

        internal XmlItem Add()
        {
            var item = new XmlItem();
            Items.Add(item);
            return item;
        }

        /// <summary>The value of the named property; empty when the item has none.</summary>
        public string GetProp(string name)
        {
            foreach (var p in Properties)
                if (p.Key == name) return p.Value;
            return string.Empty;
        }

        internal void SetProp(string name, string value)
        {
            Properties.RemoveAll(p => p.Key == name);
            Properties.Add(new KeyValuePair<string, string>(name, value ?? string.Empty));
        }

        internal XElement ToElement()
        {
            return new XElement(Name,
                Properties.Select(p => new XAttribute(p.Key, p.Value)),
                Items.Select(i => i.ToElement()));
        }

        internal static XmlItem FromElement(XElement element)
        {
            var item = new XmlItem { Name = element.Name.LocalName };
            foreach (var a in element.Attributes()) item.SetProp(a.Name.LocalName, a.Value);
            foreach (var e in element.Elements()) item.Items.Add(FromElement(e));
            return item;
        }
    }

    public class XmlDocument : IDisposable
    {
        public bool AutoIndent { get; set; }

        public XmlItem Root { get; private set; } = new XmlItem();

        public void Save(Stream stream)
        {
            var settings = new XmlWriterSettings { Indent = AutoIndent, Encoding = new System.Text.UTF8Encoding(false), CloseOutput = false };
            using (var writer = XmlWriter.Create(stream, settings))
                new XDocument(Root.ToElement()).Save(writer);
        }

        public void Load(Stream stream)
        {
            Root = XmlItem.FromElement(XDocument.Load(stream).Root);
        }

        public void Dispose()
        {
        }
    }
}
