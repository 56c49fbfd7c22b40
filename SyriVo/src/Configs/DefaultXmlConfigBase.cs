/*
 * Maps the public properties of a derived settings class onto an XML file and back, and keeps
 * timestamped backups of that file. Construction first checks that the file exists and parses, and
 * restores the newest backup if it does not. GetConfig then walks the properties recursively,
 * creating any missing element from the property's current value and assigning the parsed text
 * back to the property. SaveConfig writes the property values into a clone of the loaded document
 * and saves it. It compares MD5 hashes of the file before and after the save to decide whether to
 * raise ConfigChangedEvent. The constructor and each SaveConfig end with a backup whose name
 * starts with a 17-digit timestamp.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;

namespace SyriVo.Configs
{
    /// <summary>
    /// 配置的元素节点必须是Public的属性   
    /// </summary>
    internal class DefaultXmlConfigBase: INotifyPropertyChanged
    {
        /// <summary>
        /// Public properties of the runtime type, cached on the first GetConfig and reused by
        /// SaveConfig, so they describe the derived class rather than this base.
        /// </summary>
        protected PropertyInfo[] properties;
        /// <summary>
        /// Document from the last GetConfig; SaveConfig clones it as a template, so it stays as
        /// loaded and must be set before any save.
        /// </summary>
        private XmlDocument realDocument;
        /// <summary>
        /// Lowercase hex MD5 of the config file after the last load or save, or null if hashing
        /// failed; SaveConfig compares it with a fresh hash to detect a real change.
        /// </summary>
        protected string FileMd5Str = string.Empty;
        /// <summary>
        /// Config配置节点发生改变 已经保存后触发事件
        /// </summary>
        public event Action ConfigChangedEvent;
        /// <summary>
        /// 配置文件路径
        /// </summary>
        private readonly string ConfigPath = string.Empty;
        /// <summary>
        /// 属性类型为单值，可直接与字符串转换
        /// </summary>
        private List<Type> SingleTypes = new List<Type>();

        /// <summary>
        /// 配置备份目录
        /// </summary>
        private string BackUpDir = Path.Combine(Environment.CurrentDirectory, @"ConfigBackUp");
        /// <summary>
        /// 备份时间的格式
        /// </summary>
        private string BackUpFormat = "yyyyMMddHHmmssfff";
        /// <summary>
        /// 保留备份文件的数量
        /// </summary>
        private int BackUpFilesCount = 5;

        
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="xmlPath"></param>
        public DefaultXmlConfigBase(string xmlPath, int backupfilecount, string backupdir)
        {
            
            // Null, empty or whitespace-only paths are rejected before anything touches the disk.
            if (string.IsNullOrWhiteSpace(xmlPath))
            {
                throw new ArgumentNullException("xmlPath");
            }

            ConfigPath = xmlPath;
            // GetDirectoryName returns an empty string for a bare file name, so a path like
            // "app.xml" skips directory creation and uses the working directory.
            var ss = Path.GetDirectoryName(ConfigPath);
            if (!string.IsNullOrWhiteSpace(ss) && !Directory.Exists(ss))
            {
                Directory.CreateDirectory(ss);
            }

            // There is no range check: with a count of 0 or less, every cleanup deletes all
            // earlier backups before the new copy is made.
            BackUpFilesCount = backupfilecount;
            BackUpDir = backupdir;
            //暂时构造以下值属性类型
            SingleTypes.AddRange(new[]
            {
                typeof(string), typeof(int), typeof(bool), typeof(float), typeof(double), typeof(uint),typeof(ushort),typeof(short),
                typeof(long), typeof(ulong), typeof(byte), typeof(sbyte), typeof(decimal), typeof(DateTime)
            });
            //默认获取一次配置
            
            EnsureConfigFile();
            // Runs after EnsureConfigFile so that a restored backup is what gets loaded; if the
            // file is still missing or unreadable, GetConfig writes a fresh document with only the
            // root element.
            GetConfig();
            // Hashed after GetConfig because GetConfig may have added elements and saved, so the
            // baseline reflects the completed file that the backup below copies.
            FileMd5Str = GetMD5HashFromFile(ConfigPath);
            DoBackUp();
        }

        /// <summary>
        /// A missing file and a file that XmlDocument cannot parse are handled the same way: the
        /// exception is caught and the newest backup is copied over the config path.
        /// </summary>
        private void EnsureConfigFile()
        {
            try
            {
                if (!File.Exists(ConfigPath))
                {
                    throw new FileNotFoundException("ConfigPath");
                }

                XmlDocument x = new XmlDocument();
                // A null resolver keeps Load from fetching external resources such as DTDs or
                // external entities.
                x.XmlResolver = null;
                x.Load(ConfigPath);
            }
            catch
            {
                RestoreConfigFile();
            }
        }

        /// <summary>
        /// Defaults to keeping 5 backups in a ConfigBackUp folder under the process's current
        /// directory.
        /// </summary>
        public DefaultXmlConfigBase(string xmlPath) : this(xmlPath, 5, Path.Combine(Environment.CurrentDirectory, @"ConfigBackUp"))
        {
        }
        /// <summary>
        /// 获取配置类Xml根节点的名字
        /// </summary>
        /// <returns></returns>
        private string GetRootName()
        {
            // The root element is named after the class unless ConfigNodeNameAttribute overrides
            // it; a subclass named ScannerConfig without the attribute gets the root
            // <ScannerConfig>.
            string rootName = GetType().Name;

            if (GetType().IsDefined(typeof(ConfigNodeNameAttribute), false))
            {
                ConfigNodeNameAttribute rattr =
                    GetType().GetCustomAttribute(typeof(ConfigNodeNameAttribute), false) as ConfigNodeNameAttribute;
                if (rattr != null)
                {
                    rootName = rattr.NodeName;
                }
            }

            return rootName;
        }
        /// <summary>
        /// 获取属性的批注
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        private string GetPropertyCommit(PropertyInfo prop)
        {
            // Returns the ConfigCommitAttribute text or an empty string; EnsureNodeExist writes a
            // non-blank value as an XML comment just before a newly created element.
            string commit = "";
            if (prop.IsDefined(typeof(ConfigCommitAttribute), false))
            {
                ConfigCommitAttribute cmAttr = prop.GetCustomAttribute(typeof(ConfigCommitAttribute), false) as ConfigCommitAttribute;
                if (cmAttr != null)
                {
                    commit = cmAttr.Commit;
                }
            }

            return commit;
        }
        /// <summary>
        /// 获取属性的节点名称
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        private string GetPropNodeName(PropertyInfo prop)
        {
            // Element name for a property, defaulting to the property name; loading and saving
            // both build paths from this, so changing the attribute value leaves the old element
            // unread.
            string name = prop.Name;
            if (prop.IsDefined(typeof(ConfigNodeNameAttribute), false))
            {
                ConfigNodeNameAttribute cmAttr = prop.GetCustomAttribute(typeof(ConfigNodeNameAttribute), false) as ConfigNodeNameAttribute;
                if (cmAttr != null)
                {
                    name = cmAttr.NodeName;
                }
            }

            return name;
        }

        /// <summary>
        /// 获取配置
        /// </summary>
        public void GetConfig()
        {
            // The property list is fetched once per instance; later calls reuse it.
            if (properties == null)
            {
                properties = GetType().GetProperties().ToArray();
            }
            XmlDocument xmldoc = LoadXml();
            // LoadXml returns null on any load failure, and a document with a declaration and an
            // empty root then replaces the file; the property loop below fills it with defaults.
            if (xmldoc == null)
            {
                xmldoc = new XmlDocument();
                XmlDeclaration xmldecl = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldoc.AppendChild(xmldecl);
                xmldoc.AppendChild(xmldoc.CreateElement(GetRootName()));
                xmldoc.Save(ConfigPath);
            }

            foreach(var property in properties)
            {
                // Paths are XPath expressions from the document node, e.g. "ReadSettings/Timeout"
                // for root ReadSettings and property Timeout.
                PropertyInvoke(property, xmldoc, this, GetRootName() + "/" + GetPropNodeName(property), this);
            }
            // Stored only after every property has been mapped, so SaveConfig's clone contains
            // every element it will select.
            realDocument = xmldoc;
        }
        /// <summary>
        /// 确保节点存在
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="xmlDoc"></param>
        /// <param name="lastPath"></param>
        /// <param name="currentinstance"></param>
        /// <param name="type">0  没有子节点 1  有子节点</param>
        /// <returns></returns>
        private XmlNode EnsureNodeExist(PropertyInfo prop, XmlDocument xmlDoc, string lastPath, object currentinstance, int type = 0)
        {
            // Returns the existing node when one is found; otherwise value nodes (type 0) return
            // the new element, while object nodes (type 1) return null after creation.
            XmlNode xnode = xmlDoc.SelectSingleNode(lastPath);
            if (xnode == null)
            {
                // The parent path is everything before the last slash, e.g. "Root/Sub/Leaf" gives
                // "Root/Sub"; PropertyInvoke creates parents before children, so that parent
                // already exists here.
                string pNodePath = lastPath.Substring(0, lastPath.LastIndexOf('/'));
                XmlNode parentNode = xmlDoc.SelectSingleNode(pNodePath);
                //没有该节点存在 
                //创建一个新的节点
                XmlElement xmlelem = xmlDoc.CreateElement(GetPropNodeName(prop));
                string commit = GetPropertyCommit(prop);
                if (!string.IsNullOrWhiteSpace(commit))
                {
                    XmlComment coment = xmlDoc.CreateComment(commit);
                    parentNode.AppendChild(coment);
                }

                if (type == 0)
                {
                    // A missing value node is seeded from the property's current value, so
                    // initialisers become the defaults written to the file; null becomes an empty
                    // element.
                    object valueobj = prop.GetValue(currentinstance);
                    if (valueobj != null)
                    {
                        //这里给节点赋值
                        xmlelem.InnerText = valueobj.ToString(); //字符串的默认值
                    }
                    else
                    {
                        xmlelem.InnerText = "";
                    }

                    xnode = xmlelem;
                }
                parentNode.AppendChild(xmlelem);
                // Each newly created element is saved immediately, so a file with several missing
                // properties is rewritten once per added element.
                xmlDoc.Save(ConfigPath);
            }

            return xnode;
        }
        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="xmlDoc"></param>
        /// <param name="objToSetValue"></param>
        /// <param name="lastPath"></param>
        ///  <param name="currentinstance"></param>
        private void PropertyInvoke(PropertyInfo prop, XmlDocument xmlDoc, object objToSetValue, string lastPath, object currentinstance)
        {
            // Any property named Item, which includes a default indexer, is skipped both when
            // loading and when saving.
            if (prop.Name == "Item")
            {
                return;
            }

            //判断是否是简单类型
            if (SingleTypes.Contains(prop.PropertyType)       //数
                || prop.PropertyType.IsEnum)    //是枚举
            {
                // A type in SingleTypes or any enum is read from the element's text and assigned,
                // which ends the recursion for that branch.
                XmlNode xnode = EnsureNodeExist(prop, xmlDoc, lastPath, currentinstance, 0);
                string ssValue = xnode?.InnerText;
                var valtemp = StringToMappedObject(ssValue, prop.PropertyType);
                prop.SetValue(objToSetValue, valtemp);
                return; //该节点是配置的值属性
            }
            else
            {
                // Any other type is treated as a nested object whose own public properties become
                // child elements.
                EnsureNodeExist(prop, xmlDoc, lastPath, currentinstance, 1);
            }

            Type pctype = prop.PropertyType;
            PropertyInfo[] prots = pctype.GetProperties();
            // Needs a public parameterless constructor; the new instance replaces whatever the
            // property held, so the nested type's own initialisers seed its missing child
            // elements.
            object obj = Activator.CreateInstance(pctype);

            prop.SetValue(objToSetValue, obj);//赋值

            foreach (PropertyInfo propinfo in prots)
            {
                string currWholelastPath = lastPath + "/" + GetPropNodeName(propinfo);
                PropertyInvoke(propinfo, xmlDoc, obj, currWholelastPath, obj);
            }
        }

        /// <summary>
        /// 保存配置
        /// </summary>
        public void SaveConfig()
        {
            string currFileName = Path.GetFileNameWithoutExtension(ConfigPath);
            // Works on a clone so realDocument keeps the loaded content; every selected path must
            // exist in it, which GetConfig ensures for the properties it mapped.
            XmlDocument xmldoc = realDocument.Clone() as XmlDocument;
            foreach (PropertyInfo propinfo in properties)
            {
                PropertyInvokeSave(propinfo, xmldoc, this, GetRootName() + "/" + GetPropNodeName(propinfo));
            }
            // The file is written even if nothing changed; the hash comparison then decides
            // whether ConfigChangedEvent fires, and a backup is taken either way.
            xmldoc.Save(ConfigPath);
            string oldMd5Str = FileMd5Str;
            FileMd5Str = GetMD5HashFromFile(ConfigPath);
            DoBackUp();
            // A failed hash is null, so a hashing failure on only one side counts as a change.
            if(oldMd5Str != FileMd5Str)
            {
                ConfigChangedEvent?.Invoke();
            }
        }

        /// <summary>
        /// Mirrors PropertyInvoke for writing: value properties replace their element's text via
        /// ToString (null becomes empty), and nested objects recurse with the object read from the
        /// parent.
        /// </summary>
        private void PropertyInvokeSave(PropertyInfo prop, XmlDocument xmlDoc, object objToGetValue, string lastPath)
        {
            if (prop.Name == "Item")
            {
                return;
            }
            //判断是否是简单类型
            if (SingleTypes.Contains(prop.PropertyType) || prop.PropertyType.IsEnum)//数  //是枚举
            {
                //该节点是配置的值属性
                xmlDoc.SelectSingleNode(lastPath).InnerText = prop.GetValue(objToGetValue)?.ToString() ?? "";
                return;
            }

            Type pctype = prop.PropertyType;
            PropertyInfo[] prots = pctype.GetProperties();
            foreach (PropertyInfo propinfo in prots)
            {
                object obj = prop.GetValue(objToGetValue);

                string currWholelastPath = lastPath + "/" + GetPropNodeName(propinfo);
                PropertyInvokeSave(propinfo, xmlDoc, obj, currWholelastPath);
            }
        }

        /// <summary>
        /// 从磁盘上加载Xml
        /// </summary>
        /// <returns></returns>
        private XmlDocument LoadXml()
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.Load(this.ConfigPath);
                return xmldoc;
            }
            catch
            {

            }
            return null;
        }

        /// <summary>
        /// 将字符串转换为制定的对象
        /// </summary>
        /// <param name="value">字符串</param>
        /// <param name="type">欲转换的目标类型</param>
        /// <returns></returns>
        private object StringToMappedObject(string value, Type type)
        {
            // Enum.Parse accepts member names or numeric strings and throws on empty text;
            // Convert.ChangeType parses with the current culture, so an empty element yields ""
            // for string but throws for numbers, bool and DateTime.
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            return Convert.ChangeType(value, type);
        }

        /// <summary>
        /// 获取文件的Md5
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private string GetMD5HashFromFile(string filename)
        {
            // Returns the 16-byte MD5 as 32 lowercase hex characters, or null when the file cannot
            // be opened or read.
            try
            {
                FileStream file = new System.IO.FileStream(filename, System.IO.FileMode.Open);
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch 
            {
                
                return null;
            }
          
        }

        /// <summary>
        /// 执行备份
        /// </summary>
        public void DoBackUp()
        {
            // The lock object is static, so backups from every instance in the process run one at
            // a time through the cleanup-then-copy sequence.
            lock (backupObj)
            {
                try
                {
                    if (!Directory.Exists(BackUpDir))
                    {
                        Directory.CreateDirectory(BackUpDir);
                    }
                    // Cleanup runs before the copy and leaves fewer than BackUpFilesCount files;
                    // with the default 5, an existing set of 5 drops to 4 and the new copy brings
                    // it back to 5.
                    CleanBackUpConfigFiles();
                    string fileName = Path.GetFileNameWithoutExtension(ConfigPath);
                    // The backup name is the 17-digit stamp, an underscore and the config name
                    // without its extension, e.g. the stamp then "_settings" for settings.xml;
                    // errors, including a clash with an existing name, go to the console.
                    File.Copy(this.ConfigPath,
                        Path.Combine(BackUpDir, DateTime.Now.ToString(BackUpFormat) + "_" + fileName));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// 获取文件的备份时间
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        private DateTime GetFileBackUpTime(string filepath)
        {
            // Parses the first 17 characters with the backup format; a name that fails to parse
            // gets DateTime.Now after a 5 ms pause instead.
            if (DateTime.TryParseExact(Path.GetFileName(filepath).Substring(0, 17),
                BackUpFormat,
                null,
                DateTimeStyles.None,
                out DateTime ret))
            {
                return ret;
            }
            //避免  两个文件 在文件名中的时间 是一样的
            Thread.Sleep(5);
            return DateTime.Now;
        }

        /// <summary>
        /// 获取排序后的备份文件
        /// </summary>
        /// <returns></returns>
        private List<string> GetSortedBackUpFiles()
        {
            if (!Directory.Exists(BackUpDir))
            {
                Directory.CreateDirectory(BackUpDir);
            }
            // Only names whose text from index 18 equals the config name qualify, which matches
            // the stamp_name pattern of DoBackUp and ignores backups of other configs in the same
            // folder; the result is sorted oldest first.
            string[] files = Directory.GetFiles(BackUpDir)
                .Where(f => Path.GetFileName(f).Length >= 18 && Path.GetFileName(f).Substring(18) == Path.GetFileNameWithoutExtension(ConfigPath))
                .ToArray();//返回备份目录下的  文件名

            Array.Sort(files, (f1, f2) => GetFileBackUpTime(f1).CompareTo(GetFileBackUpTime(f2)));

            return files.ToList();
        }

        /// <summary>
        /// 清理备份目录下的文件数
        /// </summary>
        private void CleanBackUpConfigFiles()
        {
            if (!Directory.Exists(BackUpDir))
            {
                Directory.CreateDirectory(BackUpDir);
            }
            var sortedbackupfiles = GetSortedBackUpFiles();
            // Deletes from the oldest end; with a BackUpFilesCount of 0 or less, every matching
            // backup is removed.
            while (sortedbackupfiles.Count >= BackUpFilesCount)
            {
                File.Delete(sortedbackupfiles[0]);
                sortedbackupfiles.RemoveAt(0);
            }
        }

        /// <summary>
        /// 恢复备份目录下的配置Xml文件(当前配置文件有问题时)
        /// </summary>
        private void RestoreConfigFile()
        {
            try
            {
                if (!Directory.Exists(BackUpDir))
                {
                    return;
                }
                var sortedbackupfiles = GetSortedBackUpFiles();
                if (sortedbackupfiles == null || sortedbackupfiles.Count <= 0)
                {
                    return;
                }
                // The last entry of the ascending sort is the newest backup; the current file is
                // deleted first because File.Copy here does not overwrite.
                string lastfile = sortedbackupfiles.Last();
                DeleteFile(ConfigPath);
                File.Copy(lastfile, this.ConfigPath);
                HintRestoredConfigFileSuccessedMessage(
                    DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss fff") +
                    " 成功恢复配置文件:" + lastfile + " 到 " + ConfigPath);
            }
            catch (Exception ex)
            {
                // Failures go through the same virtual hook as success and are not rethrown, so
                // construction continues with whatever file is present.
                HintRestoredConfigFileSuccessedMessage(
                    DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss fff") + " 恢复配置文件失败:" +
                    ex.ToString());
            }
        }

        /// <summary>
        /// Does nothing when the file is absent.
        /// </summary>
        private void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                //设置为可写
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);
            }
        }
        /// <summary>
        /// 如果使用了配置自动恢复功能 这里需要知道恢复后的信息
        /// </summary>
        /// <param name="message"></param>
        protected virtual void HintRestoredConfigFileSuccessedMessage(string message)
        {
            // The default writes to the console; subclasses can override it, and because it is
            // reached from the base constructor, an override runs before the subclass constructor
            // body.
            Console.WriteLine(message);
        }

        /// <summary>
        /// Shared by all instances and all types derived from this class.
        /// </summary>
        private static object backupObj = new object();
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so a derived setter can call
        /// RaisePropertyChanged() with no argument.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        #endregion
    }
}
