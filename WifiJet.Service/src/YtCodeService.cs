/*
 * Turns the byte stream coming back from an inkjet printer into waybill print results, printer
 * identity, consumable reports and fault codes, and forwards them to a monitoring gateway over
 * HTTP. Received bytes pile up in a shared buffer, and each parser looks for its own frame header,
 * decodes that frame and cuts it out of the buffer. Waybills are recorded through SqlHelper when
 * sent and again when the printer confirms them. A timer later uploads the stored rows in one
 * batch and then deletes them or marks them as failed. Every upload needs the printer
 * configuration frame to have arrived first, since brand, model, serial and IP come from it.
 */
using common;
using global::BizEntity;
using global::Global;
using HttpTransport;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Timers;
using WifiJet.Core;
using NORRAREL.Automation.Model.HttpModel;

namespace WifiJet.Service
{
    /// <summary>
    /// 运单号服务
    /// </summary>
    public static class YtCodeService
    {
        /// <summary>
        /// Bytes received but not yet consumed. They persist across ReceiveData calls, so a frame
        /// split over several packets can still be parsed, and each parser removes only the frame
        /// it decoded.
        /// </summary>
        private static List<byte> _receiveBytes;

        /// <summary>
        /// Periodic upload timer created in InitTask. Timer_Tick also locks on this object so that
        /// only one tick runs at a time.
        /// </summary>
        private static Timer _timer;

        private static log4net.ILog _log;

        /// <summary>
        /// Printer identity as (brand, model, serial, IP), in the order GetConfig builds it. It
        /// stays null until a configuration frame is parsed, and until then every upload path
        /// returns without posting.
        /// </summary>
        private static Tuple<string, string, string, string> _penmaConfig;

        /// <summary>
        /// 初始化：建表，接上喷码机服务（WifiJetService）发出的单号和喷码机的返回，开启定时上传
        /// </summary>
        public static void Init()
        {
            // The database is set up before the event handlers are attached, because those
            // handlers write to it straight away.
            SqlHelper.Init();
            WifiJetService.SendCode += WifiJetService_SendCode;
            WifiJetService.ReceiveData += WifiJetService_ReceiveData;
            InitTask();
        }

        /// <summary>
        /// Records each waybill sent to the printer, so that the later confirmation and the timer
        /// upload can find it.
        /// </summary>
        private static void WifiJetService_SendCode(string norrarelCode, string pcode)
        {
            //主要服务【向喷码机发送运单号】
            SqlHelper.SendCodeToPenma(norrarelCode, pcode);
        }

