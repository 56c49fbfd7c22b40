/*
 * Driver for H1C scales, limited to the kg unit, that reads the number between "wn" and "kg".
 * Serial text is buffered until 40 chars are present, then the whole batch is parsed and cleared,
 * so the ticks in between return false.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace WeighPlugin
{
    public class Weighing_H1C : BaseWeighing
    {
        /// <summary>
        /// This runs at the start of OpenPort, so a non-kg unit throws before the port opens.
        /// </summary>
        protected override void Validate()
        {
            base.Validate();
            if (this.wtype != WeighingType.kg)
                throw new Exception("H1C系列称重仪不支持kg以外的计量方式。");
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
                if (this.cacheString.Length >= 40)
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
                    // Matching ignores case, so "WN" and "KG" match too; "wn 0012.5kg" gives
                    // "0012.5", which parses as 12.5.
                    string source = ReadString(buffer, "wn", "kg");
                    if (!string.IsNullOrEmpty(source))
                    {
                        result = decimal.Parse(source);
                        parsed = true;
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
