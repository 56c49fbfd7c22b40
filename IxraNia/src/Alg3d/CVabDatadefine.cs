/*
 * Declares plain data records that carry camera and chessboard calibration input, box
 * measurements, belt edge points, regions of interest, time parts and speed calibration values
 * between managed code and unmanaged memory. Most carry sequential layout and fixed-size inline
 * arrays, so each one's byte layout follows from field order and type alone. MeasurePara1 embeds
 * 24 floats, SelectROI1 embeds MyRect arrays and BeltPara1 embeds MyPoint2f values, so resizing a
 * nested struct shifts every later offset in the outer one.
 */
using System;
using System.Runtime.InteropServices;
using IxraNia;


namespace Alg3d
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CamAndChessPara1
    {
        public System.Double Dx;
        public System.Double Dy;
        public int Framerate;
        public int W;
        public int H;
        public float SquareSize;

    }
    [StructLayout(LayoutKind.Sequential)]
    public struct MeasurePara1
        {
        public float Length;
        public float Width;
        public float Height;
        public float Volume;
        public float Volume1;
        /// <summary>
        /// Marshalled as a fixed block of 8 * 3 = 24 floats stored inline, not as a pointer, so the
        /// managed array is expected to hold 24 elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8 * 3)]
        public float[] boxVertices;
        public int cloudNum;
        public int boxpicNum;
        public int boxLoseframe;
        /// <summary>
        /// With default packing this double is 8-byte aligned; 5 floats, 24 floats and 3 ints come
        /// to 20 + 96 + 12 = 128 bytes, so no padding is needed here.
        /// </summary>
        public double boxAngle;
        public double boxExtend;
        public int boxVoluMethod;

        public int ResFlag;                                //0体积测量数据无效；1体积测量数据有效
        public int flag_boxre;
        /// <summary>
        /// A C# long is 64 bits, so each pair takes 16 bytes.
        /// </summary>
        public long boxTouchTime_sec, boxTouchTime_nsec;  //体积测量物体接触激光面时间戳
        public long boxLeaveTime_sec, boxLeaveTime_nsec;  //体积测量物体离开激光面时间戳
        public float d_toLedge, d_toRedge;                    //体积测量物体左、右侧边缘到两侧传送带边缘的垂直距离
        };
    [StructLayout(LayoutKind.Sequential)]
    public struct BeltPara1
        {
        public int flag_edgepoint;
        /// <summary>
        /// Four MyPoint2f values of 8 bytes each sit inline, 32 bytes after flag_edgepoint.
        /// </summary>
        public MyPoint2f BeltEdge_left2D, BeltEdge_right2D, BeltEdge2_left2D, BeltEdge2_right2D;
        public int belt_direct;
        };

    /// <summary>
    /// Has no StructLayout attribute, but C# structs default to sequential layout, so its floats
    /// still marshal in declared order.
    /// </summary>
    public struct MyPoint3f
        {
        public float X;
        public float Y;
        public float Z;
        }

    public struct MyPoint2f
    {
        public float X;
        public float Y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MyRect
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BasicPara1
    {
        public System.Double dx, dy;
        public int w, h;
        public float squareSize;
        public float MinMeaLength;
        public float MinMeaWidth;
        public float MinMeaHeight, MaxMeaLength, MaxMeaWidth, MaxMeaHeight;                       
    };

    [StructLayout(LayoutKind.Sequential)]
    public struct SelectROI1
    {
        public int flag_laserplanecalibROI, flag_hei3;  //10：10个激光光圈平面系数拟合区域   3：3组测量相机高度数据划定的区域
        /// <summary>
        /// Ten MyRect of four ints each are laid inline, 10 × 16 = 160 bytes, followed by 3 × 16 =
        /// 48 bytes for hei3_ROI.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public MyRect[] laser_ROI;   //激光平面拟合区域
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public MyRect[] hei3_ROI;    //相机高度数据划定的区域
    };

    [StructLayout(LayoutKind.Sequential)]
    public struct vcalibMeasurePara1
    {
        public float Length;
        public float Width;
        public float Height;
        public float boxangle;
        public int boxLoseframe;
    };

    [StructLayout(LayoutKind.Sequential)]
    public struct Reso1
    {
        public int x;
        public int y;
        public int wid;
        public int hei;
        public int flag;  //0有效   1无效：（1）传送动标志位为1没有双拉丝；（2）运动过程提取带宽退化严重
    }


    [StructLayout(LayoutKind.Sequential)]
    public struct FirLaserTime
    {
        public int t_year, t_month, t_day, t_hour, t_minute, t_second, t_millisecond;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct vCalibpara1
    {
        public float v0;
        public float v_compen;
        public int runflag;
    }
}