        /// <summary>
        /// Appends the incoming bytes and strips any heartbeat. It then tries each frame type in a
        /// fixed order: print result, configuration, consumables, error. Each parser returns null
        /// when its header or terminator has not arrived yet, which leaves the bytes buffered for
        /// the next call.
        /// </summary>
        public static void WifiJetService_ReceiveData(byte[] bytes)
        {
            YtCodeService._log.Info("收到原始数据：" + BitConverter.ToString(bytes));
            try
            {
                YtCodeService._receiveBytes.AddRange(bytes);
                // The bool result is not used; the call only removes a heartbeat so that it cannot
                // be mistaken for the configuration frame that shares its header prefix.
                YtCodeService.TpcHealthCheck();
                YtCodeService._log.Info("缓存大小：" + YtCodeService._receiveBytes.Count + " byte");
                Tuple<string, string, DateTime> norrarelCode = YtCodeService.GetNorrarelCode();
                if (norrarelCode != null)
                {
                    // The printer is acknowledged for any parsed print-result frame. The
                    // placeholder code below is still acknowledged and logged but is not written
                    // to the database.
                    WifiJetService.SendReceiveSuccess();
                    if (norrarelCode.Item1 != "TY0000000000")
                        SqlHelper.ReceiveData(norrarelCode.Item1, norrarelCode.Item3.ToString("yyyy-MM-dd HH:mm:ss"));
                    string message = string.Format("获得喷码单号返回结果：{0}----{1}----{2}", norrarelCode.Item1, norrarelCode.Item2, norrarelCode.Item3);
                    YtCodeService._log.Info(message);
                    MyDebug.WriteLine(message);
                }
                // When a configuration frame is present it replaces the identity used by every
                // later upload.
                Tuple<string, string, string, string> config = YtCodeService.GetConfig();
                if (config != null)
                {
                    YtCodeService._penmaConfig = config;
                    YtCodeService._log.Info("获得喷码机配置：" + config.Item1 + "----" + config.Item2 + "----" + config.Item3 + "----" + config.Item4);
                }
                ConsumablesUpload consumables = YtCodeService.GetConsumables();
                if (consumables != null)
                {
                    YtCodeService._log.Info("喷码机耗材上传" + JsonConvert.SerializeObject(consumables));
                    YtCodeService.PostConsumables(consumables);
                }
                ErrorUpload errorUpload = YtCodeService.GetErrorUpload();
                if (errorUpload != null)
                {
                    // The error frame has already been removed from the buffer by GetErrorUpload,
                    // so a fault that arrives before any configuration is dropped, and the return
                    // also skips logging.
                    if (YtCodeService._penmaConfig == null)
                        return;
                    var data = new
                    {
                        faultCode = errorUpload.ErrorCode.ToString() + (string)null,
                        compMac = GlobalConfig.LocalMac,
                        ip = YtCodeService._penmaConfig.Item4,
                        modelNo = YtCodeService._penmaConfig.Item2,
                        serialNo = YtCodeService._penmaConfig.Item3,
                        brand = YtCodeService._penmaConfig.Item1
                    };
                    YtCodeService.PostData("/Norrarel_MonitorGateway/inkJetPrinter/addFaultCode", new[]
                    {
            data
                    });
                    YtCodeService._log.Info(string.Format("喷码机错误编号上传{0}", errorUpload.ErrorCode));
                }
            }
            catch (Exception ex)
            {
                // Any parse exception, for example an index beyond a truncated frame, throws away
                // the whole buffer so that later frames are not parsed from a bad position.
                YtCodeService._receiveBytes.Clear();
                YtCodeService._log.Error("喷码机 WifiJetService_ReceiveData error", ex);
            }
        }

