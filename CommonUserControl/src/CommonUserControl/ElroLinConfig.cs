/*
 * Implements a Windows Forms control that imports a production line's configuration from a source
 * directory into a working directory and shows parts of it in its own controls. The two public
 * loaders first check that required files exist under the source. At the first missing one they
 * put a message in the ref string and return false. They then copy single files into destPath\Hook
 * through CopyDllFile and whole Hook trees through CopyMelnonexFile, copy 8803.txt, show its
 * command in cb_cmd_8803, pass SortingConfig.json's text to GetSortingConfig and call
 * SaveSortingConfig. File errors raised after the checks are not caught here and reach the caller.
 */
using BizEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NorrarelControl;

namespace CommonUserControl
{
    public partial class ElroLinConfig : System.Windows.Forms.UserControl
    {
        public Action<string> HkSocketSyncConfig;
        /// <summary>
        /// Files that must be present directly in the line directory for the non-Melnonex import. They
        /// are copied to the Hook subfolder only when the source already has Hook\AutoSorthook.dll.
        /// </summary>
        public static readonly string[] dependencyFileList = {"VC_redist.x86.exe" , "MFC42u.dll", "decproxy.dll", "hcnetsdk.dll", "HCNetSDKCom", "libiconv-2.dll", "libmp.dll",
                                    "PlayCtrl.dll", "SuperRender.dll", "GdiPlus.dll", "AudioRender.dll", "AnalyzeData.dll",
                                    "QtGuid4.dll", "QtCored4.dll", "Qt3Supportd4.dll", "glut32.dll", "OpenThreadsd.dll", "osgd.dll", "osgDBd.dll", "osgTextd.dll", "osgWidgetd.dll", "QosInfo.dll" ,"MagnifyrD.dll"};
        /// <summary>
        /// Files for the Melnonex import. Every entry is mandatory in LoadMelnonexAlreadyExistConfig, and
        /// each is copied into destPath\Hook.
        /// </summary>
        public static readonly string[] dependencyFileListMelnonex = { "Adapter.ExposureMeasuring.dll","VC_redist.x86.exe", "VideoScanUpgrade.exe", "config.xml", "UpgradeWindows10.exe",
            "ConfigSvr40240.dll" ,  "ConfigSvr50220.dll" , "ConfigSvr650.dll" ,"ConfigSvr6021300.dll" ,"ConfigSvr8220.dll",
            "CPlayer40240.dll" , "CPlayer50220.dll"  , "CPlayer608160900.dll" , "CPlayer6021220.dll"  , "CPlayer820.dll",
            "Decoder40240.dll" ,"Decoder50220.dll" ,"Decoder608160900.dll" ,"Decoder6021220.dll" ,"Decoder820.dll", "DeviceAbility4024.dll",
            "DeviceAbility5022.dll" , "DeviceAbility60900.dll" , "dhmx.dll" , "DMBT40240.dll",  "DMBT50220.dll" , "DMBT608160900.dll",
            "DMBT6021220.dll" , "DMBT820.dll" , "DMFluidApi.dll" , "DMFluidDriver.dll" , "DMFluidServer.dll" , "DMFluidSpace.dll",
            "DvGigEApi.dll" ,"DVP2_Mvsdk4024.dll" , "DVP2_Mvsdk5022.dll" , "DVP2_Mvsdk60900.dll" , "DVP2_Mvsdk820.dll" , "DVPCamera.dll"  ,
            "DVPCameraTrigAsst.dll" , "DVPCameraVideo.dll"  , "DVPCamProxy.dll"  , "DVPSdk.dll" , "GenApi_gcc421_v2_0_dll.dll",
            "GenCP_gcc421_v2_0_dll.dll" ,  "GigeTL_gcc421_v2_0_dll.dll" , "GridCtrl.dll" , "iommap.dll" , "libcrypto-1_1.dll" ,
            "libGXEthernet.dll" , "libiconv-2.dll" , "libssl-1_1.dll" , "LogPrint.dll" ,"MFC42u.dll",
            "MFCCamProxy.dll" , "msvcp120.dll"  , "PicCtrl.dll" ,  "PlayCtrl.dll" , "System.dll"
        };

        private List<HK_DEVICE_INFO> dEVICE_INFOs = new List<HK_DEVICE_INFO>();

        /// <summary> 
        /// 获取程序所有的控件
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        List<Control> GetAllControls(Control control)
        {
            // Direct children come first, then each child's descendants are appended depth-first,
            // so every nested control appears exactly once: a control holding A (which contains a)
            // and B yields [A, B, a].
            var controls = control.Controls.Cast<Control>().ToList();
            foreach (Control c in control.Controls)
            {
                controls.AddRange(GetAllControls(c));
            }
            return controls;
        }

