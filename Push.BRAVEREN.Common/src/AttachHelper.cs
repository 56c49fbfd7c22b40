/*
 * Converts between an XML attachment field and a list of AttachLineInfo entries, and builds new
 * entries for uploaded files and for links. LoadAttachs collects each child tag across the whole
 * document and pairs the tags by position, so the i-th ID, FileName and so on go to the i-th Att
 * element. ToAttachment writes the reverse shape: an Atts root with one Att per entry, each
 * holding eight child elements in a fixed order. NewEmbed and NewLink set AttType to "T" or "L"
 * and stamp OpDate with the local time to the minute.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Push.Data;
using Push.Data.Server;
using Push.Api2.Core;
using Push.Utils;
using SyraZo;

namespace Push.BRAVEREN.Common
{
    public class AttachHelper
    {
        /// <summary>
        /// 解析附件字段内容载入到附件清单
        /// </summary>
        /// <param name="attachment"></param>
        /// <returns></returns>
        public static List<AttachLineInfo> LoadAttachs(string attachment)
        {
            List<AttachLineInfo> attList = new List<AttachLineInfo>();
            // When XmlHelper.ToXml returns null, the method skips parsing and returns an empty
            // list.
            XmlDocument xml = XmlHelper.ToXml(attachment);
            if (xml != null)
            {
                // Tags are gathered from the whole document, not from inside each Att, so the
                // pairing holds only if every Att carries each tag once and in the same order; if
                // one Att lacked Size, later sizes would shift onto earlier entries.
                XmlNodeList atts = xml.GetElementsByTagName("Att");
                XmlNodeList idList = xml.GetElementsByTagName("ID");
                XmlNodeList fileNames = xml.GetElementsByTagName("FileName");
                XmlNodeList fileVersions = xml.GetElementsByTagName("FileVersion");
                XmlNodeList filePaths = xml.GetElementsByTagName("FilePath");
                XmlNodeList attTypes = xml.GetElementsByTagName("AttType");
                XmlNodeList sizes = xml.GetElementsByTagName("Size");
                XmlNodeList opDates = xml.GetElementsByTagName("OpDate");
                XmlNodeList userTexts = xml.GetElementsByTagName("UserText");
                for (int i = 0; i < atts.Count; i++)
                {
                    var att = new AttachLineInfo();
                    att.ID = idList[i].InnerText;
                    att.FileName = fileNames[i].InnerText;
                    // FileVersion is the only tag checked against its count, so entries past the
                    // last FileVersion tag keep FileVersion unset. The other lists are indexed
                    // directly and must each hold at least as many nodes as there are Att
                    // elements.
                    if (i < fileVersions.Count)//自由表单中可能未传FileVersion
                    {
                        att.FileVersion = fileVersions[i].InnerText;
                    }
                    att.FilePath = filePaths[i].InnerText;
                    att.AttType = attTypes[i].InnerText;
                    att.Size = sizes[i].InnerText;
                    att.OpDate = opDates[i].InnerText;
                    att.UserText = userTexts[i].InnerText;
                    attList.Add(att);
                }
            }
            return attList;
        }

        /// <summary>
        /// Returns only the document's InnerXml, so the text has no XML declaration; an empty list
        /// gives a single empty Atts element.
        /// </summary>
        public static string ToAttachment(List<AttachLineInfo> attList)
        {
            var xmlDoc = new XmlDocument();

            var xmlAtts = xmlDoc.CreateElement("Atts");
            foreach (var att in attList)
            {
                var xmlAtt = xmlDoc.CreateElement("Att");

                var xmlID = xmlDoc.CreateElement("ID");
                xmlID.InnerText = att.ID;

                var xmlFileName = xmlDoc.CreateElement("FileName");
                xmlFileName.InnerText = att.FileName;

                var xmlFileVersion = xmlDoc.CreateElement("FileVersion");
                xmlFileVersion.InnerText = att.FileVersion;

                var xmlFilePath = xmlDoc.CreateElement("FilePath");
                xmlFilePath.InnerText = att.FilePath;

                var xmlAttType = xmlDoc.CreateElement("AttType");
                xmlAttType.InnerText = att.AttType;

                var xmlSize = xmlDoc.CreateElement("Size");
                xmlSize.InnerText = att.Size;

                var xmlOpDate = xmlDoc.CreateElement("OpDate");
                xmlOpDate.InnerText = att.OpDate;

                var xmlUserText = xmlDoc.CreateElement("UserText");
                xmlUserText.InnerText = att.UserText;

                // Children are appended in the same order LoadAttachs reads them, which keeps the
                // positional pairing intact when the text is parsed back.
                xmlAtt.AppendChild(xmlID);
                xmlAtt.AppendChild(xmlFileName);
                xmlAtt.AppendChild(xmlFileVersion);
                xmlAtt.AppendChild(xmlFilePath);
                xmlAtt.AppendChild(xmlAttType);
                xmlAtt.AppendChild(xmlSize);
                xmlAtt.AppendChild(xmlOpDate);
                xmlAtt.AppendChild(xmlUserText);

                xmlAtts.AppendChild(xmlAtt);
            }
            xmlDoc.AppendChild(xmlAtts);
            return xmlDoc.InnerXml;
        }

        /// <summary>
        /// 创建自由表单的Attachment里需要的节点
        /// </summary>
        /// <param name="embedId">组合了文件名的Id</param>
        /// <param name="file">附件文件</param>
        /// <param name="fileVersion">文件版本</param>
        /// <returns></returns>
        public static AttachLineInfo NewEmbed(string embedId, ApiPostedFile file, string fileVersion, string userText)
        {
            // FilePath repeats the file name. Size is the byte count of the uploaded content
            // written as text, so a 2048-byte file gives "2048".
            return new AttachLineInfo()
            {
                ID = embedId,
                FileName = file.FileName,
                FileVersion = fileVersion,
                FilePath = file.FileName,
                AttType = "T",
                Size = $"{file.FileBytes.Length}",
                OpDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm"),
                UserText = userText
            };

        }
        /// <summary>
        /// 创建自由表单的Attachment里需要的节点
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="fileUrl">文件整链接</param>
        /// <param name="fileVersion">文件版本</param>
        /// <returns></returns>
        public static AttachLineInfo NewLink(string fileName, string fileUrl, string fileVersion, string userText)
        {
            // A link gets a fresh GUID as its ID, in format "N": 32 hex digits with no hyphens.
            // Size is left unset because there is no file content to measure.
            var id = Guid.NewGuid().ToString("N");
            return new AttachLineInfo()
            {
                ID = id,
                FileName = fileName,
                FileVersion = fileVersion,
                FilePath = fileUrl,
                AttType = "L",
                OpDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm"),
                UserText = userText
            };
        }
    }
}
