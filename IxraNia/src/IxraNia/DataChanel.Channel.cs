/*
 * Reassembles framed messages from an asynchronous TCP data channel and raises events for their
 * contents. The client's GetValueEvent feeds raw chunks into TransData, which buffers bytes in
 * DataBuffer until a frame of 12 bytes plus the big-endian body length is complete. It splits
 * chunks that hold more than one frame and holds back short starts in pendingHead. Each complete
 * frame goes to FrameArrived, which checks the magic string and dispatches on the command id to
 * the image handler, the detect-result and error handlers, or calibration-result logging. Callers
 * construct the object, subscribe to the public handlers and then call Start; SendCaliResult
 * writes framed data back and Close ends the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxraNia;
using System.Net;
using System.Windows;
using Tools;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace IxraNia
{
    public class DataChanel
    {
        /// <summary>
        /// Raised by GetCameraImage only when the image byte count equals Width times Height.
        /// </summary>
        public EventHandler<CameraImageArgs> CameraImageHandler;
        /// <summary>
        /// Receives the detect-result payload that follows the status byte and the byte after it,
        /// and only for status 0.
        /// </summary>
        public EventHandler<byte[]> DetectResultHandler;
        /// <summary>
        /// Same as DetectResultHandler but for the debug command; an error status on that command
        /// is only logged.
        /// </summary>
        public EventHandler<byte[]> DetectDbgResultHandler;
        /// <summary>
        /// Forwards the client's connection state; the ip argument is dropped.
        /// </summary>
        public EventHandler<bool> UpdateDataState;
        /// <summary>
        /// Raised with the host-order error code when a detect result carries status 8.
        /// </summary>
        public EventHandler<int> ErrorCodeHndler;

        /// <summary>
        /// 数据通道通信实例对象
        /// </summary>
        private QUALETRAAsyncTCPClient client = null;

        /// <summary>
        /// ip
        /// </summary>
        private string m_HostName = "";

        /// <summary>
        /// 端口
        /// </summary>
        private int m_Port = 0;

        /// <summary>
        /// 相机帧号（相机端不对该字段进行限制，可以由传输双方共同定义）
        /// </summary>
        private int FrameId = 0;

        /// <summary>
        /// 数据包包体长度
        /// </summary>
        private uint PackCount = 0;

        /// <summary>
        /// 接收到Packheader数据的长度(主要用来循环接收对比)
        /// </summary>
        private uint receiveCount = 0;

        /// <summary>
        /// 一次数据包的数据
        /// </summary>
        private byte[] DataBuffer = null;
        //为true的时候代表包含完整的包头
        //为false的时候代表不包含完整的包头
        private bool HasHead = false;
        //不足以判断包头的残留数据，等待与下一次数据拼接
        private byte[] pendingHead = new byte[0];

        /// <summary>
        /// Init runs first so DataBuffer exists before the client can deliver data; the handlers
        /// are wired here, but nothing connects until Start.
        /// </summary>
        public DataChanel(string hostName, int port, string version)
        {
            Init(version);
            client = new QUALETRAAsyncTCPClient();
            m_HostName = hostName;
            m_Port = port;
            this.client.GetValueEvent += new QUALETRAAsyncTCPClient.GetValueEventHandler(TransData);
            this.client.UpdateNetStateEvent += new QUALETRAAsyncTCPClient.UpdateNetStateEventHandler(UpdateState);
            this.client.HintEvent += Client_HintEvent;
        }
        public void Start()
        {
            // Connects with the stored host and port; Close sets client to null, so calling Start
            // after Close throws NullReferenceException.
            client.AsynConnect(m_HostName, m_Port, false);
        }
        private void Client_HintEvent(string hintInfo, string ip)
        {
            Log3DCamera.LogInfo("dataChannel: " + hintInfo);
        }

        #region 更新连接状态
        public void UpdateState(bool state, string ip)
        {
            UpdateDataState?.Invoke(this, state);
        }
        #endregion

        #region 某帧数据到达事件
        /// <summary>
        /// Expects one complete frame from TransData. Take clamps to the array length, so ImageData
        /// is the whole frame whether dataLength is the body length or the full frame length. The
        /// byte right after the header, at index pHeadLen, is a status byte read by every case.
        /// </summary>
        private void FrameArrived(byte[] data, uint dataLength)
        {
            WZ_PROTOCOL_HEAD protocolHeader;//协议对象
            protocolHeader = StructHelper.ByteToStruct<WZ_PROTOCOL_HEAD>(data);
            int pHeadLen = Marshal.SizeOf(typeof(WZ_PROTOCOL_HEAD));
            var ImageData = data.Take((int)dataLength + 12).ToArray();
            var wzip = new string(protocolHeader.SzMagic);
            // Frames without this magic, and any command id not listed below, are dropped without
            // a log entry.
            if (wzip == "WZIP")
            {
                switch ((WZ_DATACHAN_CMD)protocolHeader.CmdId)
                {
                    case WZ_DATACHAN_CMD.WZ_eTransferCalibrateImage://标定图像
                        GetCameraImage(ImageData);
                        break;
                    case WZ_DATACHAN_CMD.WZ_e3DetectResult:
                        // Status 0 is success; the result bytes start two past the header,
                        // skipping the status byte and the one after it.
                        if (ImageData[pHeadLen] == 0)
                        {
                            GetDetectResult(ImageData.Skip(pHeadLen + 2).ToArray());

                        }
                        else if (ImageData[pHeadLen] == 8)
                        {
                            // Reads four bytes at offset pHeadLen + 18 as a big-endian Int32 and
                            // converts them to host order.
                            var errorCode = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(ImageData, 2 + pHeadLen + 16));
                            ErrorCodeHndler?.Invoke(this, errorCode);
                            Log3DCamera.LogInfo(string.Format("volume measure error,procFlag:{0}", errorCode));
                        }
                        break;
                    case WZ_DATACHAN_CMD.WZ_e3DetectResult_DBG:
                        if (ImageData[pHeadLen] == 0)
                        {
                            // Debug results go straight to the handler; unlike the normal result,
                            // an error here raises no ErrorCodeHndler event.
                            DetectDbgResultHandler?.Invoke(this, ImageData.Skip(2 + pHeadLen).ToArray());
                        }
                        else if (ImageData[pHeadLen] == 8)
                        {
                            var errorCode = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(ImageData, 2 + pHeadLen + 16));
                            Log3DCamera.LogInfo(string.Format("volume measure dbg error,procFlag:{0}", errorCode));
                        }
                        break;
                    case WZ_DATACHAN_CMD.WZ_eTransferCalibrateResult_Intrinsic:
                        // Only this calibration case checks for a specific failure status (6) and
                        // logs nothing for any other status; the cases below treat every nonzero
                        // status as failure.
                        if (ImageData[pHeadLen] == 0)
                        {
                            Log3DCamera.LogInfo("TransferCalibrateResult_Intrinsic success");
                        }
                        else if (ImageData[pHeadLen] == 6)
                        {
                            Log3DCamera.LogInfo("TransferCalibrateResult_Intrinsic failed");
                        }
                        break;
                    case WZ_DATACHAN_CMD.WZ_eTransferCalibrateResult_LaserPlane:
                        if (ImageData[pHeadLen] == 0)
                        {
                            Log3DCamera.LogInfo("TransferCalibrateResult_LaserPlane success");
                        }
                        else
                        {
                            Log3DCamera.LogInfo("TransferCalibrateResult_LaserPlane failed");
                        }
                        break;
                    case WZ_DATACHAN_CMD.WZ_eTransferCalibrateResult_Standardcoordinate:
                        if (ImageData[pHeadLen] == 0)
                        {
                            Log3DCamera.LogInfo("TransferCalibrateResult_Standardcoordinate success");
                        }
                        else
                        {
                            Log3DCamera.LogInfo("TransferCalibrateResult_Standardcoordinate failed");
                        }
                        break;
                    case WZ_DATACHAN_CMD.WZ_eTransferCalibrateResult_Height:
                        if (ImageData[pHeadLen] == 0)
                        {
                            Log3DCamera.LogInfo("TransferCalibrateResult_Height success");
                        }
                        else
                        {
                            Log3DCamera.LogInfo("TransferCalibrateResult_Height failed");
                        }
                        break;
                    case WZ_DATACHAN_CMD.WZ_eTransferCalibrateResult_NewRoi:
                        if (ImageData[pHeadLen] == 0)
                        {
                            Log3DCamera.LogInfo("TransferCalibrateResult_NewRoi success");
                        }
                        else
                        {
                            Log3DCamera.LogInfo("TransferCalibrateResult_NewRoi failed");
                        }
                        break;
                    case WZ_DATACHAN_CMD.WZ_eTransferCalibrateResult_Velocity:
                        if (ImageData[pHeadLen] == 0)
                        {
                            Log3DCamera.LogInfo("TransferCalibrateResult_Velocity success");
                        }
                        else
                        {
                            Log3DCamera.LogInfo("TransferCalibrateResult_Velocity failed");
                        }
                        break;
                    default:
                        break;
                }

            }
            return;
        }
        #endregion
        #region 初始化数据协议
        private void Init(string version)
        {
            // Starts at five bytes per camera pixel, taken from PritaRel.Global; TransData grows
            // it with Array.Resize when a frame needs more, and it never shrinks.
            DataBuffer = new byte[(int)(PritaRel.Global.CameraHeight * PritaRel.Global.CameraWidth) * 5];

        }
        #endregion

        #region 传输数据
        /// <summary>
        /// Called by the client for each received chunk, and recursively on leftover bytes. State
        /// kept across calls: HasHead says a frame is in progress, receiveCount counts its buffered
        /// bytes and PackCount is its body length. A frame is complete at PackCount + 12 bytes.
        /// </summary>
        private void TransData(byte[] data, string ip, uint length)
        {
            try
            {

                // A start shorter than eight bytes was saved on the previous call; it is prepended
                // so the magic and length fields can be read whole.
                if (!HasHead && pendingHead.Length > 0)
                {
                    data = pendingHead.Concat(data.Take((int)length)).ToArray();
                    length = (uint)data.Length;
                    pendingHead = new byte[0];
                }
                // Fewer than eight bytes cannot hold the magic and length fields, so they are kept
                // for the next chunk.
                if (!HasHead && length < 8)
                {
                    pendingHead = data.Take((int)length).ToArray();
                    return;
                }
                // A chunk that starts with the four magic bytes begins a new frame; resetting
                // receiveCount discards any partly buffered one.
                if (data[0] == 0x57 && data[1] == 0x5A && data[2] == 0x49 && data[3] == 0x50)
                {
                    HasHead = true;
                    receiveCount = 0;
                    if (receiveCount + (uint)data.Length > DataBuffer.Length)
                    {
                        Log3DCamera.LogInfo($"resize DataBuffer.Length{receiveCount + (uint)data.Length}");
                        Array.Resize(ref DataBuffer, (int)(receiveCount + (uint)data.Length));
                    }
                    data.CopyTo(DataBuffer, receiveCount);
                    // Bytes 4 to 7 hold the body length in big-endian order; reversing them lets
                    // BitConverter read it on a little-endian host.
                    var temBuf = data.Skip(4).Take(4).ToArray();
                    Array.Reverse(temBuf);
                    if (temBuf.Length == 4)
                    {
                        PackCount = BitConverter.ToUInt32(temBuf, 0);
                    }
                    else
                    {
                        return;
                    }
                    // Keeps PackCount + 12 inside int range so casts such as (int)(PackCount + 12)
                    // below stay valid.
                    if (PackCount > int.MaxValue - 12)
                    {
                        Log3DCamera.LogInfo("data protocol error, invalid body length " + PackCount);
                        HasHead = false;
                        PackCount = 0;
                        receiveCount = 0;
                        return;
                    }

                    receiveCount += length;
                    // Example: a body length of 20 with a 32-byte chunk gives receiveCount 32 = 20
                    // + 12, which is exactly one frame.
                    if (receiveCount == PackCount + 12)
                    {
                        //接收了一个包的数据的时候
                        var tempBuf = new byte[PackCount + 12];
                        Array.Copy(DataBuffer, tempBuf, PackCount + 12);

                        FrameArrived(tempBuf, (uint)tempBuf.Length);
                        HasHead = false;
                        receiveCount = 0;
                        PackCount = 0;
                    }
                    else if (receiveCount > PackCount + 12)
                    {
                        //数据中已经有一帧数据  
                        HasHead = false;
                        // The chunk holds a full frame plus more. For example, a body of 20 in a
                        // 50-byte chunk emits bytes 0 to 31 and recurses on the 18 bytes from
                        // offset 32, which go through header handling again.
                        var tempBuf = new byte[PackCount + 12];
                        Array.Copy(DataBuffer, tempBuf, PackCount + 12);
                        FrameArrived(tempBuf, PackCount);
                        var nextFrame = data.Skip((int)(PackCount + 12)).ToArray();
                        TransData(nextFrame, ip, (uint)nextFrame.Length);
                    }
                }
                else
                {
                    // No magic at the start means the chunk continues the frame in progress; with
                    // no frame open, it is dropped after a console message.
                    if (HasHead)
                    {
                        //为了拼包进行的数据处理
                        if (receiveCount + (uint)data.Length > DataBuffer.Length)
                        {
                            Log3DCamera.LogInfo("resize DataBuffer.Length" + (receiveCount + (uint)data.Length));
                            Array.Resize(ref DataBuffer, (int)(receiveCount + (uint)data.Length));
                        }
                        // Appended at receiveCount so DataBuffer holds the frame contiguously from
                        // index 0.
                        data.CopyTo(DataBuffer, receiveCount);
                        receiveCount += length;
                        if (receiveCount == PackCount + 12)
                        {
                            var tempBuf = new byte[PackCount + 12];
                            Array.Copy(DataBuffer, tempBuf, PackCount + 12);
                            FrameArrived(tempBuf, PackCount);
                            HasHead = false;
                            PackCount = 0;
                            receiveCount = 0;
                        }
                        else if (receiveCount > PackCount + 12)
                        {
                            //数据中已经有一帧数据
                            HasHead = false;
                            // On overshoot, the extra receiveCount - PackCount - 12 bytes are the
                            // tail of this chunk. Example: body 100 (frame 112) with 100 bytes
                            // buffered; a 20-byte chunk arrives, receiveCount becomes 120, and 8
                            // bytes from chunk offset 12 are processed as a new start.
                            var tempBuf = new byte[PackCount + 12];
                            Array.Copy(DataBuffer, tempBuf, PackCount + 12);
                            FrameArrived(tempBuf, PackCount);
                            var nextDataBuf = new byte[(receiveCount - PackCount) - 12];
                            Array.Copy(data, length - (receiveCount
                                     - PackCount - 12), nextDataBuf, 0, nextDataBuf.Length);
                            TransData(nextDataBuf, ip, (uint)nextDataBuf.Length);
                        }

                    }
                    else
                    {
                        Console.WriteLine("data protocol error");
                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions from parsing, copying or the handlers are logged, and the rest of the
                // chunk is not processed.
                Log3DCamera.LogError(ex.ToString());
            }
        }

        #endregion

        #region 相机图片

        /// <summary>
        /// The payload after the header holds width (2 bytes), height (2) and frame id (4), each
        /// big-endian and byte-reversed for BitConverter, followed by the pixels up to the end of
        /// the frame.
        /// </summary>
        private void GetCameraImage(byte[] data)
        {
            try
            {
                int pHeadLen = Marshal.SizeOf(typeof(WZ_PROTOCOL_HEAD));//struct的字节长度
                var Width = data.Skip(pHeadLen).Take(2).ToArray();
                Array.Reverse(Width);
                var Height = data.Skip(2 + pHeadLen).Take(2).ToArray();
                Array.Reverse(Height);
                var FrameId = data.Skip(4 + pHeadLen).Take(4).ToArray();
                Array.Reverse(FrameId);//转换字节序
                CameraImageArgs args = new CameraImageArgs();
                args.Width = BitConverter.ToUInt16(Width, 0);
                args.Height = BitConverter.ToUInt16(Height, 0);
                args.FrameId = BitConverter.ToUInt32(FrameId, 0);
                args.ImgData = new byte[data.Length - pHeadLen - 8];
                Array.Copy(data, pHeadLen + 8, args.ImgData, 0, args.ImgData.Length);
                Console.WriteLine(args.FrameId);
                // One byte per pixel is expected; for example, 640 by 480 needs 307200 image
                // bytes, and any other count is dropped silently after the id is printed.
                if (args.ImgData.Length == args.Width * args.Height)
                {
                    CameraImageHandler?.Invoke(this, args);
                }
            }
            catch (Exception ex)
            {
                Log3DCamera.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Builds a frame of the struct header followed by value; the header holds the magic, the
        /// body length in network order and the command as one byte. Nothing is sent once Close has
        /// cleared client.
        /// </summary>
        public void SendCaliResult(WZ_DATACHAN_CMD cmd, byte[] value)
        {

            byte[] protocol = new byte[value.Length + Marshal.SizeOf(typeof(WZ_PROTOCOL_HEAD))];
            var ta = new WZ_PROTOCOL_HEAD { SzMagic = "WZIP".ToCharArray(), BodyLen = (uint)IPAddress.HostToNetworkOrder(value.Length), CmdId = Convert.ToByte(cmd) };
            var temHeadBuf = StructHelper.StructToBytes(ta);
            temHeadBuf.CopyTo(protocol, 0);
            value.CopyTo(protocol, Marshal.SizeOf(typeof(WZ_PROTOCOL_HEAD)));
            client?.AsynSend(protocol);
        }
        #endregion
        private void GetDetectResult(byte[] data)
        {

            DetectResultHandler?.Invoke(this, data);
        }
        #region 关闭数据通道
        /// <summary>
        /// 关闭
        /// </summary>
        public void Close(bool flag = true)
        {
            // flag sets whether the client should reconnect after closing; client is then
            // released, so this instance can no longer send or Start.
            if (client != null)
            {
                client.IsNeedReconnected = flag;
                client.Close(false);
                client = null;
            }
        }
        #endregion
    }
}
