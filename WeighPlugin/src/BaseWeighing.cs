/*
 * Serial-port handling and frame-text helpers shared by every scale driver here. A driver is used
 * in order: Init stores the port name, baud rate and unit and creates a fresh SerialPort, then
 * OpenPort runs the driver's Validate hook and opens the port. After that the form polls the
 * driver's ReadWeigh, which reads from the protected serialPort and cuts the number out with
 * ReadString or ReadRawString. OpenPort and ClosePort take the same lock, so they do not
 * interleave.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Reflection;
using System.Windows.Forms;

namespace WeighPlugin
{
    public abstract class BaseWeighing : IWeighing
    {
        #region 对象字段
        protected string portName;
        protected int baudRate;
        protected WeighingType wtype;
        /// <summary>
        /// Null until Init runs, so OpenPort, ClosePort and IsOpen all need Init to have been
        /// called first.
        /// </summary>
        protected SerialPort serialPort;
        private Object lockPort = new object();

        #endregion

        #region 构造方法

        protected BaseWeighing() { }

        #endregion

        #region IWeighing 成员

        public abstract bool ReadWeigh(out decimal result);

        public void Init(string portName, int baudRate, WeighingType wtype)
        {
            this.wtype = wtype;
            this.portName = portName;
            this.baudRate = baudRate;
            this.serialPort = new SerialPort();
        }

        /// <summary>
        /// Drivers override this to reject unsupported settings by throwing. It runs before the try
        /// in OpenPort, so such an exception reaches the caller instead of the message box.
        /// </summary>
        protected virtual void Validate()
        {

        }

        public void OpenPort()
        {
            Validate();
            try
            {
                lock (this.lockPort)
                {
                    // An already-open port is closed first, so a new name or baud rate from Init
                    // takes effect.
                    if (this.serialPort.IsOpen)
                    {
                        this.serialPort.Close();
                    }
                    if (this.serialPort.IsOpen == false)
                    {
                        this.serialPort.PortName = portName;
                        this.serialPort.BaudRate = baudRate;
                        // ISO-8859-1 maps each byte 0-255 to the char with the same code, so raw
                        // bytes come through ReadExisting one for one.
                        this.serialPort.Encoding = Encoding.GetEncoding("iso-8859-1");
                        this.serialPort.Open();
                    }
                }
            }
            catch (Exception ex)
            {
                // Reflection wraps real errors in TargetInvocationException, so the chain is
                // unwrapped until the message names the actual cause. Open failures are shown and
                // swallowed, which leaves IsOpen false.
                while (ex != null && ex is TargetInvocationException)
                    ex = ex.InnerException;
                System.Windows.Forms.MessageBox.Show(string.Format("启用称重仪失败, 端口:{0}不能打开, 异常: {1}!", portName, ex.Message), "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        public void ClosePort()
        {
            lock (this.lockPort)
            {
                if (this.serialPort.IsOpen)
                {
                    this.serialPort.Close();
                }
            }
        }

        public bool IsOpen
        {
            get { return this.serialPort.IsOpen; }
        }

        #endregion

        #region 辅助方法

        protected bool StartWith(string source, string value)
        {
            // Formatting through "{0}" turns a null source into an empty string, and the match
            // ignores case, so "KG" matches "kg".
            return string.Format("{0}", source).StartsWith(value, StringComparison.CurrentCultureIgnoreCase);
        }

        protected bool EndWith(string source, string value)
        {
            return string.Format("{0}", source).EndsWith(value, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Finds the first place where from occurs, then the shortest run after it that ends with
        /// to, and returns the text between them with colons, spaces, CR and LF removed. It returns
        /// empty when no such pair exists, including for empty input. Example: "xxwn 12.5kgwn" with
        /// "wn" and "kg" cuts out " 12.5", which becomes "12.5".
        /// </summary>
        protected string ReadString(string inputValue, string from, string to)
        {
            for (int i = 0; i < inputValue.Length; i++)
            {
                string temp = inputValue.Substring(i);
                if (this.StartWith(temp, from))
                {
                    // j starts one past the end of from, so a candidate always holds at least one
                    // char after from.
                    for (int j = from.Length + 1; j <= temp.Length; j++)
                    {
                        if (this.EndWith(temp.Substring(0, j), to))
                        {
                            temp = temp.Substring(0, j);
                            // Drops from at the front and to at the end, keeping only the middle.
                            temp = temp.Substring(from.Length, temp.Length - from.Length - to.Length);
                            temp = temp.Replace(":", string.Empty);
                            temp = temp.Replace(" ", string.Empty);
                            temp = temp.Replace("\r", string.Empty);
                            temp = temp.Replace("\n", string.Empty);
                            return temp;
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Runs the same search as ReadString but returns the middle text untouched, so the line
        /// breaks that callers split on are kept.
        /// </summary>
        protected string ReadRawString(string inputValue, string from, string to)
        {
            for (int i = 0; i < inputValue.Length; i++)
            {
                string temp = inputValue.Substring(i);
                if (this.StartWith(temp, from))
                {
                    for (int j = from.Length + 1; j <= temp.Length; j++)
                    {
                        if (this.EndWith(temp.Substring(0, j), to))
                        {
                            temp = temp.Substring(0, j);
                            temp = temp.Substring(from.Length, temp.Length - from.Length - to.Length);
                            return temp;
                        }
                    }
                }
            }
            return string.Empty;
        }

        #endregion
    }
}
