/*
 * Prints a waybill number as text on a camera's video overlay, then reports each print to a
 * server. Callers pass entities to EnqueueFacade, which stamps the device type and character limit
 * and queues them. The static constructor starts the consumer tasks of DequeueFacade, which hand
 * each entity to OsdPrintUploadFacade. That method skips recently seen numbers, strips two
 * prefixes, picks the HaiKang or MelnoNex SDK path from GlobalConfig.DeviceMonitorType, and
 * uploads only after a successful print. The HaiKang path caches the device's character limit in
 * GlobalConfig, and the MelnoNex path caches the whole widget config and edits it in place on
 * every print.
 */
using common;
using common.BizEntityUtils;
using Global;
using HttpTransport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using RenreTro;
using static RenreTro.CHCNetSDK;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;

namespace NORRAREL.Automation.Business
{
    /// <summary>
    /// 摄像头区块
    /// </summary>
    public class CameraBLL
    {
        #region OSD打印模块
        /// <summary>
        /// OSD打印队列
        /// </summary>
        private static QueueHelp<CameraPrintCodeEntity> OsdQueue = new QueueHelp<CameraPrintCodeEntity>();

        /// <summary>
        /// Runs once, before the first use of any static member. Static field initializers run
        /// before this body, so OsdUploadList, MelnoNexCfgLock and tryGetCount already exist when
        /// the consumers start. IsPrintOSD is checked only at this moment: if it is false here, no
        /// consumer is started for the life of the process.
        /// </summary>
        static CameraBLL()
        {
            DequeueFacade();
        }
        
        /// <summary>
        /// OSD打印队列条数
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public static int OsdQueueCount(OpCodeEnum type)
        {
            // Counts only the queued entries whose op code equals type. For example, with three
            // queued entries of which two carry type, the result is 2.
            return OsdQueue.GetCurrentQueue().Count(t=>t.OpCodeEnum==type);
        }
       
        /// <summary>
        /// 插入OSD打印队列
        /// </summary>
        /// <param name="cameraPrintCodeEntity"></param>
        public static void EnqueueFacade(CameraPrintCodeEntity cameraPrintCodeEntity)
        {
            // A null entity is never queued, so the consumers can treat a null from Dequeue as an
            // empty queue. While printing is off, entities are dropped rather than kept for later.
            if (!CommonBLL.IsPrintOSD() || cameraPrintCodeEntity == null)
            {
                return;
            }

            // These are copies taken at enqueue time, and the print methods read GlobalConfig
            // directly. MaxTextSize is 0 while the HaiKang capability has not yet been read,
            // because that read first happens inside a print.
            cameraPrintCodeEntity.OsdDevice = GlobalConfig.DeviceMonitorType;
            cameraPrintCodeEntity.MaxTextSize = GlobalConfig.HKDeviceSupportCharCount;
            OsdQueue.Enqueue(cameraPrintCodeEntity);
        }

        #region 消费OSD之前的操作

