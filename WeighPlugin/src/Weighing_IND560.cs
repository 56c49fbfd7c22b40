/*
 * Driver for IND560 scales, limited to kg, that reads a block of lines set off by blank lines.
 * ReadWeigh waits for 110 buffered chars. ParseWeigh then takes the raw text between two CRLF
 * pairs, splits it into lines and parses the line that carries the "kg N" marker.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace WeighPlugin
{
    public class Weighing_IND560 : BaseWeighing
    {
        protected override void Validate()
        {
            base.Validate();
            if (this.wtype != WeighingType.kg)
                throw new Exception("IND560系列称重仪不支持kg以外的计量方式。");
        }

        protected StringBuilder cacheString = new StringBuilder();

        public override bool ReadWeigh(out decimal result)
        {
            #region 方法体
            result = 0;
            bool readedFlag = false;
            if (this.IsOpen)
            {
                this.cacheString.Append(this.serialPort.ReadExisting());
                if (this.cacheString.Length >= 110)
                {
                    string buffer = this.cacheString.ToString();
                    this.cacheString.Remove(0, this.cacheString.Length);
                    readedFlag = this.ParseWeigh(buffer, out result);
                }
            }
            return readedFlag;
            #endregion
        }

        private bool ParseWeigh(string buffer, out decimal result)
        {
            #region 方法体
            result = 0;
            bool parsed = false;
            try
            {
                if (this.wtype == WeighingType.kg)
                {
                    // ReadRawString keeps the line breaks so the block can be split into lines
                    // below.
                    string source = ReadRawString(buffer, "\r\n\r\n", "\r\n\r\n");
                    if (!string.IsNullOrEmpty(source))
                    {
                        string[] words = source.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var word in words)
                        {
                            // Every matching line is parsed, so the last one wins. "   12.34 kg N"
                            // becomes "   12.34 ", and decimal.Parse accepts the surrounding
                            // spaces, giving 12.34.
                            if (word.Contains("kg N"))
                            {
                                result = decimal.Parse(word.Replace("kg N", ""));
                                parsed = true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                parsed = false;
            }
            return parsed;
            #endregion
        }
    }
}