        /// <summary>
        /// 禁止控件滚轮事件
        /// </summary>
        public void DisableMouseWheel()
        {
            // Covers every nested control, not only direct children, because GetAllControls
            // recurses.
            List<Control> allControls = GetAllControls(this);
            foreach (var control in allControls)
            {
                // Buttons keep their wheel behaviour. Every other control gets a handler that
                // marks the wheel event handled, suppressing its default wheel processing.
                // Controls added after this call are not covered, and each call adds another
                // handler.
                if (!(control is Button))
                control.MouseWheel += (s, e) => ((HandledMouseEventArgs)e).Handled = true;
            }
        }


        public ElroLinConfig()
        {
            // Any exception from InitializeComponent or LoadElroLinConfig is caught and shown in a
            // notice with its full text, so construction still completes. If InitializeComponent
            // throws, the Load handler is never attached and the loader does not run.
            try
            {


                InitializeComponent();
                // Load fires only later, when the control is first shown, so LoadElroLinConfig
                // below runs before OnLoad.
                this.Load += OnLoad;
                LoadElroLinConfig();
            }
            catch(Exception ex)
            {
                MessageFrm.NoticeFrmShow($"{ex}");
            }

           
            
        }


        private void OnLoad(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 主题
        /// </summary>
        void ApplyTheme()
        {
        }

        private void groupBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {

        }



        /// <summary>
        /// 什么页面
        /// </summary>
        /// <param name="page"></param>
        public void SelectPage(int page)
        {
            tabControl2.SelectedIndex = page;
        }
        /// <summary>
        /// 拷贝设备文件
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="destPath"></param>
        //存在拷贝文件路径，并且文件内容不一样则拷贝替换文件，路径存在内容一样则跳过，不存在则新建
        private void CopyHkDll(string sourcePath, string destPath)
        {
            // Does nothing when sourcePath is not an existing directory. Names are appended
            // straight to destPath, so a top-level destPath must end with a separator: destPath
            // "D:\app\" and file "a.dll" give "D:\app\a.dll".
            if (Directory.Exists(sourcePath))
            {
                DirectoryInfo dir = new DirectoryInfo(sourcePath);
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();  //返回目录中所有文件和子目录
                foreach (FileSystemInfo i in fileinfo)
                {
                    if (i is DirectoryInfo)            //判断是否文件夹
                    {
                        if (!Directory.Exists(destPath + i.Name))
                        {
                            Directory.CreateDirectory(destPath + i.Name);   //目标目录下不存在此文件夹即创建子文件夹
                        }
                        CopyHkDll(i.FullName, destPath + i.Name);    //递归调用复制子文件夹
                    }
                    else
                    {
                        if (File.Exists(destPath + i.Name))
                        {
                            NORRAREL.Automation.Log.LogHelper.LogInfoByTable(i.FullName, i.LastWriteTime, destPath + i.Name);
                            // Equal timestamps mean the destination is current, and the file is
                            // skipped.
                            if (File.GetLastWriteTime(destPath + i.Name) == i.LastWriteTime)
                            {
                                continue;
                            }
                            else
                            {
                                // Equality was handled above, so this branch is reached only when
                                // the destination is older than the source; it is deleted and
                                // recopied.
                                if (File.GetLastWriteTime(destPath + i.Name) <= i.LastWriteTime)
                                {
                                    File.Delete(destPath + i.Name);
                                    File.Copy(i.FullName, destPath + i.Name);      //不存在目标文件夹则进行复制
                                }
                                else
                                {
                                    File.Copy(i.FullName, destPath + i.Name);      //不存在目标文件夹则进行复制

                                }
                            }
                        }
                        else
                        {
                            NORRAREL.Automation.Log.LogHelper.LogInfoByTable(i.FullName, i.LastWriteTime, destPath + i.Name);
                            File.Copy(i.FullName, destPath + i.Name);      //不存在目标文件夹则进行复制
                        }

                    }
                }
            }
        }
        ///拷贝dll
        private bool CopyDllFile(string basePath, string dll, string destPath)
        {
            // Source is basePath\dll and destination is destPath\Hook\dll; for basePath "C:\line",
            // dll "a.dll" and destPath "D:\app", C:\line\a.dll is copied to D:\app\Hook\a.dll.
            string sourc = basePath + "\\" + dll;
            string hookPath = destPath + "\\Hook\\";
            string dest = hookPath + dll;
            // A missing source is the only case that returns false, and callers use that result as
            // their existence check.
            if (!File.Exists(sourc))
            {
                return false;
            }
            else
            {
                // Creates the Hook folder on first use; later whole-tree copies into destPath\Hook
                // rely on it, because CopyMelnonexFile creates only subfolders.
                if (!Directory.Exists(hookPath))
                {
                    Directory.CreateDirectory(hookPath);
                }
                if (File.Exists(dest))
                {
                    // Both branches delete and recopy, so an existing destination is replaced
                    // whatever its timestamp.
                    if (File.GetLastWriteTime(dest) < File.GetLastWriteTime(sourc))
                    {
                        File.Delete(dest);
                        File.Copy(sourc, dest);      //不存在目标文件夹则进行复制
                    }
                    else
                    {
                        File.Delete(dest);
                        File.Copy(sourc, dest);      //不存在目标文件夹则进行复制
                    }
                }
                else
                {
                    File.Copy(sourc, dest);      //不存在目标文件夹则进行复制
                }
                return true;
            }



        }
        ///获取PVEr
        private void GetPVer(string basePath)
        {
            // The trimmed text is held only in a local; for callers the effect is that
            // File.ReadAllText throws when basePath has no PVer.txt.
            var pVer = File.ReadAllText(basePath + "\\PVer.txt").Trim();
        }
        ///获取8803的指令
        private void Get8803Cmd(string basePath)
        {
            // Reads basePath\8803.txt with surrounding whitespace and line breaks trimmed, and
            // shows it as the text of the 8803 command box.
            var cmd8803 = File.ReadAllText(basePath + "\\8803.txt").Trim();
            cb_cmd_8803.Text = cmd8803;
        }
        /// <summary>
        /// 读取是否存在SortingConfig.json文件，并加载配置
        /// </summary>
        /// <returns></returns>
        public bool LoadAlreadyExistConfig(string sourcePath,string destPath,ref string errorPromot) 
        {
            // Checks run in the order PVer.txt, 8803.txt, then each dependency file. The first
            // missing one sets errorPromot and returns false before anything is copied.
            if (!File.Exists($"{sourcePath}\\PVer.txt"))
            {
                errorPromot = "\\PVer.txt 文件不存在";
                return false;
            }
            if (!File.Exists($"{sourcePath}\\8803.txt"))
            {
                errorPromot = $"{sourcePath}\\8803.txt 文件不存在";
                return false;
            }
            foreach (string file in dependencyFileList)
            {
                if (string.IsNullOrWhiteSpace(file))
                    continue;
                string pwd_path_file = Path.Combine($"{sourcePath}", file);
                if (!File.Exists(pwd_path_file))
                {
                    errorPromot = $"{pwd_path_file}不存在，请将产线目录下的{file}复制到Sorth工作目录下";
                    return false;
                }
            }
            // This is the first write into the destination; CopyDllFile creates destPath\Hook
            // here.
            if (!CopyDllFile(sourcePath, "AutoSort.HookInterface.dll", destPath))
            {
                errorPromot = $"{sourcePath}目录下的未找到AutoSort.HookInterface.dll";
                return false ;
            }
            // When sourcePath\Hook has no AutoSorthook.dll, it is copied from the root into
            // destPath\Hook. If the root has none either, this path ends with false.
            if (!File.Exists($"{sourcePath}\\Hook\\AutoSorthook.dll"))
            {
                if (!CopyDllFile(sourcePath, "AutoSorthook.dll", destPath))
                {
                    errorPromot = $"{sourcePath}目录下的未找到AutoSorthook.dll";
                    return false;
                }
            }
            else
            {


                // destPath\Hook already exists from the copy above, which matters because
                // CopyMelnonexFile does not create its top destination. The whole source Hook tree
                // goes first, then the root-level dependency files. Since CopyDllFile always
                // replaces, a root file overwrites a same-named file from the Hook tree.
                CopyMelnonexFile($"{sourcePath}\\Hook\\", $@"{destPath}\Hook\");
                foreach (var item in dependencyFileList)
                {
                    CopyDllFile(sourcePath, item, destPath);
                }
            }
            // The Melnonex list is copied best-effort. Missing entries are ignored because the return
            // value is discarded.
            foreach (var item in dependencyFileListMelnonex)
            {
                // Runs after the copies above, so names found in both lists, such as
                // VC_redist.x86.exe, MFC42u.dll, libiconv-2.dll and PlayCtrl.dll, are copied again
                // and replace the earlier copies.
                CopyDllFile(sourcePath, item, destPath);
            }
            

            ///PVer文件拷贝
            CopyMelnonexFile($"{sourcePath}\\Hook\\PVer.txt", $"{destPath}\\Hook\\PVer.txt");
            ///8803.txt文件拷贝
            File.Copy($"{sourcePath}\\8803.txt", $"{destPath}\\8803.txt", true);

            // Reads PVer.txt from the destination Hook folder, not the source, so the load depends
            // on the copies above having put it there.
            GetPVer($"{destPath}\\Hook");
            // The command is read from the source 8803.txt, which was just copied to destPath with
            // overwrite.
            Get8803Cmd(sourcePath);
            // SortingConfig.json is not among the checked files. If it is missing,
            // File.ReadAllText throws, and the exception leaves this method after files have
            // already been copied.
            var SortingConfigStr = File.ReadAllText(sourcePath + "\\SortingConfig.json");
            GetSortingConfig(SortingConfigStr);
            SaveSortingConfig();

            MessageFrm.NoticeFrmShow("加载产线配置信息成功！", "", "", false);

            return true;
        }

        public bool LoadMelnonexAlreadyExistConfig(string sourcePath, string destPath, ref string errorPromot)
        {
            // Only the directory itself is checked here. 8803.txt and SortingConfig.json are not
            // checked, so a missing one makes File.Copy or File.ReadAllText throw later.
            if (!Directory.Exists($"{sourcePath}"))
            {
                errorPromot = $"\\ 文件不存在";
                return false;
            }
            // Every entry of the Melnonex list must exist under sourcePath, including
            // VC_redist.x86.exe and the config files.
            foreach (string file in dependencyFileListMelnonex)
            {
                if (string.IsNullOrWhiteSpace(file))
                    continue;
                string pwd_path_file = Path.Combine($"{sourcePath}", file);
                if (!File.Exists(pwd_path_file))
                {
                    errorPromot = $"{pwd_path_file}不存在，请将产线目录下的{file}复制到Sorth工作目录下";
                    return false;
                }
            }
            // Removes the file at this fixed path when it is present, before any file is copied.
            string excelpath = @"C:\\Program Files(x86)\\Common Files\\ONIT\\RichClient\\KEY30D84B3A-F8F4-40f8-9511-DE77327C5E6F.xml";
            if (File.Exists(excelpath))
            {
                File.Delete(excelpath);
            }
            // Every entry was checked above, so each call finds its source, and the first one
            // creates destPath\Hook. The Hook-tree copy that follows needs that folder, and
            // because it runs after this loop, files from sourcePath\Hook can replace same-named
            // ones copied here.
            foreach (string file in dependencyFileListMelnonex)
            {
                CopyDllFile(sourcePath, file, destPath);
            }
            //拷贝Hook文件夹下dll、pver、8803.txt
            CopyMelnonexFile($"{sourcePath}\\Hook\\",$@"{destPath}\Hook\");
            ///PVer文件拷贝
            CopyMelnonexFile($"{sourcePath}\\Hook\\PVer.txt", $"{destPath}\\Hook\\PVer.txt");
            ///8803.txt文件拷贝
            File.Copy($"{sourcePath}\\8803.txt", $"{destPath}\\8803.txt", true);

            // destPath\Hook\PVer.txt comes from the Hook-tree copy above; File.ReadAllText throws
            // if the source Hook folder had none.
            GetPVer($"{destPath}\\Hook");
            Get8803Cmd(sourcePath);
            var SortingConfigStr = File.ReadAllText(sourcePath + "\\SortingConfig.json");
            GetSortingConfig(SortingConfigStr);
            SaveSortingConfig();

            MessageFrm.NoticeFrmShow("加载产线配置信息成功！", "", "", false);

            return true;
        }
        /// <summary>
        /// 从路径文件夹复制内容到指定目录
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="destPath"></param>
        private void CopyMelnonexFile(string sourcePath, string destPath)
        {
            // Does nothing unless sourcePath is an existing directory. destPath must already exist
            // and end with a separator, since only subfolders are created. The recursion appends
            // "\\" to keep that form: "D:\app\Hook\" plus folder "x64" gives "D:\app\Hook\x64\".
            if (Directory.Exists(sourcePath))
            {
                DirectoryInfo dir = new DirectoryInfo(sourcePath);
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();  //返回目录中所有文件和子目录
                foreach (FileSystemInfo i in fileinfo)
                {
                    if (i is DirectoryInfo)            //判断是否文件夹
                    {
                        if (!Directory.Exists(destPath + i.Name))
                        {
                            Directory.CreateDirectory(destPath + i.Name);   //目标目录下不存在此文件夹即创建子文件夹
                        }
                        CopyMelnonexFile(i.FullName, destPath + i.Name + "\\");    //递归调用复制子文件夹
                    }
                    else
                    {
                        {
                            if (File.Exists(destPath + i.Name))
                            {
                                NORRAREL.Automation.Log.LogHelper.LogInfoByTable(i.FullName, i.LastWriteTime, destPath + i.Name);
                                // Compares the destination's write time with the current clock to
                                // the second, not with the source. A destination written at
                                // 10:15:07.2 and checked at 10:15:07.9 is skipped; one written at
                                // 10:15:06.9 is not.
                                if (File.GetLastWriteTime(destPath + i.Name).ToString("yyyy/MM/dd HH:mm:ss") == DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"))
                                {
                                    continue;
                                }
                                else
                                {
                                    // Both remaining branches replace the destination: older or
                                    // equal ones are deleted and recopied, and newer ones are
                                    // overwritten in place. Apart from the same-second case, an
                                    // existing file is always replaced by the source.
                                    if (File.GetLastWriteTime(destPath + i.Name) <= i.LastWriteTime)
                                    {
                                        File.Delete(destPath + i.Name);
                                        File.Copy(i.FullName, destPath + i.Name);      //不存在目标文件夹则进行复制
                                    }
                                    else
                                    {
                                        File.Copy(i.FullName, destPath + i.Name, true);      //不存在目标文件夹则进行复制

                                    }
                                }
                            }
                            else
                            {
                                NORRAREL.Automation.Log.LogHelper.LogInfoByTable(i.FullName, i.LastWriteTime, destPath + i.Name);
                                File.Copy(i.FullName, destPath + i.Name);      //不存在目标文件夹则进行复制
                            }
                        }
                    }
                }
            }
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox cb_highweight;
        private System.Windows.Forms.CheckBox cb_ts_mode;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.TabPage tabPage1;
        /// <summary>
        /// SelectPage sets this tab control's SelectedIndex.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.GroupBox 摆臂相关配置;
        private System.Windows.Forms.CheckBox cb_sync_8803_result;
        private System.Windows.Forms.TextBox txt_baibi_tcp_ip;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.CheckBox cb_saveimg;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cb_tcpMode;
        private System.Windows.Forms.TextBox txt_dws_lineNo;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txt_baibi_speed;
        private System.Windows.Forms.TextBox txt_baibi_tcpport;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ComboBox cb_no_portdata_cmd;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.ComboBox cb_suppled_code;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.TextBox txt_min_wait_time;
        private System.Windows.Forms.ComboBox cb_no_code_cmd;
        private System.Windows.Forms.ComboBox cb_0106_cmd;
        /// <summary>
        /// Get8803Cmd fills this box's Text with the trimmed 8803.txt content from the source
        /// directory.
        /// </summary>
        private System.Windows.Forms.ComboBox cb_cmd_8803;
        private System.Windows.Forms.CheckBox cb_reply_880b;
        private System.Windows.Forms.CheckBox cb_sendwith8885;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox cb_dws_time_mode;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox txt_dws_time_port;
        private System.Windows.Forms.TextBox txt_dws_time_ip;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox cb_dws_weightcom;
        private System.Windows.Forms.ComboBox cb_dws_weight_baud;
        private System.Windows.Forms.ComboBox cb_dws_baud;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cb_dws_com;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox dws_tcp_ip;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txt_dws_tcpport;
        private System.Windows.Forms.ComboBox cb_dws_tcpmode;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox cb_dws_plcCommunicate;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox txt_dws_maxlength;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox txt_dws_maxweight;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TextBox txt_cv_tcpport;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.CheckBox cb_jianrong;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.ComboBox cb_vol_device_type;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.ComboBox cb_camera_read_code_mode;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Button btn_loadConfig;
        private System.Windows.Forms.ComboBox cb_dws_tcp_iplist;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.TextBox txt_noread_savepath;
        private System.Windows.Forms.CheckBox cb_noread;
        private System.Windows.Forms.Label label41;
        private System.Windows.Forms.Button btn_noread_openfolder;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.TextBox txt_wait_time;
        private System.Windows.Forms.TextBox txt_diff_time;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.RadioButton rdbtn00_jishi;
        private System.Windows.Forms.RadioButton rdbtn01_jishi;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.ComboBox cb_pver;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox txt_deplytime;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Button btn_enum_device;
        private System.Windows.Forms.ComboBox cb_devices;
    }
}