        /// <summary>
        /// Finds the first full nine-byte heartbeat frame anywhere in the buffer and removes it,
        /// logging once. Only one heartbeat is removed per call.
        /// </summary>
        private static bool TpcHealthCheck()
        {
            int heartbeatIndex = ByteMore.IndexOf(YtCodeService._receiveBytes.ToArray(), new byte[9]
            {
        22,
        42,
        1,
        2,
        80,
        83,
        83,
        9,
        13
            }, 0);
            if (heartbeatIndex != -1)
            {
                YtCodeService._log.Info("TCP心跳");
                YtCodeService._receiveBytes.RemoveRange(heartbeatIndex, 9);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The interval is read from configuration in milliseconds and falls back to 60000 when the
        /// setting does not parse as an integer. AutoReset makes the timer fire again and again.
        /// </summary>
        private static void InitTask()
        {
            int result;
            if (int.TryParse(YtCodeServiceConfig.Default.TaskInterval, out result))
                YtCodeService._timer = new Timer(result);
            else
                YtCodeService._timer = new Timer(60000.0);
            YtCodeService._timer.Elapsed += new ElapsedEventHandler(YtCodeService.Timer_Tick);
            YtCodeService._timer.AutoReset = true;
            YtCodeService._timer.Enabled = true;
        }

        /// <summary>
        /// Maps every solvent and ink change record to string values with a timestamp. It adds the
        /// power-on and power-off levels and the printer identity, then posts them as a one-element
        /// array.
        /// </summary>
        private static void PostConsumables(ConsumablesUpload consumables)
        {
            if (YtCodeService._penmaConfig == null)
                return;
            ConsumablesReq data = new ConsumablesReq()
            {
                ChangeInk = consumables.InkItems.Select<ConsumablesItem, ChangeItem>(sourceItem => new ChangeItem()
                {
                    ChangeBeforeLeft = sourceItem.Before.ToString() + (string)null,
                    ChangeAfterLeft = sourceItem.After.ToString() + (string)null,
                    ChangeTime = sourceItem.TimeMap.GetTimeStamp()
                }).ToArray<ChangeItem>(),
                ChangeSolution = consumables.SolventItems.Select<ConsumablesItem, ChangeItem>(sourceItem => new ChangeItem()
                {
                    ChangeBeforeLeft = sourceItem.Before.ToString() + (string)null,
                    ChangeAfterLeft = sourceItem.After.ToString() + (string)null,
                    ChangeTime = sourceItem.TimeMap.GetTimeStamp()
                }).ToArray<ChangeItem>(),
                CompMac = GlobalConfig.LocalMac,
                Ip = YtCodeService._penmaConfig.Item4,
                ModelNo = YtCodeService._penmaConfig.Item2,
                SerialNo = YtCodeService._penmaConfig.Item3,
                Brand = YtCodeService._penmaConfig.Item1,
                PowerOffInkLeft = consumables.DownInkRemaining.ToString() + string.Empty,
                PowerOnInkLeft = consumables.StartInkRemaining.ToString() + string.Empty,
                PowerOnSolutionLeft = consumables.StartSolventRemaining.ToString() + string.Empty,
                PowerOffSolutionLeft = consumables.DownSolventRemaining.ToString() + string.Empty,
                PowerOnTime = consumables.InkSupplyStartTime,
                PowerOffTime = consumables.DownTime
            };
            YtCodeService.PostData("/Norrarel_MonitorGateway/inkJetPrinter/addConsumables", new ConsumablesReq[1]
            {
        data
            });
        }

        /// <summary>
        /// The gateway address is rebuilt from the monitor settings on every call. The JSON body is
        /// posted with a 10000 ms timeout.
        /// </summary>
        private static void PostData(string url, object value)
        {
            string baseUrl = "http://" + ToolsSystemConfig.GetConfig((string)null).MonitorConfig.MonitorIP + ":" + ToolsSystemConfig.GetConfig((string)null).MonitorConfig.MonitorPort;
            string body = JsonConvert.SerializeObject(value);
            int num = HttpHelper.HttpPost<object>(baseUrl + url, body, 10000).isSuccess ? 1 : 0;
        }

        private static void Timer_Tick(object sender, ElapsedEventArgs e)
        {
            YtCodeService._log.Info("Timer_Tick启动");
            // Elapsed can run on pool threads while an earlier tick is still uploading. TryEnter
            // makes an overlapping tick return at once instead of waiting.
            if (!System.Threading.Monitor.TryEnter(YtCodeService._timer))
                return;
            try
            {
                YtCodeService._log.Info("后台开始处理任务 Timer_Tick");
                if (YtCodeService._penmaConfig == null)
                {
                    YtCodeService._log.Info("没有上传配置，无法后续操作");
                }
                else
                {
                    DataTable upEntity = SqlHelper.GetUpEntity();
                    // These early returns still go through the finally block, so the lock is
                    // always released.
                    if (upEntity.Rows.Count == 0)
                        return;
                    if (YtCodeServiceConfig.Default.CloseUpValue == "1")
                        return;
                    List<object> objectList = new List<object>();
                    foreach (DataRow dataRow in upEntity.Rows)
                    {
                        string receiveTime = string.Empty + dataRow["ReceiveTIme"];
                        dynamic expando = (dynamic)new ExpandoObject();
                        expando.waybillNo = (string.Empty + dataRow["NorrarelCode"]);
                        expando.sendTime = (string.Empty + dataRow["SendTime"]);
                        expando.printTime = (string.Empty + dataRow["ReceiveTime"]);
                        expando.realNo = (string.Empty + dataRow["RealCode"]);
                        // A row counts as printed ("1") only when the printer's confirmation has
                        // filled in its receive time.
                        expando.printStatus = (string.IsNullOrEmpty(receiveTime) ? "0" : "1");
                        expando.compMac = GlobalConfig.LocalMac;
                        expando.serialNo = YtCodeService._penmaConfig.Item3;
                        expando.brand = YtCodeService._penmaConfig.Item1;
                        expando.ip = YtCodeService._penmaConfig.Item4;
                        expando.modelNo = YtCodeService._penmaConfig.Item2;
                        objectList.Add((object)expando);
                    }
                    string url = "/Norrarel_MonitorGateway/inkJetPrinter/addPrinter";
                    string baseUrl = "http://" + ToolsSystemConfig.GetConfig((string)null).MonitorConfig.MonitorIP + ":" + ToolsSystemConfig.GetConfig((string)null).MonitorConfig.MonitorPort;
                    string content = JsonConvert.SerializeObject(objectList);
                    BaseResponse<object> baseResponse = HttpHelper.HttpPost<object>(baseUrl + url, content, 10000);
                    YtCodeService._log.Info("上传结果：" + JsonConvert.SerializeObject(baseResponse));
                    // The ids come from the same table that was uploaded, so success deletes
                    // exactly the rows that were sent, and failure marks those same rows through
                    // SetError.
                    EnumerableRowCollection<int> ids = upEntity.AsEnumerable().Select<DataRow, int>(row => Convert.ToInt32(row["id"]));
                    if (baseResponse.isSuccess)
                        SqlHelper.DeleteById(ids.ToArray<int>());
                    else
                        SqlHelper.SetError(ids);
                }
            }
            catch (Exception ex)
            {
                YtCodeService._log.Error("Timer_Tick error", ex);
                YtCodeService._log.Info("Timer_Tick Exception");
            }
            finally
            {
                System.Threading.Monitor.Exit(YtCodeService._timer);
                YtCodeService._log.Info("Timer_Tick finally");
            }
        }

        /// <summary>
        /// Parses a print-result frame into (code, marked text, print time). The byte just before
        /// the terminator holds the whole frame length, and that many bytes are removed counting
        /// from the header.
        /// </summary>
        private static Tuple<string, string, DateTime> GetNorrarelCode()
        {
            byte[] buffer = YtCodeService._receiveBytes.ToArray();
            int start = ByteMore.IndexOf(buffer, new byte[6]
            {
        22,
        42,
        1,
        2,
        80,
        86
            }, 0);
            if (start == -1)
            {
                YtCodeService._log.Info("wifijet start not found");
                return null;
            }
            int end = ByteMore.IndexOf(buffer, new byte[1]
            {
        13
            }, start);
            if (end == -1)
            {
                YtCodeService._log.Info("wifijet end not found");
                return null;
            }
            // If a second terminator follows exactly two bytes later, the later one is taken as
            // the frame end, so that the earlier 13 is treated as frame content.
            int nextEnd = ByteMore.IndexOf(buffer, new byte[1]
            {
        13
            }, end + 1);
            if (nextEnd - end == 2)
                end = nextEnd;
            byte length = buffer[end - 1];
            byte[] frame = new byte[length];
            Array.Copy(buffer, start, frame, 0, length);
            // The code length is stored as two decimal digit values. For example, bytes 1 and 2
            // give 1*10+2 = 12 ASCII bytes, read starting at offset 10.
            int codeLength = frame[8] * 10 + frame[9];
            byte[] codeBytes = new byte[codeLength];
            Array.Copy(frame, 10, codeBytes, 0, codeLength);
            string code = Encoding.ASCII.GetString(codeBytes);
            // After marker 241 come a two-digit length, that many ASCII bytes, and then 10 ASCII
            // digits holding the timestamp. If the marker is missing, the frame is removed from
            // the buffer.
            int markerIndex = ByteMore.IndexOf(frame, new byte[1]
            {
        241
            }, 0);
            if (markerIndex == -1)
            {
                YtCodeService._receiveBytes.RemoveRange(start, length);
                return null;
            }
            int markedLength = frame[markerIndex + 1] * 10 + frame[markerIndex + 2];
            byte[] markedBytes = new byte[markedLength];
            Array.Copy(frame, markerIndex + 3, markedBytes, 0, markedLength);
            string markedText = Encoding.ASCII.GetString(markedBytes);
            byte[] timeBytes = new byte[10];
            Array.Copy(frame, markerIndex + 3 + markedLength, timeBytes, 0, timeBytes.Length);
            // The ten ASCII digits are parsed as a number and converted with GetDateTime.
            DateTime dateTime = Convert.ToInt64(Encoding.ASCII.GetString(timeBytes)).GetDateTime();
            YtCodeService._receiveBytes.RemoveRange(start, length);
            return Tuple.Create<string, string, DateTime>(code, markedText, dateTime);
        }

        /// <summary>
        /// Parses a configuration frame into (brand, model, serial, IP). Brand, model and serial
        /// each follow a marker byte (241, 243, 245) plus a two-digit length. The IP follows marker
        /// 247 as four raw bytes.
        /// </summary>
        public static Tuple<string, string, string, string> GetConfig()
        {
            byte[] buffer = YtCodeService._receiveBytes.ToArray();
            int start = ByteMore.IndexOf(buffer, new byte[6]
            {
        22,
        42,
        1,
        2,
        80,
        83
            }, 0);
            if (start == -1)
                return null;
            int end = ByteMore.IndexOf(buffer, new byte[1]
            {
        13
            }, start);
            if (end == -1 && end < start)
                return null;
            // When the buffer reaches it, position 53 is checked for a terminator there, and that
            // position is used as the frame end in place of the first 13 found.
            if (buffer.Length > start + 53 && buffer[start + 53] == 13)
                end = start + 53;
            byte length = buffer[end - 1];
            // A length of 9 means a heartbeat with the same prefix was matched. It is removed and
            // the search starts again recursively, so consecutive heartbeats are all skipped.
            if (length == 9)
            {
                YtCodeService._receiveBytes.RemoveRange(start, length);
                return YtCodeService.GetConfig();
            }
            byte[] frame = new byte[length];
            Array.Copy(buffer, start, frame, 0, length);
            int brandIndex = ByteMore.IndexOf(frame, new byte[1]
            {
        241
            }, 0);
            int brandLength = frame[brandIndex + 1] * 10 + frame[brandIndex + 2];
            byte[] brandBytes = new byte[brandLength];
            Array.Copy(frame, brandIndex + 3, brandBytes, 0, brandLength);
            int modelIndex = ByteMore.IndexOf(frame, new byte[1]
            {
        243
            }, 0);
            int modelLength = frame[modelIndex + 1] * 10 + frame[modelIndex + 2];
            byte[] modelBytes = new byte[modelLength];
            Array.Copy(frame, modelIndex + 3, modelBytes, 0, modelLength);
            int serialIndex = ByteMore.IndexOf(frame, new byte[1]
            {
        245
            }, 0);
            int serialLength = frame[serialIndex + 1] * 10 + frame[serialIndex + 2];
            byte[] serialBytes = new byte[serialLength];
            Array.Copy(frame, serialIndex + 3, serialBytes, 0, serialLength);
            int ipIndex = ByteMore.IndexOf(frame, new byte[1]
            {
        247
            }, 0);
            int ipLength = 4;
            byte[] ipBytes = new byte[ipLength];
            Array.Copy(frame, ipIndex + 1, ipBytes, 0, ipLength);
            string brand = Encoding.ASCII.GetString(brandBytes);
            string model = Encoding.ASCII.GetString(modelBytes);
            string serial = Encoding.ASCII.GetString(serialBytes);
            string ip = string.Join<byte>(".", ipBytes);
            YtCodeService._receiveBytes.RemoveRange(start, length);
            return Tuple.Create<string, string, string, string>(brand, model, serial, ip);
        }

        /// <summary>
        /// Reads two bytes as a big-endian integer and returns 0 for any input that is not exactly
        /// two bytes long. For example, 0x01,0x2C becomes "012C", then "12C" after trimming, which
        /// is 300. The all-zero case returns early because trimming would leave an empty string.
        /// </summary>
        private static int Bytes2Int(params byte[] bs)
        {
            if (bs.Length != 2)
                return 0;
            if (bs[0] == 0 && bs[1] == 0)
                return 0;
            return bs[0] == 0 && bs[1] == 0 ? 0 : Convert.ToInt32("0x" + string.Join("", bs.Select<byte, string>(fx => fx.ToString("X2"))).TrimStart('0'), 16);
        }

        /// <summary>
        /// Parses a consumables frame at fixed offsets: two ten-digit times at +7 and +18, four
        /// two-byte levels from +29, and a solvent record count at +41. Each following record is 15
        /// bytes: an index, a two-byte before value, a two-byte after value, and ten time digits.
        /// </summary>
        public static ConsumablesUpload GetConsumables()
        {
            ConsumablesUpload consumables = new ConsumablesUpload();
            byte[] buffer = YtCodeService._receiveBytes.ToArray();
            int start = ByteMore.IndexOf(buffer, new byte[6]
            {
        22,
        42,
        1,
        2,
        80,
        84
            }, 0);
            if (start == -1)
                return null;
            int end = ByteMore.IndexOf(buffer, new byte[1]
            {
        13
            }, start);
            if (end == -1 && end < start)
                return null;
            int frameLength = end - start;
            byte[] startTimeBytes = new byte[10];
            Array.Copy(buffer, start + 7, startTimeBytes, 0, startTimeBytes.Length);
            // Joining the decimal value of each byte builds the number only when every byte holds
            // a single digit value. The result is then multiplied by 1000.
            long startTime = Convert.ToInt64(string.Join<byte>("", startTimeBytes)) * 1000L;
            byte[] downTimeBytes = new byte[10];
            Array.Copy(buffer, start + 18, downTimeBytes, 0, downTimeBytes.Length);
            long downTime = Convert.ToInt64(string.Join<byte>("", downTimeBytes)) * 1000L;
            int startSolvent = YtCodeService.Bytes2Int(buffer[start + 29], buffer[start + 30]);
            int downSolvent = YtCodeService.Bytes2Int(buffer[start + 32], buffer[start + 33]);
            int startInk = YtCodeService.Bytes2Int(buffer[start + 35], buffer[start + 36]);
            int downInk = YtCodeService.Bytes2Int(buffer[start + 38], buffer[start + 39]);
            consumables.InkSupplyStartTime = startTime;
            consumables.DownTime = downTime;
            consumables.StartSolventRemaining = startSolvent;
            consumables.DownSolventRemaining = downSolvent;
            consumables.StartInkRemaining = startInk;
            consumables.DownInkRemaining = downInk;
            byte solventCount = buffer[start + 41];
            consumables.SolventItems = new List<ConsumablesItem>();
            if (solventCount != 0)
            {
                for (int i = 0; i < solventCount; ++i)
                {
                    ConsumablesItem consumablesItem = new ConsumablesItem();
                    byte[] record = new byte[15];
                    Array.Copy(buffer, start + 42 + i * record.Length, record, 0, record.Length);
                    consumablesItem.Index = record[0];
                    consumablesItem.Before = YtCodeService.Bytes2Int(record[1], record[2]);
                    consumablesItem.After = YtCodeService.Bytes2Int(record[3], record[4]);
                    consumablesItem.TimeMap = Convert.ToInt64(string.Join<byte>("", record.Skip<byte>(5))).GetDateTime();
                    consumables.SolventItems.Add(consumablesItem);
                }
            }
            // The ink count comes right after the solvent records. For example, two solvent
            // records put the ink count at +72 and the first ink record at +73.
            byte inkCount = buffer[start + solventCount * 15 + 42];
            consumables.InkItems = new List<ConsumablesItem>();
            if (inkCount != 0)
            {
                for (int i = 0; i < inkCount; ++i)
                {
                    ConsumablesItem consumablesItem = new ConsumablesItem();
                    byte[] record = new byte[15];
                    Array.Copy(buffer, start + 43 + i * record.Length + solventCount * 15, record, 0, record.Length);
                    consumablesItem.Index = record[0];
                    consumablesItem.Before = YtCodeService.Bytes2Int(record[1], record[2]);
                    consumablesItem.After = YtCodeService.Bytes2Int(record[3], record[4]);
                    consumablesItem.TimeMap = Convert.ToInt64(string.Join<byte>("", record.Skip<byte>(5))).GetDateTime();
                    consumables.InkItems.Add(consumablesItem);
                }
            }
            // One is added so that the terminator byte is removed together with the frame.
            int removeCount = frameLength + 1;
            YtCodeService._receiveBytes.RemoveRange(start, removeCount);
            return consumables;
        }

        /// <summary>
        /// The fault code is the single byte right after the six-byte header. Everything from the
        /// header through the first terminator is removed.
        /// </summary>
        public static ErrorUpload GetErrorUpload()
        {
            ErrorUpload errorUpload = new ErrorUpload();
            byte[] buffer = YtCodeService._receiveBytes.ToArray();
            int start = ByteMore.IndexOf(buffer, new byte[6]
            {
        22,
        42,
        1,
        2,
        80,
        69
            }, 0);
            if (start == -1)
                return null;
            int end = ByteMore.IndexOf(buffer, new byte[1]
            {
        13
            }, start);
            if (end == -1 && end < start)
                return null;
            int count = end - start + 1;
            errorUpload.ErrorCode = buffer[start + 6];
            YtCodeService._receiveBytes.RemoveRange(start, count);
            return errorUpload;
        }

        /// <summary>
        /// The buffer and logger are created before any member runs, so ReceiveData can append even
        /// if Init has not been called.
        /// </summary>
        static YtCodeService()
        {
            YtCodeService._receiveBytes = new List<byte>();
            YtCodeService._log = log4net.LogManager.GetLogger(typeof(YtCodeService));
        }
    }
}
