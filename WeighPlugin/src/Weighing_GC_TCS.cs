/*
 * Driver for GC/TCS scales that accepts only the kg unit and reads frames marked by the literal
 * header "ST,NT," and the unit "kg". ReadWeigh buffers serial text until 40 chars have arrived,
 * then parses the whole batch and clears it.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace WeighPlugin
{
    public class Weighing_GC_TCS : BaseWeighing
    {
        /// <summary>
        /// Throwing here stops OpenPort before the port is opened for any unit other than kg.
        /// </summary>
        protected override void Validate()
        {
            base.Validate();
            if (this.wtype != WeighingType.kg)
                throw new Exception("GC/TCS系列称重仪不支持kg以外的计量方式。");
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
                    // Example: "ST,NT,+  12.5kg" gives "+12.5" once spaces are removed, which
                    // parses as 12.5. Frames with any other header are not matched.
                    string source = ReadString(buffer, "ST,NT,", "kg");
                    if (!string.IsNullOrEmpty(source))
                    {
                        result = decimal.Parse(source);    //如果是负值，会把负号解析出来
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
