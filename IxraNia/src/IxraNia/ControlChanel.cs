/*
 * Runs the control connection to a camera over TCP. Outgoing commands are built as a 12-byte
 * header plus a body and sent through the async client. Incoming replies are reassembled from the
 * received byte stream, and each complete frame is dispatched by command. TryGetParameter and
 * TrySetParameter encode requests. The client's GetValueEvent feeds TransData, which joins or
 * splits TCP chunks into whole frames using the body length in the header and hands each frame to
 * FrameArrived. FrameArrived decodes the body, stores values in ParameterModel or raises the
 * public handlers, and reports camera error codes. Reassembly state lives in fields shared across
 * calls, so chunks must be fed in stream order.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tools;

namespace IxraNia
{
    /// <summary>
    /// One instance owns one TCP client to one host and port. All reply values land in the single
    /// ParameterModel, so callers request a value with TryGetParameter and read it from
    /// ParameterModel only after the reply has been processed.
    /// </summary>
    public class ControlChanel
    {
        #region Variables

        /// <summary>
        /// 获取速度标定的结果、
        /// </summary>
        public EventHandler<VelocityAlgResult> GetVelocityAlgResult;
        //正常启动相机
        public EventHandler CStartCamera;
        //控制器的异常信息
        public EventHandler<string> ControlErrorMes;
        //更新控制状态
        public EventHandler<bool> UpdateControlState;
        //更新相机状态的信息
        public EventHandler<DateTime> UpdateCameraTime;
        //更新相机状态信息
        public EventHandler<UpdateContent> UpdateCameraStatus;
        //获取标定算法状态
        public EventHandler<ushort> GetAlgCalibState;
        //获取标定文件
        public event GetCalibFileHandler GetCalibFile;
        //控制用Socket
        private Tools.QUALETRAAsyncTCPClient client = null;
        //有关参数
        public CameraParameter ParameterModel = null;
        //锁定时间
        public static readonly object objLock = new object();
        //获取zynq的最初时间
        readonly static DateTime dtZynqDefault = new DateTime(1970, 1, 1);
        //相机时间是否OK
        public bool CameraTimeIsOk = false;
        //相机的IP地址和端口号
        string m_hostName = "";    // default
        /// <summary>
        /// Host and port are stored by the constructor and used only by Start, so changing them
        /// requires a new instance.
        /// </summary>
        int m_Port = 0;             // default            
        //数据包长
        private UInt32 PackCount = 0;
        //接受数据的长
        private UInt32 receiveCount = 0;
        /// <summary>
        /// Reassembly buffer for one frame, header included. It is sized in InitArray and grown
        /// with Array.Resize whenever a frame would not fit, so its length only ever increases.
        /// </summary>
        private byte[] DataBuffer = null;
        /// <summary>
        /// True while a header has been seen and the rest of that frame is still being collected.
        /// While it is true, chunks are appended to DataBuffer instead of being checked for a new
        /// header.
        /// </summary>
        private Boolean HasHead = false;
        //不足以判断包头的残留数据，等待与下一次数据拼接
        private byte[] pendingHead = new byte[0];

        /// <summary>
        /// Receives the calibration file bytes without the 6-byte prefix, together with the file
        /// kind the camera echoed back.
        /// </summary>
        public delegate void GetCalibFileHandler(byte[] data, WZ_DATACHAN_CMD fileCmd);

        #endregion

        #region Constructor

        /// <summary>
        /// Only prepares state and wires the client callbacks; no connection is made until Start is
        /// called.
        /// </summary>
        public ControlChanel(string hostName, int port, string version)
        {
            // Runs before anything else, so DataBuffer exists before the client can deliver data.
            InitArray(version);
            ParameterModel = new CameraParameter();
            client = new QUALETRAAsyncTCPClient();//创建客户端
            m_hostName = hostName;
            m_Port = port;
            // Every received chunk goes through TransData, which is the only path into
            // FrameArrived.
            client.GetValueEvent += new QUALETRAAsyncTCPClient.GetValueEventHandler(TransData);
            // Connection up and down changes are forwarded unchanged through UpdateControlState.
            client.UpdateNetStateEvent += new QUALETRAAsyncTCPClient.UpdateNetStateEventHandler(UpdateState);
            client.HintEvent += Client_HintEvent;
        }

        #endregion
        #region Start and Stop

        /// <summary>
        /// 启动
        /// </summary>
        public void Start()
        {
            // The third argument is passed as false; its meaning belongs to the client library.
            client.AsynConnect(m_hostName, m_Port, false);
        }

        /// <summary>
        /// Informational messages from the client go only to the log, tagged with the channel name.
        /// </summary>
        private void Client_HintEvent(string hintInfo, string ip)
        {
            Log3DCamera.LogInfo($"controlChannel:{hintInfo}");
        }

        private void UpdateState(Boolean state, string ip)
        {
            UpdateControlState?.Invoke(this, state);
        }

        /// <summary>
        /// The flag is copied into the client's reconnect setting before the socket is closed, so
        /// it governs what the client does after this close. Afterwards client is null:
        /// TryGetParameter and TrySetParameter then send nothing, and only a new instance creates
        /// another client.
        /// </summary>
        public void Close(Boolean flag = true)
        {
            if (client != null)
            {
                client.IsNeedReconnected = flag;
                client.Close(false);
                client = null;
            }

        }

        #endregion

        #region Private Methods

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitArray(string version)
        {

            // Starts at five bytes per pixel of the configured camera size. Larger frames still
            // fit, because TransData resizes the buffer when needed.
            DataBuffer = new byte[PritaRel.Global.CameraWidth * PritaRel.Global.CameraHeight * 5];
        }

        /// <summary>
        /// Receives exactly one complete frame from TransData. Bytes 0–11 are the header, and the
        /// rest is the body. For most commands, body[0] is a result code and the payload starts at
        /// body[1].
        /// </summary>
        private void FrameArrived(byte[] dataReceive, uint length)
        {
            var output = dataReceive;
            #region Processing Protocol

            WZ_PROTOCOL_HEAD head = StructHelper.ByteToStruct<WZ_PROTOCOL_HEAD>(output);
            // Frames whose header magic is not "WZIP" are dropped silently, before any decoding.
            string magic = new string(head.SzMagic);
            if (magic != "WZIP") return;
            try
            {
                WZ_CTRLCHAN_CMD cmdId = (WZ_CTRLCHAN_CMD)head.CmdId;
                // The body is everything after the 12-byte header. A body shorter than a case
                // reads throws, and the catch at the end logs it.
                byte[] data = output.Skip(12).ToArray();
                //错误代码不为0就不处理
                if (data[0] == (byte)WZ_ERROR_CODE.WZ_ERR_SUCCESS || cmdId == WZ_CTRLCHAN_CMD.WZ_eUpgradeCamFirmware)
                {
                    switch (cmdId)
                    {
                        case WZ_CTRLCHAN_CMD.WZ_eGetLaserState:
                            this.ParameterModel.LaserState = (WZ_LASER_STATE)data[1];
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetRunningMode:
                            this.ParameterModel.RunningMode = (WZ_RUNNING_MODE)data[1];
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetExposureTime:
                            // Multi-byte values arrive big-endian and are swapped to host order
                            // after BitConverter reads them. For example, bytes 00 00 01 F4 become
                            // 500.
                            this.ParameterModel.ExposureTime = (UInt32)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 1));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetDigitalGain:
                            this.ParameterModel.DigitalGain = (UInt32)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 1));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetAnalogGain:
                            this.ParameterModel.AnalogGain = (UInt32)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 1));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetROI:
                            // The ROI arrives as four 16-bit big-endian values at body offsets 1,
                            // 3, 5 and 7: x offset, y offset, width, height. Each value is swapped
                            // as Int16 and cast back, so a value such as 0x8000 keeps its bit
                            // pattern.
                            this.ParameterModel.Offset_x = (UInt16)IPAddress.NetworkToHostOrder((Int16)BitConverter.ToUInt16(data, 1));
                            this.ParameterModel.Offset_y = (UInt16)IPAddress.NetworkToHostOrder((Int16)BitConverter.ToUInt16(data, 3));
                            this.ParameterModel.Width = (UInt16)IPAddress.NetworkToHostOrder((Int16)BitConverter.ToUInt16(data, 5));
                            this.ParameterModel.Height = (UInt16)IPAddress.NetworkToHostOrder((Int16)BitConverter.ToUInt16(data, 7));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetFrameRate:
                            this.ParameterModel.FrameRate = (UInt32)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 1));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGrabberStatus:
                            this.ParameterModel.GrabberStatus = (WZ_CAMERA_GRABBER)data[1];
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetTriggerMode:
                            this.ParameterModel.TrigerMode = (WZ_CAMERA_TRIGERMODE)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 1));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetErrAlgIMG:
                            this.ParameterModel.AlgErrorImg = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 1));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetLoglevel:
                            this.ParameterModel.Log_Level = (LOG_LEVEL)data[1];
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eSetRunningMode:
                            WZ_RUNNING_MODE mode = (WZ_RUNNING_MODE)data[1];
                            // A set-running-mode reply raises the velocity result only for the two
                            // velocity calibration modes. The result payload is the body after the
                            // mode byte, and the handler runs asynchronously through BeginInvoke.
                            if (mode == WZ_RUNNING_MODE.RM_eCalibrationMode_Velocity || mode == WZ_RUNNING_MODE.RM_eCalibrationMode_VelocityCorrect)
                            {
                                GetVelocityAlgResult?.BeginInvoke(this, new VelocityAlgResult(data.Skip(2).ToArray(), mode), null, null);
                            }
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_Get_TimeSpan:
                            // This reply makes the host immediately post its current UTC time back
                            // to the camera through LockTime.
                            LockTime();
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_GET_CamTimeSpan:
                            long days, ticks;
                            // Whole seconds are at body offsets 1–8 and nanoseconds at 9–16. Both
                            // are read in host byte order, matching how LockTime writes them.
                            days = BitConverter.ToInt64(data, 1);
                            ticks = BitConverter.ToInt64(data, 9);
                            var timeTemp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                            // The camera counts from 1970-01-01 UTC, and the result is converted
                            // to local time so it can be compared with local DateTime.Now. For example,
                            // seconds=0 and nanoseconds=5,000,000 give 1970-01-01 00:00:00.005 UTC.
                            timeTemp = timeTemp.AddSeconds(days);
                            // Integer division drops everything below a millisecond, so 5,999,999
                            // ns counts as 5 ms.
                            var cameraTime = timeTemp.AddMilliseconds(ticks / 1000000).ToLocalTime();
                            timeTemp = DateTime.Now;
                            // A gap of 50 ms or more in either direction counts as drift. 49.9 ms
                            // is accepted, and 50 ms triggers a resync. A resync marks the time as
                            // not OK and posts the host time again, so the next reply can confirm
                            // it.
                            if (Math.Abs(timeTemp.Subtract(cameraTime).TotalMilliseconds) >= 50)
                            {
                                CameraTimeIsOk = false;//需要重新锁定相机的时间
                                LockTime();
                                Log3DCamera.LogInfo(
                                    string.Concat("Lock camera time: cameraTime:", cameraTime.ToString("yyyy - MM - dd HH: mm:ss.fff"),
                                    ",now:", DateTime.Now.ToString("yyyy - MM - dd HH: mm:ss.fff")));
                            }
                            else
                            {
                                CameraTimeIsOk = true;
                                Log3DCamera.LogInfo(
                                    string.Concat("cameraTime:", cameraTime.ToString("yyyy - MM - dd HH: mm:ss.fff"),
                                    ",now:", DateTime.Now.ToString("yyyy - MM - dd HH: mm:ss.fff")));
                            }
                            // Listeners get the camera time whether or not it was in range.
                            UpdateCameraTime?.Invoke(this, cameraTime);
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eUpgradeCamFirmware:
                            try
                            {
                                // In this reply body[0] is the boot type and body[1] is the
                                // upgrade status, which is why this command skips the success
                                // check.
                                WZ_UPDATE_STATUS status = (WZ_UPDATE_STATUS)data[1];
                                Bootype bootype = (Bootype)data[0];
                                UpdateCameraStatus?.Invoke(this, new UpdateContent(status, bootype));
                            }
                            catch (Exception ex)
                            {
                                Log3DCamera.LogError(ex.ToString());
                            }
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetAlgCalibFile:
                            // Body layout: byte 1 is the file kind, bytes 2–5 are a big-endian
                            // length, and the file starts at byte 6. The file is delivered only
                            // when the body is exactly 6 + length bytes. For example, length 1000
                            // needs a 1006-byte body. Otherwise only the body size is printed.
                            WZ_DATACHAN_CMD cmd = (WZ_DATACHAN_CMD)data[1];
                            Console.WriteLine($"获取标定文件{cmd}");
                            int len = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 2));
                            Console.WriteLine(len);
                            if (data.Length == len + 6)
                            {
                                byte[] file = new byte[len];
                                data.Skip(6).ToArray().CopyTo(file, 0);
                                // The handler runs asynchronously, with this instance passed as
                                // the async state object.
                                GetCalibFile?.BeginInvoke(file, cmd, null, this);
                                Log3DCamera.LogInfo("获取标定文件");
                            }
                            else Console.WriteLine(data.Length);
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetCamAlgCalibSt:
                            // The calibration state is a big-endian 16-bit value at body offset 1,
                            // raised asynchronously to the handler.
                            ushort state = (ushort)IPAddress.NetworkToHostOrder((Int16)BitConverter.ToUInt16(data, 1));
                            Console.WriteLine((int)state);
                            GetAlgCalibState?.BeginInvoke(this, state, null, null);

                            break;

                        case WZ_CTRLCHAN_CMD.WZ_eGetFpgaVersion:
                            ParameterModel.FpgaVersion = (UInt32)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 1));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetUniformlyMode:
                            ParameterModel.UniformlyMode = (UNIFORMLYMODE)data[1];   // 1为均匀，0为正常模式
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetCarFrameCnt:
                            // Single-frame and double-frame counts are two big-endian 16-bit
                            // values at body offsets 1 and 3.
                            ParameterModel.FrameCnt_Single = (UInt16)IPAddress.NetworkToHostOrder((Int16)BitConverter.ToUInt16(data, 1));
                            ParameterModel.FrameCnt_Double = (UInt16)IPAddress.NetworkToHostOrder((Int16)BitConverter.ToUInt16(data, 3));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetPulseThreshold:
                            ParameterModel.Pluse_Threshold = (UInt32)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 1));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetFrameStartDly:
                            ParameterModel.FrameStartDly = (UInt32)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 1));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetTrigDebounce:
                            ParameterModel.TrigdeBounce = (UInt32)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 1));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetethCarAgeingTime:
                            ParameterModel.CarAgeingTime = (UInt32)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 1));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetTotalCarNum:
                            ParameterModel.TotalCarNum = (UInt32)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 1));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetCarSvrIp:
                            // The four address octets are taken in body order 1 to 4, with no byte
                            // swapping.
                            ParameterModel.CarServerIp = new IPAddressModel { Ip1 = data[1], Ip2 = data[2], Ip3 = data[3], Ip4 = data[4] };
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetCarSvrPort:
                            ParameterModel.CarServerPort = (UInt16)IPAddress.NetworkToHostOrder((Int16)BitConverter.ToUInt16(data, 1));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetCameraID:
                            ParameterModel.CameraId = (UInt16)IPAddress.NetworkToHostOrder((Int16)BitConverter.ToUInt16(data, 1));
                            break;
                        case WZ_CTRLCHAN_CMD.WZ_eGetCameraSN:
                            // Every byte after the result code is decoded as ASCII, so any
                            // trailing padding the camera sends stays in the serial number.
                            var bccc = data.Skip(1).ToArray();
                            string sn = Encoding.ASCII.GetString(bccc);
                            ParameterModel.SN = sn;
                            break;
                        default:
                            // Commands with no case here, including all set-command
                            // acknowledgements except running mode, only print a message.
                            Console.WriteLine("特殊的数据类型");
                            break;
                    }
                }
                else
                {
                    // Each failure code is turned into a fixed English message on ControlErrorMes.
                    // Codes not listed here are ignored.
                    switch ((WZ_ERROR_CODE)data[0])
                    { 
                        case WZ_ERROR_CODE.WZ_ERR_CMDID: //命令码错误
                            ControlErrorMes?.Invoke(this, "Command code error");
                            break;
                        case WZ_ERROR_CODE.WZ_ERR_PARAM: //无效的参数
                            ControlErrorMes?.Invoke(this, "parameter error");
                            break;
                        case WZ_ERROR_CODE.WZ_ERR_PERMISSION://权限错误
                            ControlErrorMes?.Invoke(this, "Permissions error");
                            break;
                        case WZ_ERROR_CODE.WZ_ERR_PARSE_LEN://长度转译错误
                            ControlErrorMes?.Invoke(this, "Message length error");
                            break;
                        case WZ_ERROR_CODE.WZ_ERR_PARSE://数据解析错误
                            ControlErrorMes?.Invoke(this, "Packet parsing error");
                            break;
                        case WZ_ERROR_CODE.WZ_ERR_SAVE_CALIBRES://保存标定错误
                            ControlErrorMes?.Invoke(this, "Error saving calibration file");
                            break;
                        case WZ_ERROR_CODE.WZ_ERR_VELOCITY_CALIBRES:
                            // The calibration error number is read big-endian from body offsets
                            // 2–5, skipping byte 1. Afterwards CStartCamera is raised
                            // asynchronously.
                            int errorCode = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 2));
                            ControlErrorMes?.Invoke(this, string.Format("Velocity Calibration Failed,ErrorCode:{0}", errorCode));
                            CStartCamera.BeginInvoke(this, null, null, null);
                            break;
                        case WZ_ERROR_CODE.WZ_ERR_VOLUME_DETECTION:
                            ControlErrorMes?.Invoke(this, "Volume detection failed");
                            break;
                        case WZ_ERROR_CODE.WZ_ERR_FILE_NOT_EXIST:
                            // Byte 1 names the missing file kind. The message is prefixed with the
                            // command that failed.
                            WZ_DATACHAN_CMD fileType = (WZ_DATACHAN_CMD)data[1];
                            ControlErrorMes?.Invoke(this, string.Format("{0}:File {1} Not Exist", cmdId, fileType));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged. A bad frame is dropped, and the reassembly state in
                // TransData is not affected, since it was already reset before this call.
                Log3DCamera.LogError(ex.Message);
            }
            #endregion

        }

        /// <summary>
        /// 获取传输的数据
        /// </summary>
        private void TransData(byte[] data, string ip, uint len)
        {
            // Stream reassembler: one TCP chunk may hold part of a frame, exactly one frame, or
            // one frame followed by the start of the next. Only the first len bytes of data are
            // meaningful.
            try
            {
                // Bytes saved from a previous chunk that was too short to parse are prepended, so
                // the header check below sees a continuous stream.
                if (!HasHead && pendingHead.Length > 0)
                {
                    data = pendingHead.Concat(data.Take((int)len)).ToArray();
                    len = (uint)data.Length;
                    pendingHead = new byte[0];
                }
                // At least 8 bytes are needed to read the 4-byte marker and the 4-byte body
                // length. Anything shorter is held in pendingHead until the next chunk arrives.
                if (!HasHead && len < 8)
                {
                    pendingHead = data.Take((int)len).ToArray();
                    return;
                }
                // A new frame starts only when the first four bytes match the fixed header marker.
                // Other bytes count as continuation only while a frame is open.
                if (data[0] == 87 && data[1] == 90 && data[2] == 73 && data[3] == 80)
                {
                    HasHead = true;
                    // A new header always restarts the buffer, so any partially collected earlier
                    // frame is discarded.
                    receiveCount = 0;
                    if (receiveCount + data.Length > DataBuffer.Length)
                    {
                        Log3DCamera.LogInfo($"resize DataBuffer.Length{receiveCount + data.Length}");
                        Array.Resize(ref DataBuffer, (int)(receiveCount + data.Length));
                    }
                    data.CopyTo(DataBuffer, receiveCount);
                    // Header bytes 4–7 hold the body length in big-endian order. Reversing them
                    // before BitConverter yields the value on a little-endian host. For example,
                    // 00 00 00 04 gives a length of 4.
                    var tempArray = data.Skip(4).Take(4).ToArray();
                    if (tempArray.Length != 4)
                    {
                        HasHead = false;
                        return;
                    }
                    Array.Reverse(tempArray);
                    PackCount = BitConverter.ToUInt32(tempArray, 0);
                    // Rejects lengths where PackCount + 12 would overflow the UInt32 comparisons
                    // below.
                    if (PackCount > UInt32.MaxValue - 12)
                    {
                        HasHead = false;
                        PackCount = 0;
                        return;
                    }
                    receiveCount += len;
                    // A whole frame is the 12-byte header plus PackCount body bytes. For example,
                    // a 4-byte body completes at 16 received bytes. The frame is copied out before
                    // dispatch, because DataBuffer is reused.
                    if (receiveCount == PackCount + 12)
                    {
                        var tempData = new byte[PackCount + 12];
                        Array.Copy(DataBuffer, tempData, PackCount + 12);
                        FrameArrived(tempData, PackCount);
                        HasHead = false;
                        receiveCount = 0;
                        PackCount = 0;
                    }
                    else if (receiveCount > PackCount + 12)//这是为了防止数据包结尾和下一个数据包开头正好粘在一起的情况
                    {
                        HasHead = false;
                        var tempData = new byte[PackCount + 12];
                        Array.Copy(DataBuffer, tempData, PackCount + 12);
                        FrameArrived(tempData, PackCount);
                        var tempbb = data.Skip((int)PackCount + 12).ToArray();
                        TransData(tempbb, ip, (uint)tempbb.Length);
                    }
                }
                else
                {
                    // Continuation of an open frame: the chunk is appended after the bytes already
                    // collected.
                    if (HasHead)
                    {
                        if (receiveCount + data.Length > DataBuffer.Length)
                        {
                            Log3DCamera.LogInfo($"resize DataBuffer.Length{receiveCount + data.Length}");
                            Array.Resize(ref DataBuffer, (int)(receiveCount + data.Length));
                        }
                        data.CopyTo(DataBuffer, receiveCount);
                        receiveCount += len;
                        // The frame is finished exactly at this chunk's end, so all state is reset
                        // for the next header.
                        if (receiveCount == PackCount + 12)
                        {
                            var tempData = new byte[PackCount + 12];
                            Array.Copy(DataBuffer, tempData, PackCount + 12);
                            FrameArrived(tempData, PackCount);
                            HasHead = false;
                            PackCount = 0;
                            receiveCount = 0;
                            return;
                        }
                        else if (receiveCount > PackCount + 12)//这是为了防止数据包结尾和下一个数据包开头正好粘在一起的情况
                        {
                            HasHead = false;
                            var tempData = new byte[PackCount + 12];
                            Array.Copy(DataBuffer, tempData, PackCount + 12);
                            FrameArrived(tempData, PackCount);
                            // The surplus past the frame end is the last (receiveCount − PackCount
                            // − 12) bytes of this chunk. For example, with PackCount 100 (112
                            // needed), 100 already held and 20 arriving, receiveCount is 120, and
                            // the last 8 bytes of the chunk, starting at offset 12, are parsed
                            // again as a new start.
                            var tempBB = data.Skip((int)len - (int)(receiveCount - PackCount - 12)).Take((int)(receiveCount - PackCount - 12)).ToArray();
                            TransData(tempBB, ip, (uint)tempBB.Length);
                        }
                    }
                    else
                    {
                        // With no open frame and no marker, the chunk is dropped after this
                        // message.
                        Console.WriteLine("data protocol error");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception abandons the frame in progress. The next chunk must then start
                // with a header to be accepted.
                HasHead = false;
                receiveCount = 0;
                PackCount = 0;
                Log3DCamera.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// Maps each upgrade status to a fixed text. The terminal value and any unlisted value
        /// share the same unknown text.
        /// </summary>
        private string TransStatus(WZ_UPDATE_STATUS status)
        {
            switch (status)
            {
                case WZ_UPDATE_STATUS.UP_eRecvFileFailed:
                    return "RecvFileFailed";
                case WZ_UPDATE_STATUS.UP_eCamInternalErr:
                    return "CamInternalErr";
                case WZ_UPDATE_STATUS.UP_eMD5CheckFailed:
                    return "MD5CheckFailed";
                case WZ_UPDATE_STATUS.UP_eFlashEraseStart:
                    return "FlashEraseStart";
                case WZ_UPDATE_STATUS.UP_eFlashEraseFailed:
                    return "FlashEraseFailed";
                case WZ_UPDATE_STATUS.UP_eFlashWriteStart:
                    return "FlashWriteStart";
                case WZ_UPDATE_STATUS.UP_eFlashWriteFailed:
                    return "FlashWriteFailed";
                case WZ_UPDATE_STATUS.UP_eFlashWriteFinished:
                    return "FlashWriteFinished";
                case WZ_UPDATE_STATUS.UP_eCamReboot:
                    return "CamReboot";
                case WZ_UPDATE_STATUS.UP_eStatusMax:
                    return "UNKONW STATUS";
                default:
                    return "UNKONW STATUS";
            }
        }

        /// <summary>
        /// Maps each boot type to its name as text. Any other value gives the unknown-type text.
        /// </summary>
        private string TransType(Bootype type)
        {
            switch (type)
            {
                case Bootype.Rebbot_Camera:
                    return "Rebbot_Camera";
                case Bootype.Boot_Bin:
                    return "Boot_Bin";
                case Bootype.FitImage_Itb:
                    return "FitImage_Itb";
                case Bootype.User_Img:
                    return "User_Img";
                default:
                    return "UNKNOW TYPE";
            }
        }
        #endregion

        #region others
        /// <summary>
        /// 锁定时间
        /// </summary>
        public void LockTime()
        {
            // The lock object is static, so time posts from every instance in the process are
            // serialized.
            lock (objLock)
            {
                // The time sent is UTC measured from 1970-01-01. It is converted to local time
                // when it is read back.
                TimeSpan tsCamDefault = DateTime.UtcNow.Subtract(dtZynqDefault);
                // Rebuilds whole seconds from the components. For example, 1 day 2 h 3 min 4.567 s
                // gives 4 + 180 + 7200 + 86400 = 93784 s, and 567 ms becomes 567,000,000 ns.
                long s = tsCamDefault.Seconds
                    + tsCamDefault.Minutes * 60
                    + tsCamDefault.Hours * 3600
                    + tsCamDefault.Days * 86400;

                long ns = tsCamDefault.Milliseconds * 1000 * 1000;
                TrySetParameter(WZ_CTRLCHAN_CMD.WZ_Post_TimeSpan, new ZynqTimeSpan { S = s, Ns = ns });
            }
        }

        #endregion

        #region Camera Functions
        /// <summary>
        /// Try To Get Parameter from Camera.
        /// </summary>
        public void TryGetParameter(WZ_CTRLCHAN_CMD cmd)
        {
            // Get requests are a bare 12-byte header with a zero body length. The reply arrives
            // later through TransData and FrameArrived.
            WZ_PROTOCOL_HEAD head = new WZ_PROTOCOL_HEAD()
            {
                SzMagic = "WZIP".ToArray(),
                CmdId = (byte)cmd,
                BodyLen = 0,
            };
            // Sends nothing after Close, since client is then null.
            client?.Send((StructHelper.StructToBytes(head)));
        }

        /// <summary>
        /// Try To Send Parameter To Camera.
        /// </summary>
        public void TrySetParameter(WZ_CTRLCHAN_CMD cmd, object value)
        {
            byte[] frame = null;
            WZ_PROTOCOL_HEAD head = new WZ_PROTOCOL_HEAD();
            head.SzMagic = ("WZIP").ToCharArray();
            head.CmdId = Convert.ToByte(cmd);
            switch (cmd)
            {
                case WZ_CTRLCHAN_CMD.WZ_eSetRunningMode:
                    // The enum must be passed as WZ_RUNNING_MODE itself. Its numeric value becomes
                    // the single body byte.
                    if (value.GetType() == typeof(WZ_RUNNING_MODE))
                    {
                        frame = new byte[13];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)1);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        frame[12] = Convert.ToByte(value);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetExposureTime:
                    if (value.GetType() == typeof(UInt32))
                    {
                        frame = new byte[16];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)4);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        // The value is written as a 4-byte big-endian integer after the header.
                        // For example, 500 gives bytes 00 00 01 F4 at offsets 12–15.
                        BitConverter.GetBytes((UInt32)IPAddress.HostToNetworkOrder(Convert.ToInt32(value))).CopyTo(frame, 12);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetDigitalGain:
                    if (value.GetType() == typeof(UInt32))
                    {
                        frame = new byte[16];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)4);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        UInt32 x = Convert.ToUInt32(value);
                        BitConverter.GetBytes((UInt32)IPAddress.HostToNetworkOrder(Convert.ToInt32(value))).CopyTo(frame, 12);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetAnalogGain:
                    // Unlike the other 4-byte settings, analog gain must be passed as Int32. A
                    // UInt32 fails this check.
                    if (value.GetType() == typeof(Int32))
                    {
                        frame = new byte[16];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)4);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        BitConverter.GetBytes((UInt32)IPAddress.HostToNetworkOrder(Convert.ToInt32(value))).CopyTo(frame, 12);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetLaserState:
                    if (value.GetType() == typeof(WZ_LASER_STATE))
                    {
                        frame = new byte[13];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)1);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        frame[12] = Convert.ToByte(value);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetFrameRate:
                    if (value.GetType() == typeof(UInt32))
                    {
                        frame = new byte[16];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)4);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        BitConverter.GetBytes((UInt32)IPAddress.HostToNetworkOrder(Convert.ToInt32(value))).CopyTo(frame, 12);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eCameraGrabber:
                    if (value.GetType() == typeof(WZ_CAMERA_GRABBER))
                    {
                        frame = new byte[13];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)1);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        frame[12] = Convert.ToByte(value);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetROI:
                    if (value.GetType() == typeof(CameraRoi))
                    {
                        frame = new byte[20];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)8);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        StructHelper.StructToBytes((CameraRoi)value).CopyTo(frame, 12);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetTriggerMode:
                    if (value.GetType() == typeof(WZ_CAMERA_TRIGERMODE))
                    {
                        frame = new byte[16];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)4);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        BitConverter.GetBytes((UInt32)IPAddress.HostToNetworkOrder(Convert.ToInt32(value))).CopyTo(frame, 12);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetErrAlgIMG:
                    {
                        frame = new byte[16];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)4);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        BitConverter.GetBytes((UInt32)IPAddress.HostToNetworkOrder(Convert.ToInt32(value))).CopyTo(frame, 12);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetLoglevel:
                    {
                        frame = new byte[13];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)1);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        frame[12] = Convert.ToByte(value);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_Post_TimeSpan:
                    {
                        if (value.GetType() == typeof(ZynqTimeSpan))
                        {
                            frame = new byte[28];
                            head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)16);
                            StructHelper.StructToBytes(head).CopyTo(frame, 0);
                            // Seconds and nanoseconds are written as two 8-byte values in host
                            // byte order, not network order. That matches the reply decoding in
                            // FrameArrived.
                            BitConverter.GetBytes(((ZynqTimeSpan)value).S).CopyTo(frame, 12);
                            BitConverter.GetBytes(((ZynqTimeSpan)value).Ns).CopyTo(frame, 20);
                        }
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eUpgradeCamFirmware:
                    {
                        if (value.GetType() == typeof(UpdateCamera))
                        {
                            UpdateCamera update = (UpdateCamera)value;
                            // The body is 5 bytes: the boot type at offset 12, then the file
                            // length as a big-endian 4-byte value at offsets 13–16.
                            frame = new byte[17];
                            head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)5);
                            StructHelper.StructToBytes(head).CopyTo(frame, 0);
                            frame[12] = update.bootType;
                            BitConverter.GetBytes((UInt32)IPAddress.HostToNetworkOrder(Convert.ToInt32(update.FileLength))).CopyTo(frame, 13);
                        }

                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eGetAlgCalibFile:
                    {
                        if (value.GetType() == typeof(WZ_DATACHAN_CMD))
                        {
                            WZ_DATACHAN_CMD dataCmd = (WZ_DATACHAN_CMD)value;
                            frame = new byte[13];
                            head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)(1));
                            StructHelper.StructToBytes(head).CopyTo(frame, 0);
                            // The single body byte names which calibration file kind the camera
                            // should return in its WZ_eGetAlgCalibFile reply.
                            frame[12] = (byte)(dataCmd);
                            Log3DCamera.LogInfo("上位机发送获取标定指令给下位机！");
                        }
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetUniformlyMode:
                    // Cast directly with no type check, so the value must be boxed as this enum
                    // for the unboxing to succeed.
                    UNIFORMLYMODE uniformlyMode = (UNIFORMLYMODE)value;  //true为均匀模式，否则为非均匀模式
                    frame = new byte[13];
                    head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)(1));
                    StructHelper.StructToBytes(head).CopyTo(frame, 0);
                    frame[12] = (byte)uniformlyMode; //1为均匀，0为正常模式
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetCarFrameCnt:
                    if (value.GetType() == typeof(CarFrameCnt))
                    {
                        CarFrameCnt carFrameCnt = (CarFrameCnt)value;
                        frame = new byte[16];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)4);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        // Two big-endian 16-bit counts fill the 4-byte body: single frames at
                        // offset 12 and double frames at offset 14.
                        BitConverter.GetBytes((UInt16)IPAddress.HostToNetworkOrder((Int16)carFrameCnt.SingleFrms)).CopyTo(frame, 12);
                        BitConverter.GetBytes((UInt16)IPAddress.HostToNetworkOrder((Int16)carFrameCnt.DoubleFrms)).CopyTo(frame, 14);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetPulseThreshold:
                    if (value.GetType() == typeof(UInt32))
                    {
                        frame = new byte[16];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder(4);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        BitConverter.GetBytes((UInt32)IPAddress.HostToNetworkOrder(Convert.ToInt32(value))).CopyTo(frame, 12);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetFrameStartDly:
                    if (value.GetType() == typeof(UInt32))
                    {
                        frame = new byte[16];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder(4);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        BitConverter.GetBytes((UInt32)IPAddress.HostToNetworkOrder(Convert.ToInt32(value))).CopyTo(frame, 12);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetTrigDebounce:
                    if (value.GetType() == typeof(UInt32))
                    {
                        frame = new byte[16];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder(4);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        BitConverter.GetBytes((UInt32)IPAddress.HostToNetworkOrder(Convert.ToInt32(value))).CopyTo(frame, 12);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetethCarAgeingTime:
                    if (value.GetType() == typeof(UInt32))
                    {
                        frame = new byte[16];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder(4);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        BitConverter.GetBytes((UInt32)IPAddress.HostToNetworkOrder(Convert.ToInt32(value))).CopyTo(frame, 12);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetTotalCarNum:
                    if (value.GetType() == typeof(UInt32))
                    {
                        frame = new byte[16];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder(4);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        BitConverter.GetBytes((UInt32)IPAddress.HostToNetworkOrder(Convert.ToInt32(value))).CopyTo(frame, 12);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetCarSvrIp:
                    if (value.GetType() == typeof(IPAddressModel))
                    {
                        frame = new byte[16];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder(4);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        IPAddressModel iPAddress = (IPAddressModel)value;
                        // The octets are copied in order, with no byte swapping.
                        frame[12] = iPAddress.Ip1;
                        frame[13] = iPAddress.Ip2;
                        frame[14] = iPAddress.Ip3;
                        frame[15] = iPAddress.Ip4;
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetCarSvrPort:
                    if (value.GetType() == typeof(UInt16))
                    {
                        frame = new byte[14];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder(2);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        (BitConverter.GetBytes((UInt16)value)).Reverse().ToArray().CopyTo(frame, 12);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetCameraID:
                    if (value.GetType() == typeof(UInt16))
                    {
                        frame = new byte[14];
                        head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder(2);
                        StructHelper.StructToBytes(head).CopyTo(frame, 0);
                        (BitConverter.GetBytes((UInt16)value)).Reverse().ToArray().CopyTo(frame, 12);
                    }
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eSetCameraSN:
                    // The frame length follows the string's byte count. Non-ASCII characters are
                    // replaced by Encoding.ASCII, so the byte count equals the character count.
                    var bytesSN = Encoding.ASCII.GetBytes((string)value);//转换成ASCII
                    frame = new byte[12 + bytesSN.Length];
                    head.BodyLen = (UInt32)IPAddress.HostToNetworkOrder((Int32)bytesSN.Length);
                    StructHelper.StructToBytes(head).CopyTo(frame, 0);
                    bytesSN.ToArray().CopyTo(frame, 12);
                    break;

                #region useless
                // These commands build no frame, so frame stays null for them.
                case WZ_CTRLCHAN_CMD.WZ_eSaveAllParam:
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eClearBuffer:
                    break;
                case WZ_CTRLCHAN_CMD.WZ_eClearLog:
                    break;
                    #endregion
            }
            client?.AsynSend(frame);
        }

        /// <summary>
        /// Sends the bytes exactly as given, with no header added. Returns false only when data is
        /// null, and true once the send has been handed to the client.
        /// </summary>
        public bool SendData(byte[] data)
        {
            if (data != null)
            {
                client.AsynSend(data);
                return true;
            }
            else return false;
        }
        #endregion
    }
}
