/*
 * A WinForms control that hosts a CefSharp browser for a Vue page. It exposes .NET objects to
 * JavaScript, routes tagged console messages to logs, keeps downloads inside a tools folder, and
 * handles F5 and F12. The address constructor builds everything at once, including local fallback
 * handlers when static\index.html exists, plus the voice and screen objects. The parameterless
 * constructor leaves webBrowser null until Init is called. BindObj records each name in
 * BindObjects, so a name binds only once and GetBindObj can return it later.
 */
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using CefSharp.WinForms;
using CefSharp;
using common;
using System;
using LannoZo.Handlers;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using HttpTransport;
using System.Threading.Tasks;
using System.Threading;
using System.IO;
using ElectronicScreen;
using ScanForAcceptPacketGetOn;

namespace LannoZo
{
    public class NorrarelWebView : UserControl
    {
        public ChromiumWebBrowser webBrowser;
        public Dictionary<string, object> BindObjects = new Dictionary<string, object>();
        public event Action VueMounted;
        LoginData_Return m_stLoginReturn;
        private readonly VoiceLayerCore _voiceLayerCore;
        private readonly ElectronicScreenCore _electronicScreenCore;

        public NorrarelWebView(string address)
        {
            InitializeComponent();
            // These CefSharp settings are global, and they are set before the browser is
            // constructed.
            CefSharpSettings.LegacyJavascriptBindingEnabled = true;
            CefSharpSettings.WcfEnabled = true;
            webBrowser = new ChromiumWebBrowser(address);
            var indexHtmlPath = Path.Combine(Application.StartupPath, "static", "index.html");
            if (File.Exists(indexHtmlPath))
            {
                webBrowser.LoadHandler = new MyLoadHandler(indexHtmlPath + new Uri(address).Fragment);
                // Both handlers are set only when the local page exists; without them there is no
                // fallback.
                webBrowser.RequestHandler = new MyRequestHandler();
            }

            webBrowser.Dock = DockStyle.Fill;
            //禁用右击菜单
            webBrowser.MenuHandler = new MenuHandler();
            webBrowser.KeyboardHandler = new CEFKeyBoardHander();//监测F5键刷新页面
            webBrowser.ConsoleMessage += browser_ConsoleMessage;//C#接收js端传回的值
            webBrowser.DownloadHandler = new CEFDownloadHandler();//下载控制
            this.Controls.Add(webBrowser);

            // 语音播报
            _voiceLayerCore = new VoiceLayerCore();
            BindObj("VoiceLayerHelper", _voiceLayerCore);

            // 电子显示屏
            _electronicScreenCore = new ElectronicScreenCore();
            BindObj("obj_ElectronicScreen_Core", _electronicScreenCore);
            // Both transports report to the same method, so the screen core receives state
            // whichever mode is chosen below.
            ElectronicScreenUdp.DisplayElectronicScreenUdp += _electronicScreenCore.DisPlayElectronicScreenState;
            ElectronicScreenTcp.DisplayElectronicScreenTcp+=_electronicScreenCore.DisPlayElectronicScreenState;
            // With the board in use, connect it: UDP in communication mode 0, TCP otherwise.
            var screen = NorrarelCommonConfig.Default;
            // Only the exact string "1" enables the screen.
            if (screen.IsElectronicScreenUsing == "1")
            {
                if (screen.ElectronocScreenCommunicationMode == 0)
                    ElectronicScreenUdp.Init(screen.ElectronicScreenIp, screen.ElectronicScreenPort);
                else
                    ElectronicScreenTcp.Init(screen.ElectronicScreenIp, screen.ElectronicScreenPort);
            }
        }

