using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace SyriVo
{
	public struct CameraDetailInfo
	{
		/// <summary>
		/// These structs have no StructLayout attribute, so C# lays them out sequentially. Field
		/// order and every SizeConst must therefore match the native layout exactly, or all later
		/// fields are read at the wrong offsets.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public char[] CameraIp; 

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
		public char[] CameraMac; 

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
		public char[] CameraName; 

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
		public char[] CameraCategory; 

		public byte CameraIsOnline; 
	}
	public struct AllCameraInfomation
	{
		/// <summary>
		/// The native block always holds 32 entries. Only the first CameraNum entries are
		/// meaningful.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public CameraDetailInfo[] AllCamera; // 大于上限则置为上限个数
		public int CameraNum; // 发现的检测相机个数
	}

	/// <summary>
	/// 强行转过来的GWLGS_IMAGE_INFO结构体 仅做参考
	/// </summary>
	internal struct GWLGS_IMAGE_INFO
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public byte[] Name; //相机名称
		public IntPtr ImageData; //原始图像数据指针
		public UInt32 DataLen; //图像数据长度
		public UInt32 Id; //相机生成编码的方式：1、顏色做底 2、yolo
		public UInt32 PackId; // 相机获取的包裹ID
		public UInt32 FrameId; // 一个包裹的连续帧的帧ID
		public UInt32 NameLen; // 名称长度
		public GWLGS_IMAGE_TYPE imageType; // 图像类型
		public Int32 width;	//图像宽度
		public Int32 height; //图像高度
		public Int32 hasCode;  //有没有码 2代表有码 1代表无码
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
		public byte[] originalName; //原始相机名称
	}

	/// <summary>
	/// These values match ImageType's GWLGS_IMAGE_* members one for one, so a value can be cast
	/// from one enum to the other.
	/// </summary>
	public enum GWLGS_IMAGE_TYPE
	{
		GWLGS_IMAGE_Undefined = 0x00,	/*!< Undefined Format */
		GWLGS_IMAGE_MONO8 = 0x01,	/*!< mono8/bayer */
		GWLGS_IMAGE_JPEG = 0x02,	/*!< jpeg */
		GWLGS_IMAGE_BMP = 0x03,	/*!< bmp */
		GWLGS_IMAGE_RGB24 = 0x04,	/*!< rgb24 */
	}


	/// <summary>
	/// 强行转过来的GWLGS_PACKAGE_INFO结构体 仅做参考
	/// </summary>
	internal struct GWLGS_PACKAGE_INFO
	{
		/// <summary>
		/// Only the first codeNum entries of stdCodeInfo, and the first imageNum entries of
		/// stdImageInfo, carry data. The arrays are always marshalled at their full length of 256.
		/// </summary>
		public Int32 codeNum; //条码数量
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public GWLGS_CODE_INFO[] stdCodeInfo; //条码信息结构体
		public Int32 imageNum; //图像数量
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public GWLGS_IMAGE_INFO[] stdImageInfo; //每张图像的信息结构体
		public UInt32 Pack_Id;  //一个包裹的ID
		public Double shelterPackTime; //接受到包裹触发的时间戳
		public UInt64 timeSince; //收到数据的系统时间

		/// <summary>
		/// 如果是MG识别,识别结果有以下内容, 成功NB  识别失败NR 未触发GR
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
		public Byte[] PackResult;
		/// <summary>
		/// VolumeResult is embedded inline, not referenced by pointer. Its size and field order
		/// change the offset of Weight and of every field after it.
		/// </summary>
		public VolumeResult VolumeResult;
		public Double Weight; //包裹重量， 重量设备未配置，即弹包模式 重量值==0，无弹包 重量值==-1

		public Int32 WeightPakcId; //重量信息（唯有重量有效时，重量包ID才会有效）

		public Int32 WeightDeviceState; //称重台状态[0:关闭 -1:打开][-1:通讯正常  0:通讯异常]（注意：可以身啊能够获取的只是称重台通讯是否异常，而非称重台是否打开）

		public UInt32 ReservedId; //预留信息包ID, 无实际意义
		public GWLGS_IMAGE_INFO ParanomaImage; //协议预留   3.0.8版本中默认为空的图像 如果是是全景图则是全景图
	}
	/// <summary>
	/// 强行转过来的GWLGS_PACKAGE_INFO结构体 仅做参考
	/// </summary>
	internal struct GWLGS_PACKAGE_INFO_ALLIMAGES
	{
		public Int32 codeNum; //条码数量
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public GWLGS_CODE_INFO[] stdCodeInfo; //条码信息结构体
		public Int32 imageNum; //图像数量
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public GWLGS_IMAGE_INFO[] stdImageInfo; //每张图像的信息结构体
		public UInt32 Pack_Id;  //一个包裹的ID
		public Double shelterPackTime; //接受到包裹触发的时间戳
		public UInt64 timeSince; //收到数据的系统时间

		/// <summary>
		/// 如果是MG识别,识别结果有以下内容, 成功NB  识别失败NR 未触发GR
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
		public Byte[] PackResult;
		public VolumeResult VolumeResult;
		public Double Weight; //包裹重量， 重量设备未配置，即弹包模式 重量值==0，无弹包 重量值==-1

		public Int32 WeightPakcId; //重量信息（唯有重量有效时，重量包ID才会有效）

		public Int32 WeightDeviceState; //称重台状态[0:关闭 -1:打开][-1:通讯正常  0:通讯异常]（注意：可以身啊能够获取的只是称重台通讯是否异常，而非称重台是否打开）

		public UInt32 ReservedId; //预留信息包ID, 无实际意义
		public GWLGS_IMAGE_INFO ParanomaImage; //协议预留   3.0.8版本中默认为空的图像 如果是是全景图则是全景图
		public GWLGS_IMAGE_INFO SelectedImage; //挑选出来的图像,如果是全景相机则是选择的靠边图像
		public UInt32 CarId; //车牌ID
		public Int32 Distance_Left; //左侧车距
		public Int32 Distance_Right; //右侧车距
	}

	/// <summary>
	/// 强行转过来的GWLGS_CODE_INFO结构体 仅做参考
	/// </summary>
	internal struct GWLGS_CODE_INFO
	{
		/// <summary>
		/// 条码所属的图像名称
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
		public byte[] cameraName; //相机名字
		public Int32 nameLen; //字符串的长度
		/// <summary>
		/// 条码内容
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
		public byte[] strCode; //条码字符串

		public Int32 nLen; //条码字符串的长度
		/// <summary>
		/// 条码类型
		/// </summary>
		public Int32 enBarType; //条码类型
		/// <summary>
		/// 码框坐标
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public Int32[] stCornerPt; // 坐标x[2], 坐标y[2]，左下，右下，右上，左上
		/// <summary>
		/// 条码角度
		/// </summary>
		public Int32 nAngle; //条码角度，-1代表未定义
		/// <summary>
		/// The 31 reserved UInt32 values take 124 bytes. They keep the struct size fixed, so these
		/// bytes must stay even though nothing reads them.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
		public UInt32[] nReserved; //32作为字节的对齐方式，预留31位int信息供后续使用
	}
	internal struct ReadCoderDelayImageInfo
	{
		public uint packId;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
		public byte[] triggerTimespan;
		public GWLGS_IMAGE_INFO delayImageInfo;


	}
	public struct VolumeResult
	{
		public float Length; //体积计算结果
		public float Width;   //体积计算结果
		public float Height; //体积计算结果
		public float Volume; //体积计算结果
		public float Volume1; //体积计算结果2
		/// <summary>
		/// long is always 64-bit in C#. Each time is split into a seconds part and a nanoseconds
		/// part that are read as a pair.
		/// </summary>
		public long boxTouchTime_sec; //箱子边沿出发时间
		public long boxTouchTime_nsec; //箱子边沿出发时间
		public long boxLeaveTime_sec; //箱子边沿离开时间
		public long boxLeaveTime_nsec; //箱子边沿离开时间
		public float d_toLedge; //箱子左边沿与工作面的投影距离
		public float d_toRedge; //箱子右边沿与工作面的投影距离


	}

	/// <summary>
	/// WZ协议头
	/// </summary>
	internal struct WZ_PROTOCOL_HEAD
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public char[] SzMagic;         //“WZ00”，WZ开头的字符串
		public uint BodyLen;       //body长度
		public Byte CmdId;         //命令类型：CMD_ID_COMMON等
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
		public Byte[] reserved;        //保留
	}

	internal struct READ_RATE_INFO
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public Byte[] Camera_Name;
		public UInt32 nameLen;
		public Int32 Read_State;

	}

	internal struct PACKAGE_READ_DETAIL
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
		public READ_RATE_INFO[] allInfo;
		public UInt32 CameraNum;
	}


	/// <summary>
	/// 条码识别系统状态函数
	/// </summary>
	/// <param name="state">true 正常 false 异常</param>
	internal delegate void ReadCodeSystemStateDelegate(bool state, IntPtr userData);

	/// <summary>
	/// 相机状态函数
	/// </summary>
	/// <param name="state">0正常, 1异常</param>
	/// <param name="name">相机名称</param>
	/// <param name="len">相机名称长度</param>
	/// <param name="userData">用户自定义数据</param>
	internal delegate void StateCallBack(bool state, IntPtr name, int len, IntPtr userData);

	/// <summary>
	/// 延时发图的图像数据委托
	/// </summary>
	/// <param name="delayimageinfo"></param>
	/// <param name="userData"></param>
	internal delegate void GetReadCodeSystemDelayImageCallback(IntPtr delayimageinfo, IntPtr userData);

	/// <summary>
	/// 打开单个相机回调通知
	/// </summary>
	/// <param name="state">0 成功 -1失败</param>
	/// <param name="userData">用户自定义数据</param>
	internal delegate void SingleStateCallback(bool state, IntPtr userData);

	/// <summary>
	/// 丢图事件委托声明
	/// </summary>
	/// <param name="tipptr">TIPS 字符串</param>
	/// <param name="len">字符串的长度</param>
	/// <param name="userData">用户自定义数据</param>
	internal delegate void DataLosingCallback(int type, IntPtr tipptr, int len, IntPtr userData);

	/// <summary>
	/// 获取特定相机名称事件
	/// </summary>
	/// <param name="nameptr">用户不需要关心释放内存</param>
	/// <param name="len"> 长度</param>
	/// <param name="userData"></param>
	internal delegate void NotFoundCameraEventHandler(IntPtr nameptr, int len, IntPtr userData);

	/// <summary>
	/// 触发包裹编号通知
	/// </summary>
	/// <param name="id">包裹编号</param>
	/// <param name="userData"></param>
	internal delegate void ThrowIdCallback(uint id, IntPtr userData);

	/// <summary>
	/// 触发器委托
	/// </summary>
	/// <param name="userData"></param>
	internal delegate void TriggerEventHandler(IntPtr userData);

	/// <summary>
	/// 触发器委托触发时间回调
	/// </summary>
	/// <param name="timesince">时间戳</param>
	/// <param name="userData"></param>
	internal delegate void TriggerWithTriggerTimeEventHandler(ulong timesince, IntPtr userData);

	/// <summary>
	/// 全景图像回调
	/// </summary>
	/// <param name="img">用户不需要关心释放内存</param>
	internal delegate void PanoramaImageHandler(IntPtr img, long timesince, IntPtr userData);

	/// <summary>
	/// 单柜台条码识别回调函数
	/// </summary>
	/// <param name="result">回调结果,用户不需要关心释放内存</param>
	/// <param name="userData">用户自定义数据</param>
	internal delegate void ReadCodeCallBack(IntPtr result, IntPtr userData);

	/// <summary>
	/// 添加附加图片的单柜台条码识别回调函数
	/// </summary>
	/// <param name="result">回调结果</param>
	/// <param name="userData">用户自定义数据</param>
	internal delegate void ReadCodeCallBackWithAllImages(IntPtr result, IntPtr userData);
	/// <summary>
	/// N相机图像回调
	/// </summary>
	/// <param name="detail"></param>
	/// <param name="userData"></param>
	internal delegate void PackageRecognizeCallBack(IntPtr detail, IntPtr userData);

	/// <summary>
	/// 专门给从单柜台条码结果集合中的单个条码结果发图的条码识别结果函数
	/// </summary>
	/// <param name="pkgInfo">回调结果</param>
	/// <param name="userData">用户自定义数据</param>
	internal delegate void PackUnitResultCallback(IntPtr pkgInfo, IntPtr userData);
	/// <summary>
	/// 保存图片的全路径回调
	/// </summary>
	/// <param name="path">图片保存的全路径名称</param>
	/// <param name="len">字符串长度</param>
	/// <param name="userData">用户自定义数据</param>
	internal delegate void SaveImageFullPathEventHandler(IntPtr path, int len, IntPtr userData);


	/// <summary>
	/// 获取全部相机信息回调
	/// </summary>
	/// <param name="allcamerainfoPtr"></param>
	/// <param name="userData"></param>
	internal delegate void AllCameraInfoHandler(IntPtr allcamerainfoPtr, IntPtr userData);

	/// <summary>
	/// Several members share numbers: MONO equals GWLGS_IMAGE_Undefined (0), RGB equals
	/// GWLGS_IMAGE_MONO8 (1), and JGP equals GWLGS_IMAGE_JPEG (2). ToString and Enum.GetName may
	/// return either name for such a value, and a switch cannot have case labels for both names of
	/// one value.
	/// </summary>
	[Description("相机库图像类型")]
	public enum ImageType
	{
		GWLGS_IMAGE_Undefined = 0x00,	
		GWLGS_IMAGE_MONO8 = 0x01,		
		GWLGS_IMAGE_JPEG = 0x02,		
		GWLGS_IMAGE_BMP = 0x03,			
		GWLGS_IMAGE_RGB24 = 0x04,		

		[Description("兼容之前版本添加的图像类型,请使用GWLGS_IMAGE_MONO8")]
		MONO = 0,//兼容之前的图像类型类型的MONO类型
		[Description("兼容之前版本添加的图像类型,请使用GWLGS_IMAGE_RGB24")]
		RGB = 1, //兼容之前的图像类型类型的RGB类型
		[Description("兼容之前版本添加的图像类型,请使用GWLGS_IMAGE_JPEG")]
		JGP = 2, //兼容之前的图像类型类型的JPEG类型
	}
	/// <summary>
	/// The names match the NB/NR/GR text codes that appear in PackResult.
	/// </summary>
	public enum ReadCodeResult
	{
		NB = 0, //成功
		NR = 1, //没有识别到
		GR = 2, //未触发

		RESUT_MAX = 255
	}

	[Obsolete("此功能在新版的相机库中已经不再支持,仅仅只会回调一张图,后续是否要使用,视情况而定")]
	public enum ImageCallBackMode
	{
		OriginalMode = 0, //回调多张图片,保留相机库之前的回调方式
		SelectCameraMode = 1, //回调一张图片,返回包裹中的最佳的一张图片,会按照降级策略进行图片选择
		WZ_MAX = 255,
	}
	/// <summary>
	/// The ushort backing type keeps each tag 2 bytes wide, the same as the values 0xD101 and up
	/// that are read from the data.
	/// </summary>
	internal enum ELEM_TYPE_FIRST_LEVEL : ushort
	{
		L1T_CODES = 0xD101,
		L1T_FRAME_NUM = 0xD102,
		L1T_PULSE_CAR = 0xD103,
		L1T_485_CAR = 0xD104,
		L1T_ETHER_CAR = 0xD105,
		L1T_IMG_PIX_W = 0xD106,
		L1T_IMG_PIX_H = 0xD107,
		L1T_TM_FRAME_TOTL = 0xD108,
		L1T_TM_READ_CODE = 0xD109,
		L1T_FEED_PKG_ID = 0xD10a,
		L1T_AUTO_FEED_DISCARD_PKG = 0xD10b
	};

	/// <summary>
	/// Second-level tags sit under L1T_CODES. Third-level tags in L3_ONE_CODE_ELEMENT sit under
	/// CODES_L2T_ONE_CODE.
	/// </summary>
	internal enum L2_TYES_CODES_INFO : ushort
	{
		CODES_L2T_CODES_NUM = 0xD201,
		CODES_L2T_ONE_CODE = 0xD202
	};

	internal enum L3_ONE_CODE_ELEMENT : ushort
	{
		CODE_DATA = 0xD301,
		CODE_TYPE = 0xD302,
		CODE_CENTER_X_Y = 0xD303,
		CODE_4CORNER_X_Y = 0xD304,
	};

	internal struct PackUnitBarcodeModel
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public Byte[] barcode;  
	}

	internal struct PackUnitBarcodeModelWrapper
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
		public Byte[] CameraName; // 条码所属相机名称	
		/// <summary>
		/// At most 10 barcodes fit here, so only the first BarcodeNum entries of Barcodes are
		/// meaningful.
		/// </summary>
		public Int32 BarcodeNum;  // 有几个条码
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
		public PackUnitBarcodeModel[] Barcodes;   //条码内容	
	}

	internal struct PackUnitBarcodeResultModel
	{
		/// <summary>
		/// At most 24 camera entries fit, so only the first BarcodesCount entries of Barcodes are
		/// meaningful.
		/// </summary>
		public Int32 BarcodesCount;  // 条码结果个数
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
		public PackUnitBarcodeModelWrapper[] Barcodes;  // 哪几个相机曝光的		
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
		public Char[] Id; //包裹ID		
		public GWLGS_IMAGE_INFO imageCallback;//回调的图像
	}
	internal struct NameStr
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
		public Byte[] name;
	}

	internal struct SearchedCameraNames
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public NameStr[] names;
	}


	internal struct BarcodeSdkRegexModelCpp
	{
		internal Int32 WhiteList;
		internal Int32 CodeType;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
		internal Byte[] RegexExpression;
	}

	internal struct BarcodeSdkCodeRulesCpp
	{
		/// <summary>
		/// At most 10 rules fit, so RuleCount must stay within 0 to 10.
		/// </summary>
		internal Int32 RuleCount;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
		internal BarcodeSdkRegexModelCpp[] Rules;
	}


	internal struct BarcodeSdkConfigCpp
	{
		internal Int32 ICamWaitTime;                           //等待多相机识别结果的超时时间
		internal Int32 ICamMaxFrames;                          //内部包裹堆栈的深度，数值越大对内存资源需求越高，一般建议和业务最大处理能力匹配
		/// <summary>
		/// Values below 25 are handled as 25, so the shortest gap between triggers is 1/25 s, which
		/// is 40 ms.
		/// </summary>
		internal Int32 ICamFrameRate;                          //调整软触发频率[25 -- 最大 高于25[1/25 帧率=触发时间间隔]；低于25赋值无效，内部仍取25]

		internal Int32 PanoramaTriggerMode;                    // 全景相机补图策略[0 -- 旧的策略使用原来的1，3补 1，4补 1，6补  1，50补  1，64补  新1补1, 新3补2,新4补4,新6补6,新50补56,新64补64]
		internal Int32 PanoramaReceiveTime;                    // 超时放图时间等待全景图像到来的等待时间单位[s]

		internal Int32 MisJudgeTime;                           // 误判时间容错
		internal Int32 WaitBarcodeTime;                        //等待条码结果超时时间
		internal Int32 UseMRFileter;                           // 是否使用多读过滤[0 -- 不启用；非0 -- 启用]
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		internal Byte[] FilterCameraList;                      //过滤触发相机配置LIST
		internal Int32 SDSMaxWaitBarcodeTime;                  //SDS最大超时时间（包裹堆栈中的时间间隔超过该时间则强制出队）
		internal Int32 UseCarNumberBinding;                    //是否使用车牌绑定[0 -- 不使用；1 -- 使用[IPC 车牌相机触发 IPC 高拍相机触发 获取车牌号]；2 -- 使用[IPC 车牌相机触发 485板子触发 发送车牌号]]
		internal Int32 CarNumberTimeOffset;                    // 车牌绑定时，时间偏移量
		internal UInt32 DefaultCarNumber;                       // 默认车牌号
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
		internal Byte[] LineCameraVelocityDelayTable;         // 使用行相机时，采用的延时查找表
		internal Int32 CompareTime;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
		internal Byte[] AllCameraNames;
	}

	internal  struct BarcodeSdk_Version
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public Byte[] version;
	}
}
