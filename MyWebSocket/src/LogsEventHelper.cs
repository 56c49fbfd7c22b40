using common;
using Global;
using HttpTransport;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using NORRAREL.Automation.Model.HttpModel;

namespace MyWebSocket
{
    /// <summary>
    /// Case-insensitive string comparer, so Windows paths differing only in case count as one; a
    /// null x throws.
    /// </summary>
    public class MyStringEq: IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            return x.Equals(y, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(string obj)
        {
            // Hash must agree with Equals, so it is taken from the lower-cased text; a null obj
            // throws.
            return obj.ToLower().GetHashCode();
        }
    }
    public class LogsEventHelper
    {
        private static Ini logsEventsConfig = new Ini(string.Format("config/logsevent.ini"));
        private static string AppRootPath = string.Concat(Application.StartupPath, @"\");
        private static readonly MyStringEq _stringEq = new MyStringEq();
        /// <summary>
        /// Collects existing directories as paths relative to the app root; rooted paths outside
        /// the root are skipped, and duplicates are checked case-sensitively here.
        /// </summary>
        private static void TryAddLogPath(List<string> pathList, string path)
        {
            LogHelper.WriteLog("尝试添加日志上传路径：" + path);
            if (Directory.Exists(path) && !pathList.Contains(path))
            {
                if (Path.IsPathRooted(path))
                {
                    // Rooted paths are rewritten relative to the root and checked again, so
                    // Directory.Exists then resolves against the current directory.
                    if (!path.StartsWith(AppRootPath)) return;
                    path = path.Replace(AppRootPath, "");
                    TryAddLogPath(pathList, path);
                }
                else
                {
                    pathList.Add(path);
                }

            }
        }
        /// <summary>
        /// Adds a server folder plus its two known log subfolders; a null path still yields the two
        /// subfolder names with a leading backslash.
        /// </summary>
        private static void TryAddElroLinLogPath(List<string> pathList, string path)
        {
            TryAddLogPath(pathList, path ?? "");
            TryAddLogPath(pathList, path + @"\MvStereoAppCtrlLog");
            TryAddLogPath(pathList, path + @"\VolMeasureLog");
        }

        /// <summary>
        /// Sends the grouped log file list with timestamps; any failure is only written to the
        /// console and the caller never sees it.
        /// </summary>
        public static void UploadNames()
        {
            try
            {
                var paths = new List<object>();

                AddFiles(GetLogFiles(), paths, "");

                var postData = new JObject()
                {
                    { "deviceId", GlobalConfig.LocalMac },
                    { "deviceType", 1},
                    { "fileNames", JsonConvert.SerializeObject(paths)}
                };

                
                HttpFacade _httpFacade = new HttpFacade();
                // Short one-second timeout so a slow server does not hold up the caller; the
                // response is not checked.
                var request = _httpFacade.Post<object>(ServiceInterfaceEnum.ProjectMonitorSAP,
                    "/Norrarel_MonitorServer/log/uploadNames", JsonConvert.SerializeObject(postData), invokeTimeout: 1000);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        private static string[] GetLogFiles()
        {
                var logPaths = new List<string>();
                TryAddLogPath(logPaths, @"Logs");
                TryAddLogPath(logPaths, @"Module\MelnonexLib\log");
                TryAddLogPath(logPaths, @"Module\MelnonexLib\logs");
                TryAddLogPath(logPaths, @"api\elrolin\logs");
                TryAddElroLinLogPath(logPaths, @"api\elrolin");
                // If the settings file cannot be read, the directory name is null and this becomes
                // just "\logs".
                string serverPath =Path.GetDirectoryName( GetElroLinLogsPath()) + @"\logs";
                TryAddElroLinLogPath(logPaths, serverPath);
                // Same folder reached by two routes with different case collapses to one entry.
                logPaths = logPaths.Distinct(_stringEq).ToList();
                var tempFiles = new List<string>();
                LogHelper.WriteLog("程序跟目录：" + AppRootPath);
                for (var i = 0; i < logPaths.Count; i++)
                {
                    var path = logPaths[i];
                    LogHelper.WriteLog("处理日志上传路径：" + path);
                    if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                    {
                        // Server folders hold many files, so only code-reader SDK logs are taken
                        // there; every other folder contributes all files.
                        if (path.EndsWith("elrolin"))
                        {
                            string ext = $"MvCodeReaderSdk_0*.log";
                            LogHelper.WriteLog("获取路径：" + path + "," + ext);
                            var exFiles = Directory.GetFiles(path,
                                "MvCodeReaderSdk_0*.log", SearchOption.AllDirectories);
                            tempFiles.AddRange(exFiles);
                        }
                        else
                        {
                            string ext = $"*.*";
                            LogHelper.WriteLog("获取路径：" + path + "," + ext);
                            var exFiles = Directory.GetFiles(path,
                                "*.*", SearchOption.AllDirectories);
                            tempFiles.AddRange(exFiles);
                        }
                    }
                }

                return tempFiles.Distinct(_stringEq).ToArray();
        }
        /// <summary>
        /// A path that Path.GetFullPath rejects counts as not listed instead of aborting the whole
        /// zip.
        /// </summary>
        private static bool IsListedLogFile(HashSet<string> logFiles, string file)
        {
            try
            {
                return logFiles.Contains(Path.GetFullPath(file));
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Groups files by folder, so each entry lists one directory with its files and last write
        /// times; the path argument is unused.
        /// </summary>
        private static void AddFiles(string[] tempFiles, List<object> files, string path)
        {
            var filesByFolder = tempFiles.GroupBy(Path.GetDirectoryName);
            foreach (var folder in filesByFolder)
            {
                files.Add(new
                {
                    path = folder.Key,
                    fileNames = folder.Select(file => new
                    {
                        name = file,
                        lastWriteTime = Utils.GetLongTimeStamp(File.GetLastWriteTime(file))
                    })
                });
            }
        }
        /// <summary>
        /// Returns the parent folder of the configured service path, or null when the file or node
        /// is missing.
        /// </summary>
        private static string GetElroLinLogsPath()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load("config/SettingDoc_New.xml");
                string str = doc.SelectSingleNode(@"/SystemConfig/ImageParam/DWSServicePath")?.InnerText;
                return Path.GetDirectoryName(str);
            }
            catch (Exception ex)
            {
                LogHelper.Error("GetElroLinLogsPath Error", ex);
                return null;
            }
        }

        /// <summary>
        /// files is a comma-separated list; only entries that exist and appear in the current log
        /// listing are zipped, so arbitrary paths are ignored.
        /// </summary>
        public static void UploadZip(string files)
        {
            try
            {
                string fName = @"logs.zip";
                var list = files.Split(',');
                // Full paths compared case-insensitively so requests match however the relative
                // listing was spelled.
                var logFiles = new HashSet<string>(GetLogFiles().Select(Path.GetFullPath), StringComparer.OrdinalIgnoreCase);
                byte[] bts = null;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (ZipFile zipFile = ZipFile.Create(memoryStream))
                    {
                        zipFile.BeginUpdate();
                        foreach (var file in list)
                        {
                            if (File.Exists(file) && IsListedLogFile(logFiles, file))
                            {
                                try
                                {
                                    zipFile.Add(file);
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.Error("添加压缩包失败",ex);
                                }
                                
                            }
                        }
                        zipFile.CommitUpdate();
                        // Read only after CommitUpdate, because entries are written into the
                        // stream then; an empty selection still produces a valid empty zip.
                        bts = memoryStream.ToArray();
                    }
                }
                
                var client = new CMyWebClient() { Proxy = null };
                client.SetFieldValue("deviceId", GlobalConfig.LocalMac);
                client.SetFieldValue("deviceType", "1");
                client.SetFieldValue("port", "0");
                client.SetFieldValue("file", "logs.zip", "application/zip", bts);
                StringBuilder url = new StringBuilder("http://" + HttpHelper.GetServerIP(ServiceInterfaceEnum.ProjectMonitorSAP));
                url.Append("/Norrarel_MonitorServer/log/uploadZip");

                LogHelper.Monitor(string.Format("日志文件上传文件大小：{0}", bts.Length));
                var result=client.Upload(url.ToString(),out var r);
                LogHelper.Monitor(string.Format("日志文件上传：{0},{1}", result, r));
                // The zip is built in memory, so this only removes a stray logs.zip left in the
                // working directory.
                if (File.Exists(fName))
                {
                    File.SetAttributes(fName, FileAttributes.Normal);
                    File.Delete(fName);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("日志文件失败" , ex);
            }
        }
    }


}