        /// <summary>
        /// C#接收js端传回来的值
        /// </summary>
        /// <param name="paraSender"></param>
        /// <param name="paraEvent"></param>
        public void browser_ConsoleMessage(object paraSender, ConsoleMessageEventArgs paraEvent)
        {
            // Handling runs on a thread-pool task so logging does not hold up the browser's
            // callback, and the order between messages is therefore not kept.
            Task t = new Task(() =>
            {
                if (!string.IsNullOrEmpty(paraEvent.Message))
                {
                    // The first match wins. The first three tags are found anywhere in the text,
                    // the last two only at the start, and untagged messages are dropped.
                    if (paraEvent.Message.Contains("[print]"))
                    {
                        LogHelper.PrintWriteLog("[Vue]" + paraEvent.Message);
                    }
                    else if (paraEvent.Message.Contains("[error]"))
                    {
                        LogHelper.Error("[Vue]" + paraEvent.Message, new Exception());
                    }
                    else if (paraEvent.Message.Contains("[monitor]"))
                    {
                        LogHelper.Monitor("[Vue]" + paraEvent.Message);
                    }
                    else if (paraEvent.Message.StartsWith("[Crazy]"))
                    {
                        // Unlike the other tags, these messages are written without the "[Vue]"
                        // prefix.
                        LogForCrazy.WriteLogAsyn(paraEvent.Message);
                    }
                    else if (paraEvent.Message.StartsWith("[Info]"))
                    {
                        LogHelper.WriteLog("[Vue]" + paraEvent.Message);
                    }
                }
            });
            t.Start();
        }

        /// <summary>
        /// Leaves webBrowser null; Init must run before any member that uses it.
        /// </summary>
        public NorrarelWebView()
        {
            InitializeComponent();
        }
        public void Init()
        {
            CefSharpSettings.LegacyJavascriptBindingEnabled = true;
            CefSharpSettings.WcfEnabled = true;
            // Unlike the address constructor, this sets an empty address with no load, request or
            // download handler, no console hook and no voice or screen binding.
            webBrowser = new ChromiumWebBrowser(string.Empty);
            webBrowser.Dock = DockStyle.Fill;
            //禁用右击菜单
            webBrowser.MenuHandler = new MenuHandler();
            webBrowser.KeyboardHandler = new CEFKeyBoardHander();//监测F5键刷新页面
            this.Controls.Add(webBrowser);
        }
        public void Mounted()
        {
            // Does nothing when no one has subscribed.
            VueMounted?.Invoke();
        }

        public void SimulationClick()
        {
            // Sends a left press and then a release at (5, 5) inside the browser view.
            IBrowserHost _host = webBrowser.GetBrowser().GetHost();
            // The false argument marks this event as the press; the true in the second call marks
            // the release.
            _host.SendMouseClickEvent(5, 5, MouseButtonType.Left, false, 1, CefEventFlags.None);
            // Blocks the calling thread for 3 ms between press and release.
            System.Threading.Thread.Sleep(3);
            _host.SendMouseClickEvent(5, 5, MouseButtonType.Left, true, 1, CefEventFlags.None);
        }

        public void Goto(string url)
        {
            webBrowser.Load(url);
        }

        public void BindObj(string name, object objToBind)
        {
            // A duplicate name is ignored silently: the first object stays registered and the new
            // one is not bound.
            if (BindObjects.ContainsKey(name))
            {
                return;
            }
            BindObjects[name] = objToBind;
            webBrowser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
            // Registered with synchronous binding because isAsync is false.
            webBrowser.JavascriptObjectRepository.Register(name, objToBind, false, BindingOptions.DefaultBinder);
        }

        public void BindObj(string name, object objToBind, bool isAsync)
        {
            if (BindObjects.ContainsKey(name))
            {
                return;
            }
            BindObjects[name] = objToBind;
            webBrowser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
            // Same as the overload above, except the caller chooses synchronous or asynchronous
            // binding.
            webBrowser.JavascriptObjectRepository.Register(name, objToBind, isAsync, BindingOptions.DefaultBinder);
        }

        public T GetBindObj<T>(string name)
        {
            if (BindObjects.ContainsKey(name))
            {
                // Throws InvalidCastException if the stored object is not a T; a missing name
                // returns default, which is null for classes.
                return (T)BindObjects[name];
            }
            return default(T);
        }

        public void ReLoad()
        {
            // True makes the reload ignore the cache.
            webBrowser.Reload(true);
        }

        public void ShowDevTools()
        {
            webBrowser.ShowDevTools();
        }

