using System;
using System.Runtime.InteropServices;

namespace RenreTro
{
    /// <summary>
    /// 大华网络摄像机 SDK（dhnetsdk）：按命令名取、设设备配置（结构体与设备配置文本互转）
    /// </summary>
    public static class NETClient
    {
        private const string NetSDKDll = "dhnetsdk.dll";
        /// <summary>
        /// Each get or set allocates a fresh 1 MB (1,048,576-byte) buffer for the configuration
        /// text.
        /// </summary>
        private const int BufferSize = 1024 * 1024;
        /// <summary>
        /// This flag is process-wide: once set, every caller's failures throw instead of returning
        /// false.
        /// </summary>
        private static bool throwError;

        [DllImport(NetSDKDll)]
        private static extern uint CLIENT_GetLastError();

        [DllImport(NetSDKDll)]
        private static extern bool CLIENT_GetNewDevConfig(IntPtr lLoginID, string szCommand, int nChannelID, byte[] szOutBuffer, uint dwOutBufferSize, ref int error, int waittime, IntPtr reserved);

        [DllImport(NetSDKDll)]
        private static extern bool CLIENT_SetNewDevConfig(IntPtr lLoginID, string szCommand, int nChannelID, byte[] szInBuffer, uint dwInBufferSize, ref int error, ref int restart, int waittime);

        [DllImport(NetSDKDll)]
        private static extern bool CLIENT_ParseData(string szCommand, byte[] szInBuffer, IntPtr lpOutBuffer, uint dwOutBufferSize, IntPtr pReserved);

        [DllImport(NetSDKDll)]
        private static extern bool CLIENT_PacketData(string szCommand, IntPtr lpInBuffer, uint dwInBufferSize, byte[] szOutBuffer, uint dwOutBufferSize);

        /// <summary>
        /// 调用失败时抛出 NETClientExcetion
        /// </summary>
        public static void SetThrowErrorMessage(bool bThrow)
        {
            throwError = bThrow;
        }

        public static string GetLastError()
        {
            // The code is shown as eight hex digits, so 10 becomes "0x0000000A".
            return "0x" + CLIENT_GetLastError().ToString("X8");
        }

        public static bool GetNewDevConfig(IntPtr lLoginID, int nChannelID, string strCommand, ref object obj, Type typeName, int waittime)
        {
            byte[] text = new byte[BufferSize];
            int error = 0;
            if (!CLIENT_GetNewDevConfig(lLoginID, strCommand, nChannelID, text, (uint)text.Length, ref error, waittime, IntPtr.Zero))
            {
                return Fail();
            }
            int size = Marshal.SizeOf(typeName);
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                // The caller's struct is copied in first, so fields it has already set reach
                // ParseData. obj must be a boxed value of typeName.
                Marshal.StructureToPtr(obj, ptr, false);
                if (!CLIENT_ParseData(strCommand, text, ptr, (uint)size, IntPtr.Zero))
                {
                    return Fail();
                }
                // obj is replaced by a new boxed struct only on success. On failure it is left
                // unchanged.
                obj = Marshal.PtrToStructure(ptr, typeName);
                return true;
            }
            finally
            {
                // The memory is freed in finally, so this also happens when Fail throws.
                Marshal.FreeHGlobal(ptr);
            }
        }

        public static bool SetNewDevConfig(IntPtr lLoginID, int nChannelID, string strCommand, object obj, Type typeName, int waittime)
        {
            byte[] text = new byte[BufferSize];
            int size = Marshal.SizeOf(typeName);
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(obj, ptr, false);
                if (!CLIENT_PacketData(strCommand, ptr, (uint)size, text, (uint)text.Length))
                {
                    return Fail();
                }
            }
            finally
            {
                // The unmanaged copy is freed before the device call. Only the packed text is
                // sent, with the full buffer length.
                Marshal.FreeHGlobal(ptr);
            }
            int error = 0, restart = 0;
            // Because of the ||, Fail runs only when the device call returns false.
            return CLIENT_SetNewDevConfig(lLoginID, strCommand, nChannelID, text, (uint)text.Length, ref error, ref restart, waittime) || Fail();
        }

        private static bool Fail()
        {
            if (throwError)
            {
                throw new NETClientExcetion(CLIENT_GetLastError());
            }
            return false;
        }
    }

    public class NETClientExcetion : Exception
    {
        /// <summary>
        /// E.g. code 10 gives "NetSDK error 0x0000000A". The raw code stays in ErrorCode.
        /// </summary>
        public NETClientExcetion(uint errorCode) : base("NetSDK error 0x" + errorCode.ToString("X8"))
        {
            ErrorCode = errorCode;
        }

        public uint ErrorCode { get; }
    }
}
