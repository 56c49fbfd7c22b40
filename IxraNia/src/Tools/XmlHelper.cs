using System;
using System.IO;
using System.Xml;

namespace Tools
{
    /// <summary>
    /// 读写当前目录下的配置文件VolumeConfig.xml
    /// </summary>
    public class XmlHelper
    {
        /// <summary>
        /// Resolved once from the working directory when the type initializes; later directory
        /// changes do not move it.
        /// </summary>
        public static string XmlPath = Path.Combine(Environment.CurrentDirectory, "VolumeConfig.xml");

        /// <summary>
        /// 读取节点的值，文件或节点不存在时返回null
        /// </summary>
        public static string GetXMLInformation(string xpath)
        {
            try
            {
                // The file is reloaded on every call, so edits on disk are seen at once.
                var doc = new XmlDocument();
                doc.Load(XmlPath);
                // An empty element gives an empty string, while a missing one gives null.
                return doc.SelectSingleNode(xpath)?.InnerText;
            }
            catch (Exception ex)
            {
                Log3DCamera.LogError(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 修改节点的值并保存
        /// </summary>
        public static void UpdateXMLInformation(string xpath, string value)
        {
            try
            {
                var doc = new XmlDocument();
                doc.Load(XmlPath);
                var node = doc.SelectSingleNode(xpath);
                // A missing node writes nothing and logs nothing.
                if (node != null)
                {
                    node.InnerText = value;
                    doc.Save(XmlPath);
                }
            }
            catch (Exception ex)
            {
                Log3DCamera.LogError(ex.ToString());
            }
        }
    }
}
