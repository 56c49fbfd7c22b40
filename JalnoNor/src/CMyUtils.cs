/*
 * Wraps a native volume-measurement library through P/Invoke, with structs that mirror its result
 * layout. NorrarelMvVolmeasure holds a single native handle that every wrapper method passes to
 * the library. AddCamera, CreateHandleBySerial or CreateHandleByMacAddr create that handle, and
 * the other calls run against whatever it holds, IntPtr.Zero included. Results come back as three
 * floats from GetVolume, or filled into a VOLM_RESULT_INFO by GetResult. Failures come back as the
 * returned int codes, and asynchronous faults arrive through the ExceptionCallback delegate.
 */
using System;
using System.Runtime.InteropServices;

namespace JalnoNor
{
    /// <summary>
    /// Field order and the SizeConst counts fix the marshalled layout, so reordering or resizing
    /// any field changes what native code reads and writes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public  struct VOLM_PACKAGE_INFO
    {
        public float volume;                                                 

        public float length;                                                 

        public float width;                                                 

        public float height;                                                 

        public float rectangularity;  

        /// <summary>
        /// Inline array of exactly four points, marshalled in place inside the struct rather than
        /// as a pointer.
        /// </summary>
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 4)]
        public VOLMEASURE_POINT_XYZ[] vertex_pnts;  

        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 4)]
        public VOLMEASURE_POINT_XYZ[] rgbvertex_pnts;  

        public int obj_id; 

        public UInt16 start_frm_id; 

        public UInt16 end_frm_id; 

        public int result_is_valid;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public uint[] nReserved;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct VOLM_FRAME_INFO
    {
        public UInt16 nWidth;		 
        public UInt16 nHeight;		
        public uint enPixelType;   
        /// <summary>
        /// Raw pointer rather than a managed array, so the image bytes must be copied out, for
        /// example with Marshal.Copy, before managed code can use them.
        /// </summary>
        public IntPtr pData;	 	
        public uint nFrameLen;
        public uint nFrameNum;	 
        public uint nDevTimeStampHigh;
        public uint nDevTimeStampLow;
        public uint nReserved0;	
        public Int64 nHostTimeStamp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public uint[] nReserved;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct VOLM_EXTEND_INFO
    {
        public int enPixelType;
        public int nWidth;  
        public int nHeight;  
        public uint nDataLen; 
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved; 
        public IntPtr  pData;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct VOLM_RESULT_INFO
    {
        public uint nVolumeFlag; 
        /// <summary>
        /// The nested structs are embedded by value, so this struct's native size includes the full
        /// package, frame and extended-image layouts.
        /// </summary>
        public VOLM_PACKAGE_INFO stVolumeInfo; 
        public uint nImgFlag;
        public VOLM_FRAME_INFO stImage;  
        public VOLM_EXTEND_INFO stExtendImage; 
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public uint[] nReserved;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct VOLMEASURE_POINT_XYZ
    {
        public float fX;				
        public float fY;				
        public float fZ;				
    };


    public class NorrarelMvVolmeasure
    {
        /// <summary>
        /// Relative path, so the DLL is resolved from the process's current directory when the
        /// first import is called, not from the assembly's folder.
        /// </summary>
        public const string Path = "./VolMeasure.dll";  
                                         
        [DllImport(NorrarelMvVolmeasure.Path)]
        static extern int VOLM_AddCamera(IntPtr handle, uint nMacHigh, uint nMacLow);
       
        [DllImport(NorrarelMvVolmeasure.Path)]
        static extern int VOLM_SetAlgorithmType(IntPtr handle, uint nCameraType);

        [DllImport(NorrarelMvVolmeasure.Path)]
        static extern int VOLM_GetResult(IntPtr handle, ref VOLM_RESULT_INFO pstResultInfo);

        [DllImport(NorrarelMvVolmeasure.Path)]
        static extern int VOLM_RegisterExceptionCallBack(IntPtr handle, ExceptionCallback cbFunc, IntPtr pUser);

        [DllImport(NorrarelMvVolmeasure.Path)]
        static extern int VOLM_Start(IntPtr handle);

        [DllImport(NorrarelMvVolmeasure.Path)]
        static extern int VOLM_CreateHandleByMacAddr(ref IntPtr handle, uint nMacHigh, uint nMacLow);


        [DllImport(NorrarelMvVolmeasure.Path)]
        static extern int VOLM_Stop(IntPtr handle);

        [DllImport(NorrarelMvVolmeasure.Path)]
        static extern int VOLM_GetVolume(IntPtr handle, ref float pfLength, ref float pfWidth, ref float pfHeight);

        [DllImport(NorrarelMvVolmeasure.Path)]
        static extern int VOLM_CreateHandle(ref IntPtr handle); 

        [DllImport(NorrarelMvVolmeasure.Path)]
        static extern int VOLM_CreateHandleBySerial(ref IntPtr handle, string pSerial);

        /// <summary>
        /// Without an explicit CharSet, DllImport marshals string parameters as ANSI.
        /// </summary>
        [DllImport(NorrarelMvVolmeasure.Path)]
        static extern int VOLM_MV_CC_SetCommandValue(IntPtr handle, string strKey);

        [DllImport(NorrarelMvVolmeasure.Path)]
        static extern int VOLM_DeInit(IntPtr handle);



        /// <summary>
        /// Shared by every wrapper call and stays zero until a create call succeeds. Calls made
        /// before then pass IntPtr.Zero to the native library.
        /// </summary>
        private IntPtr handle = IntPtr.Zero; 

        public int GetVolume(ref float fLenth,ref float fWidth,ref float fHeight)
        {
            return VOLM_GetVolume(handle,ref fLenth,ref fWidth,ref fHeight);
        }

        /// <summary>
        /// The native side holds only a function pointer, so the caller must keep a reference to
        /// the delegate for as long as it stays registered, or the garbage collector may reclaim
        /// it.
        /// </summary>
        public int RegisterExceptionCallBack(ExceptionCallback mPCallBackFunc, IntPtr pUser)
        {
            return VOLM_RegisterExceptionCallBack(handle, mPCallBackFunc, pUser);
        }


        public int AddCamera(uint nMacHigh,uint nMacLow)
        {
            // The handle is created only when it is still zero, so later AddCamera calls add more
            // cameras to the same handle.
            if(IntPtr.Zero == handle)
            {
                VOLM_CreateHandle(ref handle);
            }
            return VOLM_AddCamera(handle,nMacHigh,nMacLow); 
        }
        public int Stop()
        {
            // Starts at 0, so if VOLM_Stop throws, for example because the DLL cannot be loaded,
            // the catch also returns 0.
            int nRet = 0;
            try
            {
                nRet = VOLM_Stop(handle);
                return nRet;
            }
            catch (Exception)
            {
                return nRet;
            }

        }
        public int DeInit()
        {

            return VOLM_DeInit(handle);

        }

        public int SetAlgorithmType(uint cameraTypeLsl)
        {
            return VOLM_SetAlgorithmType(handle, cameraTypeLsl);
        }

        public int Start()
        {
            return VOLM_Start(handle);
        }

        public int CreateHandleBySerial(string pSerial)
        {
            // Refuses to replace an existing handle and returns a fixed error code, leaving the
            // current handle untouched.
            if(IntPtr.Zero != handle)
            {
                return unchecked((int)0x80011003);  
            }
            return VOLM_CreateHandleBySerial(ref handle, pSerial);
        }

        public int CreateHandleByMacAddr(uint nMacHigh, uint nMacLow)
        {
            // Same guard as CreateHandleBySerial, with the same fixed code.
            if (IntPtr.Zero != handle)
            {
                return unchecked((int)0x80011003);
            }
            return VOLM_CreateHandleByMacAddr(ref handle,nMacHigh,nMacLow);
        }
        public int GetResult(ref VOLM_RESULT_INFO pstResultInfo)
        {
            return VOLM_GetResult(handle, ref pstResultInfo);
        }

        public int MV_CC_SetCommandValue(string strKey)
        {
            return VOLM_MV_CC_SetCommandValue(handle, strKey);
        }
    }

    /// <summary>
    /// Declared StdCall, so the native library invokes it with that calling convention.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void ExceptionCallback(IntPtr pUser,uint nCameraIndex,uint nMsgType);
}
