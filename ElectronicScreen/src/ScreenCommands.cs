/*
 * Builds byte commands for a text display and lays text out on a 128×64 pixel area. Each command
 * packet is framed by BuildCmd: the Start marker, a length byte, the content, and a trailing byte
 * from the Xor extension. BuildTextObjects wraps text into rows of columns, and BuildRows and
 * BuildText turn those rows into raw element bytes; these can be passed as the payload of
 * BuildAddPageCmd. Text width is the gb2312 byte count times CharWidth. The only state kept
 * between calls is the page-flag list that BuildSettingCmd rewrites.
 */
using common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElectronicScreen
{
    public class ScreenCommands
    {
        public static readonly Encoding DefaultEncoding = Encoding.GetEncoding("gb2312");  //默认编码
        /// <summary>
        /// BuildCmd writes these four bytes at the head of every framed packet, before the length
        /// byte.
        /// </summary>
        public static readonly byte[] Start = { 0x7E, 0x08, 0x00, 0x02 };

        //命令字
        public const byte RequireReply = 0x00;    //是否需要响应(0:不响应 1:响应)
        public const byte UnloaderCmd = 0x04;     //泊位号
        public const byte CarSignCmd = 0x05;      //车辆牌照
        public const byte SettingCmd = 0x06;      //设置      
        public const byte DeleltePageCmd = 0x07;  //删除页面
        public const byte AddPageCmd = 0x08;      //增加页面
        /// <summary>
        /// Ends each name in BuildUnloaderCmd and each text element in BuildText.
        /// </summary>
        public const byte Separator = 10;


        public const int MaxScreenWidth = 128;
        public const int MaxScreenHeight = 64;
        /// <summary>
        /// Width in pixels of one encoded byte: an ASCII character is 6 px wide and a double-byte
        /// gb2312 character is 12 px wide.
        /// </summary>
        public const int CharWidth = 6;
        public const int CharHeight = 12;
        /// <summary>
        /// Shared by every BuildSettingCmd call. It holds 13 flags that start at 0x01, and each
        /// call changes one entry permanently, so earlier settings stay in later packets.
        /// </summary>
        static List<byte> pageFlags = Enumerable.Repeat((byte)0x01, 13).ToList();


        /// <summary>
        /// 构建泊位命令字
        /// </summary>
        /// <param name="color">颜色</param>
        /// <param name="nameList">泊位名称列表</param>
        /// <returns></returns>
        public static byte[] BuildUnloaderCmd(byte color, List<string> nameList)
        {
            return BuildCmd(content =>
            {
                content.Add(UnloaderCmd);       //命令字
                content.Add(color);             //颜色
                // Only the first four names are sent. Each is cut to at most 8 bytes at a
                // character boundary and is not padded, so five double-byte characters yield four
                // of them (8 bytes).
                foreach (var name in nameList.Take(4))
                {
                    content.AddRange(ToBytes(name, 8));
                    content.Add(Separator);         //分隔符
                }
            });
        }


        /// <summary>
        /// 构建车位命令字
        /// </summary>
        /// <param name="color"></param>
        /// <param name="carSign"></param>
        /// <returns></returns>
        public static byte[] BuildCarSignCmd(byte color, string carSign)
        {
            return BuildCmd(content =>
            {
                content.Add(CarSignCmd);   //命令字
                content.Add(color);        //车位状态
                content.Add(0x02);         //字库字体大小 ，0表示 5＊7 点阵，1表示 6＊12 点阵
                // No byte limit is given here, so the whole plate text is encoded.
                content.AddRange(ToBytes(carSign));   //内容
            });
        }


        /// <summary>
        /// 构建增加页面命名
        /// </summary>
        /// <param name="pageNo">页面号</param>
        /// <param name="bytes">内容</param>
        /// <param name="scrollSpeed">滚屏速度</param>
        /// <returns></returns>
        public static byte[] BuildAddPageCmd(int pageNo, byte[] bytes, int scrollSpeed = 7)
        {
            return BuildCmd(content =>
            {
                content.Add(AddPageCmd);               //命令字
                // The page number and scroll speed are cast to byte, so values above 255 wrap
                // modulo 256.
                content.Add((byte)pageNo);             //增加页号
                content.Add((byte)scrollSpeed);        //滚屏速度  0滚屏速度最低，128滚屏速度最高
                // The payload is appended unchanged and is counted in the length byte.
                content.AddRange(bytes);
            });
        }


        /// <summary>
        /// 构建删除页面命令
        /// </summary>
        /// <param name="pageNo">页面号</param>
        /// <returns></returns>
        public static byte[] BuildDeletePageCmd(int pageNo)
        {
            return BuildCmd(content =>
            {
                content.Add(DeleltePageCmd);             //命令字
                // For page 3 the frame is 7E 08 00 02 03 00 07 03 followed by the check byte,
                // because the content holds 3 bytes.
                content.Add((byte)pageNo);             //删除页号
            });
        }

        /// <summary>
        /// 构建设置循环间隔命令
        /// </summary>
        /// <param name="interval">循环间隔</param>
        /// <param name="pageNo">页面号</param>
        /// <param name="flag">01:有效   00 :无效</param>
        /// <returns></returns>
        public static byte[] BuildSettingCmd(int interval, int pageNo, int flag)
        {
            return BuildCmd(content =>
            {
                content.Add(SettingCmd);             //设置命令
                // The interval is sent big-endian in two bytes, so 1000 (0x03E8) becomes 0x03,
                // 0xE8 and bits above 16 are dropped.
                content.Add((byte)(interval >> 8 & 0xFF));
                content.Add((byte)(interval & 0xFF));
                // pageNo is 1-based and must be 1..13, otherwise the list indexer throws. The
                // whole 13-byte flag list is then sent, not just this page's flag.
                pageFlags[pageNo - 1] = (byte)flag;
                content.AddRange(pageFlags);
            });
        }

        /// <summary>
        /// 构建行命令
        /// </summary>
        /// <param name="rows">行列表</param>
        /// <returns></returns>
        public static byte[] BuildRows(List<Row> rows)
        {
            var bytes = new List<byte>();
            // Columns are concatenated row by row with no framing of their own; each element
            // carries its own trailing Separator.
            foreach (var row in rows)
            {
                foreach (var column in row.Columns)
                {
                    bytes.AddRange(BuildColumn(column));
                }
            }
            return bytes.ToArray();
        }

        /// <summary>
        ///  构建列命令
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public static byte[] BuildColumn(Column column)
        {
            // The column's own position, width, alignment and scroll flag are passed through
            // unchanged.
            return BuildText(column.Text, column.Color, column.X, column.Y, column.Align, column.Width, column.Scoll);
        }
        /// <summary>
        /// 构建文字对象命令
        /// </summary>
        /// <param name="textObjects">文本对象列表</param>
        /// <param name="x">整个控件左上角x坐标</param>
        /// <param name="y">整个控件左上角y坐标</param>
        /// <param name="align">对齐方式</param>
        /// <param name="width">控件宽度</param>
        /// <returns></returns>
        public static byte[] BuildTextObjects(List<TextObject> textObjects, int x, int y, TextAlign align = TextAlign.Left, int width = 128)
        {
            // Kept so that x can return to the left edge after each line wrap.
            var leftMost = x;
            //调整宽度
            if (x + width > MaxScreenWidth) width = MaxScreenWidth - x;
            //行列表 
            var rows = new List<Row>();
            //列列表
            var columns = new List<Column>();
            //剩下的宽度
            var remainWidth = width;
            //行间距
            var rowMargin = 4;
            //遍历文本对象
            foreach (var textObject in textObjects)
            {
                var text = textObject.Text;
                while (text.Length > 0)
                {
                    // 计算文本宽度
                    var textWidth = GetTextWidth(text);
                    // 剩下的宽度不足一个字符时，换到下一行
                    if (textWidth > remainWidth && remainWidth < CharWidth && columns.Count > 0)
                    {
                        y += rowMargin + CharHeight;
                        rows.Add(Row.NewRow(columns));
                        columns = new List<Column>();
                        remainWidth = width;
                        x = leftMost;
                        continue;
                    }
                    // 把文本变成字节数组，如果文本宽度大于剩下的宽度，则文本按剩下的宽度截断
                    var textBytes = ToBytes(text, textWidth > remainWidth ? remainWidth / CharWidth : 0, out int textIndex);

                    // The column starts with the full text and width, and is trimmed below if it
                    // overflows.
                    var column = new Column { X = x, Y = y, Color = textObject.Color, Text = text, Width = textWidth };
                    columns.Add(column);
                    //如果文本宽度大于剩下的宽度
                    if (textWidth > remainWidth)
                    {
                        // Example: with width 128 and 25 ASCII characters (150 px), 21 bytes fit,
                        // so this column gets 21 characters and 126 px. The remaining 4 characters
                        // loop again on a new row, 16 px lower.
                        textWidth = textBytes.Length * CharWidth;
                        column.Text = text.Substring(0, textIndex);
                        column.Width = textWidth;
                        text = text.Substring(textIndex); // text剩下的文本
                        //纵坐标往下,一行完
                        y += rowMargin + CharHeight;
                        //添加行
                        rows.Add(Row.NewRow(columns));
                        //新列列表
                        columns = new List<Column>();
                        //重置宽度
                        remainWidth = width;
                        //重置x
                        x = leftMost;
                    }
                    else
                    {
                        remainWidth -= textWidth;
                        text = string.Empty;
                        // The text fits, so it is consumed and the next column starts right after
                        // it.
                        x += textWidth;
                    }
                }
            }

            // Adds the unfinished last line.
            if (columns.Count > 0)
                rows.Add(Row.NewRow(columns));


            //垂直位置
            var offsetY = rows.Count > 1 ? (rows.Count * (CharHeight + rowMargin) - rowMargin) / 2 : CharWidth;
            foreach (var row in rows)
            {
                var offsetX = 0;
                var xLength = row.Columns.Sum(column => column.Width);
                // Alignment is applied per row. A 24 px row centred in 128 px gets offsetX
                // (128−24)/2 = 52.
                if (align == TextAlign.Right) offsetX = width - xLength;
                else if (align == TextAlign.Center) offsetX = (width - xLength) / 2;
                foreach (var column in row.Columns)
                {
                    column.Y -= offsetY;
                    column.X += offsetX;
                }
            }

            // Each column's Width equals its own text width, so BuildText adds no alignment offset
            // and does not truncate these columns again.
            return BuildRows(rows);
        }

        /// <summary>
        /// 构建文字命令
        /// </summary>
        /// <param name="text">文字</param>
        /// <param name="color">文字颜色</param>
        /// <param name="x">起始横坐标</param>
        /// <param name="y">起始纵坐标</param>
        /// <param name="width">控件宽度</param>
        /// <param name="align">对齐方式</param>
        /// <param name="scroll">是否滚动</param>
        /// <returns></returns>
        public static byte[] BuildText(string text, byte color, int x, int y, TextAlign align = TextAlign.Left, int width = 128, bool scroll = false)
        {
            //获取文本宽度
            var textWidth = GetTextWidth(text);
            //调整宽度
            if (x + width > MaxScreenWidth) width = MaxScreenWidth - x;

            //处理对齐,只针对不能滚动的文字
            if (textWidth <= width)
            {
                // Alignment applies only when the text fits. For example, "AB" (12 px) centred in
                // 128 px moves x by 58.
                if (align == TextAlign.Right) x += width - textWidth;
                else if (align == TextAlign.Center) x += (width - textWidth) / 2;
            }

            // Non-scrolling text that is too wide is cut to width/6 bytes. Scrolling text is sent
            // in full.
            var textBytes = ToBytes(text, !scroll && textWidth > width ? width / CharWidth : 0);

            var content = new List<byte>();
            // Scroll mode is set only when scrolling is requested and the text is actually wider
            // than the control.
            content.Add(scroll && textWidth > width ? (byte)0x01 : (byte)0x00);      //滚屏模式(0为非滚屏状态，1为滚屏状态)
            // x and y are cast to byte, so values above 255 wrap.
            content.Add((byte)x);     //起始横坐标(以 6点为单位，76止)
            content.Add((byte)y);     //起始纵坐标(以 12 行为单位，0 起，5

            //当文字宽度小于图元宽度时（非滚动的状态下），图元宽度以文本宽度为准，否则以图元宽度为准
            content.Add(scroll ? (byte)width : (byte)(textBytes.Length * CharWidth));
            content.Add(color);       //颜色
            content.AddRange(textBytes);       //显示文本
            content.Add(Separator);         //显示字库输入的最后指令码（见指令解释），不存储
            return content.ToArray();
        }



        /// <summary>
        /// 获取文本宽度
        /// </summary>
        /// <param name="text">文本</param>
        /// <returns></returns>
        private static int GetTextWidth(string text)
        {
            // Width comes from the encoded byte count, so one Chinese character (two gb2312 bytes)
            // counts as 12 px.
            return DefaultEncoding.GetByteCount(text) * CharWidth;
        }


        /// <summary>
        /// 构建命令
        /// </summary>
        /// <param name="contentAction"></param>
        /// <returns></returns>
        private static byte[] BuildCmd(Action<List<byte>> contentAction)
        {
            var bytes = new List<byte>();
            bytes.AddRange(Start);
            //内容
            var content = new List<byte> { 0x00 };  // 0x00：需要响应,发送端不需要识别，但必须加入      
            contentAction(content);
            //长度
            bytes.Add((byte)content.Count);
            bytes.AddRange(content);
            //计算异或值
            bytes.Add(bytes.Xor());
            return bytes.ToArray();


        }


        /// <summary>
        /// 字符串转字节
        /// </summary>
        /// <param name="content">字符串内容</param>
        /// <param name="maxBytesCount">最大字节数</param>
        /// <returns></returns>
        static byte[] ToBytes(string content, int maxBytesCount = 0)
        {
            return ToBytes(content, maxBytesCount, out int outIndex);
        }


        /// <summary>
        /// 字符串转字节
        /// </summary>
        /// <param name="content">字符串内容</param>
        /// <param name="maxBytesCount">最大字节数</param>
        /// <param name="outIndex">输出字符串index,maxBytesCount非0时生效</param>
        /// <returns></returns>
        static byte[] ToBytes(string content, int maxBytesCount, out int outIndex)
        {
            // A null or empty string yields no bytes, and outIndex 0.
            if (string.IsNullOrEmpty(content))
            {
                outIndex = 0;
                return new byte[0];
            }

            outIndex = content.Length;
            // A limit of 0 or less means the full text is encoded, with outIndex equal to the text
            // length.
            if (maxBytesCount <= 0) return DefaultEncoding.GetBytes(content);

            var bytes = new List<byte>();
            var chars = content.ToCharArray();
            for (int i = 0; i < chars.Length; ++i)
            {
                //尝试获取一个硬屏编码字节
                var tryBytes = DefaultEncoding.GetBytes(chars, i, 1);
                if (bytes.Count + tryBytes.Length > maxBytesCount)
                {
                    //增加后超过字节个数
                    outIndex = i;
                    break;
                }
                bytes.AddRange(tryBytes);
            }
            return bytes.ToArray();

        }
    };
}
