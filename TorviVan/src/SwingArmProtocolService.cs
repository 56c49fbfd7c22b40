/*
 * Assembles byte frames for the swing-arm device. Build wraps an order string and a port number in
 * a frame that starts with 0x0A 0x0B 0x00 and ends with 0x0D 0x0A. It also writes the frame to the
 * debug log as hex on a background task. BuildTest returns the same fixed byte sequence on every
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace TorviVan
{
    /// <summary>
    /// 摆臂协议组装栏
    /// </summary>
    public class SwingArmProtocolService
    {

        public static byte[] BuildTest()
        {
            var cmds = new List<byte>() { 0x15, 0x01, 0x02, 0x01, 0x01, 0x0D, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x30,0x31,0x32,0x33,  0x7C,0x05, 0x01};
            return cmds.ToArray();
        }


        public static byte[] Build(string order, int portNo)
        {
            // A null or empty order throws before any bytes are built.
            if (string.IsNullOrEmpty(order))
                throw new Exception("条码为空");

            var bytes = new List<byte>() { 0x0A, 0x0B,0x00,};
            // Going through a decimal string gives the same value as a plain cast. For a
            // 12-character order, 9 + 12 = 21, which is stored as 0x15. A sum above 255 throws
            // OverflowException.
            bytes.Add(Convert.ToByte((9 + order.Length).ToString()));
            bytes.Add(0x03); //包裹分栏
            bytes.Add(0x01); //摆臂设备号
            bytes.Add(0x63);
            bytes.Add(0x01); //分栏模式
            // The order length has the same 0–255 limit as the byte above, or the conversion
            // throws.
            bytes.Add(Convert.ToByte(order.Length.ToString()));//运单长度
            bytes.AddRange(System.Text.Encoding.Default.GetBytes(order));//运单信息
            bytes.Add(0x7C); //运单与道口分隔符
            // The port number must be 0–255, or Convert.ToByte throws.
            bytes.Add(Convert.ToByte(portNo.ToString()));//1-16 摆臂协议 对应道口号1-16
            bytes.Add(0x0D);
            bytes.Add(0x0A);

            //分扫日志加入16进制串
            Task.Run(() =>
            {
                string ssc = string.Empty;
                for (int i = 0; i < bytes.Count; i++)
                {
                    ssc += bytes[i].ToString("X2") + "_";
                }
                common.LogHelper.SerialPortInfo.LogDebug($"发送摆臂数据为:{ssc}");
            });

            return bytes.ToArray();
        }

        /// <summary>
        /// 机器编码
        /// </summary>
        public enum DeviceMachine
        {
            /// <summary>
            /// 左
            /// </summary>
            Left = 0x01,
            /// <summary>
            /// 右
            /// </summary>
            Right = 0x01
        }

    }
}