        /// <summary>
        /// 消费队列
        /// </summary>
        public static void DequeueFacade()
        {
            // Same gate as EnqueueFacade. If it is false, no task is created and the method
            // returns at once.
            if (!CommonBLL.IsPrintOSD())
            {
                return;
            }
            // Starts one endless consumer task per configured thread. Several consumers share
            // OsdQueue, OsdUploadList and the static MelnoNexCfg, so the order of prints across
            // threads is not fixed.
            for (int i = 0; i < ToolsNorrarelConfig.OsdThreadCount(); i++)
            {
                // Each task runs for the life of the process. Nothing stops the loop or waits for
                // it.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    while (true)
                    {
                        try
                        {
                            var model = OsdQueue.Dequeue();
                            // An empty queue is polled every 5 ms instead of blocking.
                            if (model == null)
                            {
                                Thread.Sleep(5);
                                continue;
                            }

                            //打印OSD加上上传OSD
                            OsdPrintUploadFacade(model);
                        }
                        catch (Exception ex)
                        {
                            // OsdPrintUploadFacade catches its own exceptions, so this mostly
                            // covers Dequeue. After logging, the loop goes on with the next item.
                            LogHelper.WriteLog("CameraBLL-DequeueFacade-Exception：" + ex.ToString());
                        }
                    }
                });
            }
        }

        /// <summary>
        ///  OSD打印加上上传OSD以及缓存
        /// </summary>
        /// <param name="codeEntity"></param>
        /// <returns></returns>
        private static BusinessResultBase OsdPrintUploadFacade(CameraPrintCodeEntity codeEntity)
        {
            // Returns the first failing step as the result: a duplicate number, a failed print, or
            // the upload's own result. The consumer ignores the returned value, so failures are
            // visible only in the log.
            try
            {
                //缓存单号
                // The consumer threads share OsdUploadList, so the check and the insert are made
                // under one lock: of two identical numbers only the first gets through.
                lock (OsdUploadList)
                {
                    // The number is recorded before printing. A number whose print or upload fails
                    // is therefore rejected as already uploaded if it is queued again while it is
                    // still in the list.
                    if (OsdUploadList.Contains(codeEntity.WayBillNo))
                    {
                        return new BusinessResultBase() { IsSuccess = false, Msg = "code is uploaded" };
                    }

                    // Newest numbers go to the front. Because the oldest is trimmed once Count reaches
                    // 100, the list holds at most 99 entries after this step, and a number older than
                    // that can be printed again.
                    OsdUploadList.Insert(0, codeEntity.WayBillNo);
                    if (OsdUploadList.Count >= 100)
                    {
                        OsdUploadList.RemoveAt(OsdUploadList.Count - 1);
                    }
                }

                //去掉R02T,R02Z
                if (codeEntity.WayBillNo.StartsWith("R02T") || codeEntity.WayBillNo.StartsWith("R02Z"))
                    codeEntity.WayBillNo = codeEntity.WayBillNo.ToUpper().Replace("R02T", "").Replace("R02Z", "");

                // For example, a DeviceMonitorType equal to HaiKangSDK prints through the HaiKang
                // SDK and then uploads. Any value that matches neither SDK fails without printing
                // or uploading.
                if (GlobalConfig.DeviceMonitorType == (int)DeviceMonitorTypeEnum.HaiKangSDK)//海康SDK
                {
                    BusinessResultBase haiKangResponse = HaiKangOsdPrint(codeEntity);//打单
                    if (!haiKangResponse.IsSuccess)
                    {
                        return haiKangResponse;
                    }
                }
                else if (GlobalConfig.DeviceMonitorType == (int)DeviceMonitorTypeEnum.MelnoNexSDK)//大华SDK
                {
                    BusinessResultBase melnonexResponse = MelnoNexOsdPrint(codeEntity);
                    if (!melnonexResponse.IsSuccess)
                    {
                        return melnonexResponse;
                    }
                }
                else
                {
                    // This failure happens after the number was added to OsdUploadList, so a retry
                    // of the same number is rejected.
                    LogHelper.WriteLog("监控设备配置有误");
                    return new BusinessResultBase() { IsSuccess = false, Msg = "监控设备配置有误" };
                }

                //上传
                return OsdUpload(codeEntity);
               
            }
            catch (Exception ex)
            {
                // A null WayBillNo passes the list steps, then throws at StartsWith and ends here,
                // already recorded in OsdUploadList.
                LogHelper.WriteLog("CameraBLL-OsdPrintUploadFacade-" + ex.ToString()+"##"+DataConvertHelper.SerializeObject(codeEntity));
                return new BusinessResultBase() { IsSuccess = false, Msg = ex.Message };
            }
        }

        #endregion

        #region 获取摄像头OSD能力集

        /// <summary>
        /// Asks the device for its overlay capabilities with a GET request sent through
        /// NET_DVR_STDXMLConfig. It stores the max attribute of the TextOverlaySize element in
        /// GlobalConfig.HKDeviceSupportCharCount. Every failure is only logged and leaves the count
        /// unchanged, so HaiKangOsdPrint can try again.
        /// </summary>
        private static void GetTextOverlaySize()
        {
            try
            {
                NET_DVR_XML_CONFIG_INPUT stuInput = new NET_DVR_XML_CONFIG_INPUT();
                int sizeOfStu = Marshal.SizeOf(stuInput);
                stuInput.dwSize = (uint)sizeOfStu;

                // The request targets channel 1, the same channel whose overlay HaiKangOsdPrint
                // reads and writes.
                string galleryURL = @"GET /ISAPI/System/Video/inputs/channels/1/overlays/capabilities";
                uint pUrlLen = (uint)galleryURL.Length;
                stuInput.lpRequestUrl = Marshal.StringToHGlobalAnsi(galleryURL);
                stuInput.dwRequestUrlLen = pUrlLen;

                // The request carries no body, so the input buffer has length 0.
                string galleryInfoInBuffer = "";
                stuInput.lpInBuffer = Marshal.StringToHGlobalAnsi(galleryInfoInBuffer);
                stuInput.dwInBufferSize = (uint)galleryInfoInBuffer.Length;

                NET_DVR_XML_CONFIG_OUTPUT stuOutput = new NET_DVR_XML_CONFIG_OUTPUT();
                stuOutput.dwSize = (uint)Marshal.SizeOf(stuInput);
                // The reply buffer is 3 × 0x100000 = 3,145,728 bytes (3 MiB). The status buffer is
                // 16 × 0x400 = 16,384 bytes (16 KiB).
                var gout = 3 * 0x100000;        //分配内存长度大小
                var sout = 16 * 0x400;
                stuOutput.lpOutBuffer = Marshal.AllocHGlobal(gout);       //分配内存空间
                stuOutput.dwOutBufferSize = (uint)gout;
                stuOutput.lpStatusBuffer = Marshal.AllocHGlobal(sout);    //分配内存空间
                stuOutput.dwStatusSize = (uint)sout;

                // Uses the session in GlobalConfig.HCNetSDKUserID. On failure, the SDK's last
                // error code is logged and the count stays as it was.
                if (!CHCNetSDK.NET_DVR_STDXMLConfig(GlobalConfig.HCNetSDKUserID, ref stuInput, ref stuOutput))
                {
                    string message = CHCNetSDK.NET_DVR_GetLastError().ToString();
                    LogHelper.WriteLog("OSD透析xml失败:" + message);
                    return;
                }

                // Reads the reply as an ANSI string up to the first null byte in the buffer.
                string xml = Marshal.PtrToStringAnsi(stuOutput.lpOutBuffer);
                LogHelper.WriteLog("OSD透析xml详情:" + xml);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xml);
                XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
                //关键之处，设置xpath命名空间，否则selectsinglenode会返回null
                ns.AddNamespace("ab", "http://www.hikvision.com/ver20/XMLSchema");
                //再次重点说明，这里多了一层命名空间，"ab:"不能省略，否则selectsinglenode会返回null
                XmlNode size = xmlDoc.SelectSingleNode("/ab:VideoOverlay", ns);
                // If the root element is not VideoOverlay, size is null and this line throws. The
                // catch below then logs the error.
                if (size.HasChildNodes)
                {
                    for (int i = 0; i < size.ChildNodes.Count; i++)
                    {
                        // The element name is trimmed and upper-cased, so for example
                        // "TextOverlaySize" and "textoverlaysize" both match.
                        if (size.ChildNodes[i].Name.Trim().ToUpper() == "TEXTOVERLAYSIZE")//OSD文本大小
                        {
                            // An element without a max attribute throws here and ends the whole
                            // search through the catch.
                            var max = size.ChildNodes[i].Attributes["max"].Value;
                            if (!string.IsNullOrEmpty(max))
                            {
                                LogHelper.WriteLog("获取OSD字符能力集成功," + size.ChildNodes[i].Name + "=" + max);
                                // For example, max="44" sets the count to 44. A value that is not
                                // a number throws in int.Parse, and the count stays unchanged.
                                GlobalConfig.HKDeviceSupportCharCount = int.Parse(max);
                                break;
                            }
                        }
                    }
                    LogHelper.WriteLog("结束遍历,");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("获取OSD字符能力集异常," + ex.ToString());
            }
        }

        #endregion

        #region 海康OSD打印

        /// <summary>
        /// 海康OSD打印  
        /// </summary>
        /// <param name="codeEntity">打印实体</param>
        /// <returns></returns>
        public static BusinessResultBase HaiKangOsdPrint(CameraPrintCodeEntity codeEntity)
        {
            // The capability read is tried at most three times over the life of the process. For
            // example, if the device gives no size on three prints, tryGetCount reaches 3 and
            // every later print uses the fallback of 44 below. Each attempt counts, whether it
            // succeeds or fails.
            if (GlobalConfig.HKDeviceSupportCharCount==0&&tryGetCount<3)//尝试三次获取摄像头支持的OSD字符数
            {
                GetTextOverlaySize();
                tryGetCount++;
            }

            // Stays false unless the final write succeeds, so every early exit and every exception
            // reports failure.
            BusinessResultBase businessResult = new BusinessResultBase() { IsSuccess = false };
            int time1 = Environment.TickCount;
            try
            {
                NET_DVR_SHOWSTRING_V30 struOSDV30;//定义OSD结构体对象
                // The slot array gets MAX_STRINGNUM_V30 entries before the struct is marshalled.
                // nTunnelOrder below indexes into this array.
                struOSDV30 = new NET_DVR_SHOWSTRING_V30 { struStringInfo = new NET_DVR_SHOWSTRINGINFO[(int)CHCNetSDK.MAX_STRINGNUM_V30] };//初始化OSD结构体结构

                uint dwReturned = 0;//定义条目序号
                uint dwSOSDLen = (uint)Marshal.SizeOf(struOSDV30);//初始化结构长度
                // This unmanaged buffer is freed on both branches that follow: on the failure
                // return and after the copy back.
                IntPtr ptrSOSDV30 = Marshal.AllocHGlobal((Int32)dwSOSDLen);//分配内存空间
                Marshal.StructureToPtr(struOSDV30, ptrSOSDV30, false);
                // Reads the current overlay of channel 1 so that the other text slots are written
                // back unchanged. If the read fails, nothing is written and the print fails.
                if (!CHCNetSDK.NET_DVR_GetDVRConfig(GlobalConfig.HCNetSDKUserID, CHCNetSDK.NET_DVR_GET_SHOWSTRING_V30, 1, ptrSOSDV30, dwSOSDLen, ref dwReturned))
                {
                    uint errorCode = CHCNetSDK.NET_DVR_GetLastError();
                    LogHelper.WriteLog("OSD打印获取信息失败，函数名【NET_DVR_GetDVRConfig】，错误码:= " + errorCode);
                    Marshal.FreeHGlobal(ptrSOSDV30);
                    return businessResult;
                }
                else
                {
                    // Copies the device's current slots back into the managed struct, so the later
                    // write changes only the slot chosen below.
                    struOSDV30 = (NET_DVR_SHOWSTRING_V30)Marshal.PtrToStructure(ptrSOSDV30, typeof(NET_DVR_SHOWSTRING_V30));
                }
                Marshal.FreeHGlobal(ptrSOSDV30);

                int nTunnelOrder = 0;
                ushort uXpos = 0;
                ushort uYpos = 0;
                // A setting that fails to parse leaves 0. For example, an empty or non-numeric
                // TunnelOrder selects slot 0, and a yPos of "-5" gives 0. A TunnelOrder at or
                // above MAX_STRINGNUM_V30 throws IndexOutOfRangeException, which the catch logs as
                // a failed print.
                int.TryParse(ToolsSystemConfig.GetConfig().OSDConfig.TunnelOrder, out nTunnelOrder);
                ushort.TryParse(ToolsSystemConfig.GetConfig().OSDConfig.xPos, out uXpos);
                ushort.TryParse(ToolsSystemConfig.GetConfig().OSDConfig.yPos, out uYpos);

                // Turns display on for the chosen slot only. The other slots keep the values just
                // read from the device.
                struOSDV30.struStringInfo[nTunnelOrder].wShowString = 1;//是否叠加字符
                var replacedCode = BizEntityUtils.GetOsdPrintText(codeEntity);//构建打印文本内容
                LogHelper.WriteLog("【OSD打印hik】准备写入(" + codeEntity.WayBillNo + ")：" + replacedCode);
                // For example, a capability of 64 gives a size of 64, and an unread capability of
                // 0 gives 44.
                struOSDV30.struStringInfo[nTunnelOrder].wStringSize = (ushort)(GlobalConfig.HKDeviceSupportCharCount==0?44:GlobalConfig.HKDeviceSupportCharCount);//支持最大字符串长度
                struOSDV30.struStringInfo[nTunnelOrder].wShowStringTopLeftX = uXpos;
                struOSDV30.struStringInfo[nTunnelOrder].wShowStringTopLeftY = uYpos;
                struOSDV30.struStringInfo[nTunnelOrder].sString = replacedCode;
                // dwSize is set from the marshalled size of the struct after all fields are
                // filled, so the device receives the length of the buffer actually sent.
                int size = Marshal.SizeOf(struOSDV30);
                struOSDV30.dwSize = (uint)size;
                IntPtr structPtr = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(struOSDV30, structPtr, false);
                // Writes the whole overlay struct back to channel 1 with the SET command that
                // pairs with the GET above.
                if (!CHCNetSDK.NET_DVR_SetDVRConfig(GlobalConfig.HCNetSDKUserID, CHCNetSDK.NET_DVR_SET_SHOWSTRING_V30, 1, structPtr, (uint)size))
                {
                    LogHelper.WriteLog("CameraBLL-OsdPrint-失败，错误码：" + CHCNetSDK.NET_DVR_GetLastError() + "##参数" + DataConvertHelper.SerializeObject(codeEntity) + "nTunnelOrder = " + nTunnelOrder + ";uXpos = " + uXpos + ";uYpos = " + uYpos);
                }
                else
                {
                    businessResult.IsSuccess = true;
                }
                // Frees the buffer whether the write succeeded or failed.
                Marshal.FreeHGlobal(structPtr);

            }
            catch (Exception ex)
            {
                // Any exception leaves the result false, and the entity is serialized into the
                // log.
                LogHelper.WriteLog("CameraBLL-OsdPrint-异常：" + ex.ToString() + "##参数" + DataConvertHelper.SerializeObject(codeEntity));
            }
            int time2 = Environment.TickCount;
            // Duration is logged only on success. For example, a start tick of 1000 and an end
            // tick of 1250 log 250 ms.
            if (businessResult.IsSuccess)
                LogHelper.WriteLog("CameraBLL-OsdPrint-成功##耗时毫秒：" + (time2 - time1) + "##参数" + DataConvertHelper.SerializeObject(codeEntity));
            return businessResult;
        }
        #endregion

        #region 大华OSD打印

        /// <summary>
        /// 大华OSD打印
        /// </summary>
        /// <param name="codeEntity"></param>
        /// <returns></returns>
        public static BusinessResultBase MelnoNexOsdPrint(CameraPrintCodeEntity codeEntity)
        {
            // Starts as a failure and is set true only when SetNewDevConfig succeeds.
            BusinessResultBase businessResult = new BusinessResultBase() { IsSuccess = false };

            // The consumer threads share the cached MelnoNexCfg, so fetching, editing and sending it
            // is done by one print at a time.
            lock (MelnoNexCfgLock)
            {
                // The Melnonex widget config is fetched while MelnoNexCfg is still the default value, that
                // is until a fetch succeeds. Every later print edits that cached copy and sends it back.
                if (MelnoNexCfg.Equals(default(NET_AV_CFG_VideoWidget)))
                {
                    // A failed fetch returns a failure without printing. Because GetConfig resets
                    // MelnoNexCfg to the default value, the next print tries the fetch again.
                    if (!GetConfig())
                    {
                        LogHelper.WriteLog("CameraBLL-OsdPrint-异常：");
                        businessResult.IsSuccess = false;
                        return businessResult;
                    }
                }

                // Clears the update flag on all 8 custom title slots, the count GetConfig
                // allocates. Without this, slots marked by earlier prints would still be flagged
                // when the cached config is sent back.
                for (int i = 0; i < 8; i++)
                {
                    MelnoNexCfg.stuCustomTitle[i].bUpdate = false;
                }
                int time1 = Environment.TickCount;
                NETClient.SetThrowErrorMessage(true);
                try
                {
                    int nTunnelOrder = 0;
                    ushort uXpos = 0;
                    ushort uYpos = 0;
                    // Parsing falls back to 0 as in the HaiKang path. A TunnelOrder of 8 or more
                    // indexes past the 8 slots, and the catch below logs it as a failure.
                    int.TryParse(ToolsSystemConfig.GetConfig().OSDConfig.TunnelOrder, out nTunnelOrder);
                    ushort.TryParse(ToolsSystemConfig.GetConfig().OSDConfig.xPos, out uXpos);
                    ushort.TryParse(ToolsSystemConfig.GetConfig().OSDConfig.yPos, out uYpos);
                    var replacedCode = BizEntityUtils.GetOsdPrintText(codeEntity);//构建打印文本内容
                    LogHelper.WriteLog($"【OSD打印dh】准备写入({codeEntity.WayBillNo})：{replacedCode}，IP:{ToolsSystemConfig.GetConfig().OSDConfig.IpAddress},nTunnelOrder:{nTunnelOrder}");

                    // Only this slot is changed, so the cached text of the other slots is sent
                    // back unchanged.
                    MelnoNexCfg.stuCustomTitle[nTunnelOrder].szText = replacedCode;
                    MelnoNexCfg.stuCustomTitle[nTunnelOrder].stuRect.nLeft = uXpos; // 左上角顶点 X 坐标，0~8191
                    MelnoNexCfg.stuCustomTitle[nTunnelOrder].stuRect.nTop = uYpos; // 左上角顶点 Y 坐标，0~8191
                    MelnoNexCfg.stuCustomTitle[nTunnelOrder].bUpdate = true; // 更新 自定义OSD 本地配置的总开关
                    MelnoNexCfg.stuCustomTitle[nTunnelOrder].bEncodeBlend = true;
                    // Sends the whole cached config for channel 0 with a 3000 ms timeout, under
                    // the same command name used to fetch it.
                    if (!NETClient.SetNewDevConfig(GlobalConfig.MelnoNexSDKUserID, 0, CFG_CMD_VIDEOWIDGET, MelnoNexCfg, typeof(NET_AV_CFG_VideoWidget), 3000))
                    {
                        // On failure the cached MelnoNexCfg keeps the new text and position. Only
                        // its update flags are cleared again at the start of the next print.
                        LogHelper.WriteLog("CameraBLL-OsdPrint-失败##参数" + DataConvertHelper.SerializeObject(codeEntity));
                    }
                    else
                    {
                        businessResult.IsSuccess = true;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("CameraBLL-OsdPrint-异常：" + ex.ToString() + "##参数" + DataConvertHelper.SerializeObject(codeEntity));
                }

                // Elapsed time is logged only on success, as in HaiKangOsdPrint.
                int time2 = Environment.TickCount;
                if (businessResult.IsSuccess)
                    LogHelper.WriteLog("CameraBLL-OsdPrint-成功##耗时毫秒：" + (time2 - time1) + "##参数" + DataConvertHelper.SerializeObject(codeEntity));
            }
            // Returned after the lock is released, so a slow upload that follows does not hold up
            // the next MelnoNex print.
            return businessResult;
        }

        /// <summary>
        /// The same command name is used both to fetch the config in GetConfig and to send it in
        /// MelnoNexOsdPrint.
        /// </summary>
        private static string CFG_CMD_VIDEOWIDGET = "VideoWidget";

        /// <summary>
        /// The default value, with null arrays, means "not fetched yet" to MelnoNexOsdPrint. A
        /// successful GetConfig replaces it with the device's config.
        /// </summary>
        private static NET_AV_CFG_VideoWidget MelnoNexCfg;
        private static readonly object MelnoNexCfgLock = new object();
        
        /// <summary>
        /// 获取摄像机OSD配置
        /// </summary>
        /// <returns></returns>
        public static bool GetConfig()
        {
            // Stays false unless GetNewDevConfig reports success, so any exception also counts as
            // a failed fetch.
            bool bLog = false;
            try
            {
                // Builds a fresh struct and sets nStructSize on it and on each nested struct. The
                // arrays get fixed sizes: 16 covers, 8 custom titles, and 2 sensors with 4
                // descriptions each. The SDK call below then fills in this struct.
                MelnoNexCfg = new NET_AV_CFG_VideoWidget();
                MelnoNexCfg.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_VideoWidget));//结构体大小

                MelnoNexCfg.stuChannelTitle.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_VideoWidgetChannelTitle));//通道名叠加OSD
                MelnoNexCfg.stuChannelTitle.stuFrontColor.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Color));//前景色
                MelnoNexCfg.stuChannelTitle.stuBackColor.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Color));//背景色
                MelnoNexCfg.stuChannelTitle.stuRect.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Rect));//区域

                MelnoNexCfg.stuTimeTitle.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_VideoWidgetTimeTitle));//时间叠加OSD
                MelnoNexCfg.stuTimeTitle.stuFrontColor.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Color));//前景色
                MelnoNexCfg.stuTimeTitle.stuBackColor.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Color));// 背景色
                MelnoNexCfg.stuTimeTitle.stuRect.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Rect));// 区域

                MelnoNexCfg.stuCovers = new NET_AV_CFG_VideoWidgetCover[16];
                for (int i = 0; i < 16; i++)//遮盖区域
                {
                    MelnoNexCfg.stuCovers[i].nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_VideoWidgetCover));//结构体大小
                    MelnoNexCfg.stuCovers[i].stuFrontColor.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Color));//前景色
                    MelnoNexCfg.stuCovers[i].stuBackColor.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Color));//背景色
                    MelnoNexCfg.stuCovers[i].stuRect.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Rect));//区域详细坐标
                }

                // The MelnoNex print path relies on these 8 slots: it clears all 8 and indexes
                // into them with TunnelOrder.
                MelnoNexCfg.stuCustomTitle = new NET_AV_CFG_VideoWidgetCustomTitle[8];
                for (int i = 0; i < 8; i++) //自定义OSD 区域
                {
                    MelnoNexCfg.stuCustomTitle[i].nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_VideoWidgetCustomTitle));//结构体大小
                    MelnoNexCfg.stuCustomTitle[i].stuFrontColor.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Color));//前景色  
                    MelnoNexCfg.stuCustomTitle[i].stuBackColor.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Color));//背景色
                    MelnoNexCfg.stuCustomTitle[i].stuRect.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Rect));//区域
                }




                MelnoNexCfg.stuSensorInfo = new NET_AV_CFG_VideoWidgetSensorInfo[2]; // 传感器信息
                for (int i = 0; i < 2; i++)
                {
                    MelnoNexCfg.stuSensorInfo[i].nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_VideoWidgetSensorInfo));
                    MelnoNexCfg.stuSensorInfo[i].stuRect.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Rect));

                    MelnoNexCfg.stuSensorInfo[i].stuDescription = new NET_AV_CFG_VideoWidgetSensorInfo_Description[4];
                    for (int j = 0; j < 4; j++)
                    {
                        MelnoNexCfg.stuSensorInfo[i].stuDescription[j].nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_VideoWidgetSensorInfo_Description));
                    }
                }

                MelnoNexCfg.stuGPSTitle.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_VideoWidgetCover)); // GPS 叠加OSD
                MelnoNexCfg.stuGPSTitle.stuFrontColor.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Color));// 前景色
                MelnoNexCfg.stuGPSTitle.stuBackColor.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Color));// 背景色
                MelnoNexCfg.stuGPSTitle.stuRect.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Rect)); // 区域

                MelnoNexCfg.stuCarNoTitle.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_VideoWidgetCover)); // 车牌 叠加OSD
                MelnoNexCfg.stuCarNoTitle.stuFrontColor.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Color));// 前景色
                MelnoNexCfg.stuCarNoTitle.stuBackColor.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Color)); // 背景色
                MelnoNexCfg.stuCarNoTitle.stuRect.nStructSize = Marshal.SizeOf(typeof(NET_AV_CFG_Rect));// 区域

                // GetNewDevConfig takes the struct through a ref object, so it is boxed here and
                // unboxed again on success.
                object retObject = MelnoNexCfg;
                // Channel 0 with a 5000 ms timeout. On any failure MelnoNexCfg is set back to the
                // default value below, so the next print fetches it again.
                bLog = NETClient.GetNewDevConfig(GlobalConfig.MelnoNexSDKUserID, 0, CFG_CMD_VIDEOWIDGET, ref retObject, typeof(NET_AV_CFG_VideoWidget), 5000);
                if (bLog)
                {
                    // Only a successful call replaces the cached config with the device's values.
                    MelnoNexCfg = (NET_AV_CFG_VideoWidget)(retObject);
                    LogHelper.WriteLog("MelnoNexNewOSD Get config success:");
                }
                else
                {
                    LogHelper.WriteLog("MelnoNexNewOSD Get config fail:" + NETClient.GetLastError());
                }
            }
            catch (NETClientExcetion exce)
            {
                // Exceptions are written only to the console, not to LogHelper. bLog stays false,
                // so the reset below still happens.
                Console.WriteLine(exce.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // Without this reset, the half-built struct from above would not equal the default
            // value, and MelnoNexOsdPrint would never fetch again.
            if (!bLog)
                MelnoNexCfg = default(NET_AV_CFG_VideoWidget);
            return bLog;
        }
        #endregion

        #region OSD上传

        /// <summary>
        /// Counts capability reads in HaiKangOsdPrint. It is never reset, so after 3 tries the
        /// device limit is not read again.
        /// </summary>
        private static int tryGetCount = 0;

        /// <summary>
        /// OSD打印缓存队列
        /// </summary>
        private static readonly List<string> OsdUploadList = new List<string>();

        /// <summary>
        /// OSD上传
        /// </summary>
        /// <param name="codeEntity"></param>
        private static BusinessResultBase OsdUpload(CameraPrintCodeEntity codeEntity)
        {
            // Builds the upload from the entity after the prefixes were removed, so the server
            // receives the shortened waybill number.
            try
            {
                // createTime takes OptTime when it is set, for example "2" + "024-…" style text as
                // given, otherwise the current local time. operTime is always the current local
                // time in the format yyyy-MM-dd HH:mm:ss. monitorHost joins the configured IP and
                // port, as in "ip:port", and opCode is the enum's number as text.
                OsdUploadRequest request = new OsdUploadRequest
                {
                    wayBillNo = codeEntity.WayBillNo,//运单号
                    orgCode = HttpTransport.ServiceConfigHelper.CurrentUserInfo.orgCode,//机构编号
                    createTime = string.IsNullOrEmpty(codeEntity.OptTime) ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") : codeEntity.OptTime,//创建时间:
                    monitorHost = $"{ToolsSystemConfig.GetConfig().OSDConfig.IpAddress}:{ToolsSystemConfig.GetConfig().OSDConfig.Port}",//监控主机
                    monitorNo = GlobalConfig.CameraCode,//监控编号
                    opCode = ((int)codeEntity.OpCodeEnum).ToString(),//操作码
                    operTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),//操作时间

                };

                HttpFacade httpFacade = new HttpFacade();
                BaseResponse<string> response = httpFacade.OsdUpload(request);

                // Only the response code "201" counts as success. Any other code, such as "200",
                // is reported as a failure with the server's code and message.
                return new BusinessResultBase() { IsSuccess = response.respcode == "201", Code = response.respcode, Msg = response.respMessage };
            }
            catch (Exception ex)
            {
                // A failed request or a null response ends here and returns the exception message.
                LogHelper.WriteLog("CameraBLL-OsdUpload-异常：" + ex.ToString() + "##参数" + DataConvertHelper.SerializeObject(codeEntity));
                return new BusinessResultBase() { IsSuccess = false, Msg = ex.Message };
            }
            
        }

        #endregion

        #endregion



    }
}
