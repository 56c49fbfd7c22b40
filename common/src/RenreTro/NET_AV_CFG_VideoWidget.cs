using System.Runtime.InteropServices;

namespace RenreTro
{
    // 大华 SDK 的视频叠加（VideoWidget）配置结构

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_AV_CFG_Color
    {
        /// <summary>
        /// These structs are copied to and from native memory by layout, so field order and sizes
        /// must match the SDK's structs exactly.
        /// </summary>
        public int nStructSize;
        public int nRed;
        public int nGreen;
        public int nBlue;
        public int nAlpha;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_AV_CFG_Rect
    {
        public int nStructSize;
        public int nLeft;
        public int nTop;
        public int nRight;
        public int nBottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_AV_CFG_VideoWidgetChannelTitle
    {
        public int nStructSize;
        /// <summary>
        /// A bool field marshals as a 4-byte Win32 BOOL by default. Changing its type or adding a
        /// MarshalAs shifts every field after it.
        /// </summary>
        public bool bEncodeBlend;
        public NET_AV_CFG_Color stuFrontColor;
        public NET_AV_CFG_Color stuBackColor;
        public NET_AV_CFG_Rect stuRect;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_AV_CFG_VideoWidgetTimeTitle
    {
        public int nStructSize;
        public bool bEncodeBlend;
        public NET_AV_CFG_Color stuFrontColor;
        public NET_AV_CFG_Color stuBackColor;
        public NET_AV_CFG_Rect stuRect;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_AV_CFG_VideoWidgetCover
    {
        public int nStructSize;
        public bool bEncodeBlend;
        public NET_AV_CFG_Color stuFrontColor;
        public NET_AV_CFG_Color stuBackColor;
        public NET_AV_CFG_Rect stuRect;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_AV_CFG_VideoWidgetCustomTitle
    {
        public int nStructSize;
        public bool bEncodeBlend;
        public NET_AV_CFG_Color stuFrontColor;
        public NET_AV_CFG_Color stuBackColor;
        public NET_AV_CFG_Rect stuRect;
        /// <summary>
        /// This reserves 1024 bytes inline, which holds at most 1023 ANSI characters plus the
        /// terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string szText;
        public bool bUpdate;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_AV_CFG_VideoWidgetSensorInfo_Description
    {
        public int nStructSize;
        public int nSensorID;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_AV_CFG_VideoWidgetSensorInfo
    {
        public int nStructSize;
        public bool bEncodeBlend;
        public NET_AV_CFG_Rect stuRect;
        public int nDescriptionNum;
        /// <summary>
        /// Each fixed array must hold exactly its SizeConst entries (4 here, and 16, 8 and 2 below)
        /// when marshaled, or StructureToPtr throws. The count field before each array is a
        /// separate int.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.Struct)]
        public NET_AV_CFG_VideoWidgetSensorInfo_Description[] stuDescription;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_AV_CFG_VideoWidget
    {
        public int nStructSize;
        public NET_AV_CFG_VideoWidgetChannelTitle stuChannelTitle;
        public NET_AV_CFG_VideoWidgetTimeTitle stuTimeTitle;
        public int nConverNum;
        /// <summary>
        /// All 16 cover slots are always marshaled, whatever nConverNum holds.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.Struct)]
        public NET_AV_CFG_VideoWidgetCover[] stuCovers;
        public int nCustomTitleNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.Struct)]
        public NET_AV_CFG_VideoWidgetCustomTitle[] stuCustomTitle;
        public int nSensorInfoNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2, ArraySubType = UnmanagedType.Struct)]
        public NET_AV_CFG_VideoWidgetSensorInfo[] stuSensorInfo;
        /// <summary>
        /// The GPS and car-number titles reuse the cover layout.
        /// </summary>
        public NET_AV_CFG_VideoWidgetCover stuGPSTitle;
        public NET_AV_CFG_VideoWidgetCover stuCarNoTitle;
    }
}