        protected override void Dispose(bool disposing)
        {
            // Only designer components are disposed here; webBrowser sits in Controls, so
            // base.Dispose disposes it with the other child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // NorrarelWebView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "NorrarelWebView";
            this.ResumeLayout(false);
        }

        private IContainer components;
        #endregion
    }

    /// <summary>
    /// F5刷新页面
    /// </summary>
    public class CEFKeyBoardHander : IKeyboardHandler
    {
        /// <summary>
        /// Acts on key release only. Ctrl+F5 reloads ignoring the cache, Shift+F5 reloads using it
        /// and plain F5 does nothing. F12 without modifiers opens dev tools. Modifiers are compared
        /// with ==, so Ctrl+Shift+F5 matches neither branch.
        /// </summary>
        public bool OnKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
        {
            // The IsDefined check skips codes that have no Keys member before the cast.
            if (type == KeyType.KeyUp && Enum.IsDefined(typeof(Keys), windowsKeyCode))
            {

                var key = (Keys)windowsKeyCode;
                switch (key)
                {
                    case Keys.F5:
                        if (modifiers == CefEventFlags.ControlDown)
                        {
                            browser.Reload(true);
                        }
                        else if (modifiers == CefEventFlags.ShiftDown)
                        {
                            browser.Reload(false);
                        }

                        break;
                    case Keys.F12:
                        if (modifiers == CefEventFlags.None)
                        {
                            browser.ShowDevTools();
                        }
                        break;
                }
            }
            // Returning false lets the browser handle the key as well.
            return false;
        }

        public bool OnPreKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
        {
            return false;
        }
    }

    /// <summary>
    /// 下载处理控制
    /// </summary>
    public class CEFDownloadHandler : IDownloadHandler
    {
        /// <summary>
        /// 下载文件所在文件夹
        /// </summary>
        public string fullPath = "";
        public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            // A disposed callback can no longer continue the download.
            if (callback.IsDisposed)
            {
                return;
            }
            downloadItem.IsInProgress = true;
            var fileName = GetDownloadFullPath(downloadItem.SuggestedFileName);
            // A refused name yields an empty path; not continuing leaves the download cancelled.
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            // False saves straight to the path without showing a save dialog.
            callback.Continue(fileName, false);
            // fullPath is always set by the call above, so Explorer opens the tools folder for
            // every accepted download.
            if (fullPath.EndsWith("\\"))
            {
                System.Diagnostics.Process.Start("explorer.exe", fullPath);
            }
        }

        public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem,
       IDownloadItemCallback callback)
        {
        }

        /// <summary>
        /// 获取下载文件路径，如果该文件存在则删除 新文件覆盖之前的文件
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <returns></returns>
        public string GetDownloadFullPath(string sourcePath)
        {
            // The folder is based on the current directory, not the startup path, and it ends with
            // a backslash, which OnBeforeDownload relies on.
            fullPath = Environment.CurrentDirectory + @"\tools\";
            if (!Directory.Exists(fullPath))
            {
                Directory.CreateDirectory(fullPath);
            }
            string fileFullPath;
            try
            {
                // GetFullPath resolves "..", and Combine returns a rooted name unchanged. With
                // C:\app as the current directory, "..\a.exe" becomes C:\app\a.exe and fails the
                // check below.
                fileFullPath = Path.GetFullPath(Path.Combine(fullPath, sourcePath));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(sourcePath + "，文件名无效,不下载" + ex.ToString());
                return "";
            }
            if (!fileFullPath.StartsWith(Path.GetFullPath(fullPath), StringComparison.OrdinalIgnoreCase))
            {
                LogHelper.WriteLog(sourcePath + "，文件路径不在下载目录内,不下载");
                return "";
            }
            // An existing file is deleted so the download replaces it; if the delete fails, for
            // example because the file is locked, the download is refused.
            if (File.Exists(fileFullPath))
            {
                try
                {
                    File.Delete(fileFullPath);
                    LogHelper.WriteLog(fileFullPath + "，当前文件存在，该文件已删除");
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(fileFullPath + "，当前文件存在，该文删除失败,不下载" + ex.ToString());
                    return "";
                }
            }
            return fileFullPath;
        }
    }
}
