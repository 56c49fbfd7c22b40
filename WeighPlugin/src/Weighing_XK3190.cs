using System;
using System.Text;

namespace WeighPlugin
{
    /// <summary>
    /// XK3190 continuous output: STX, sign '+'/'-', six weight digits, one digit giving the decimal places, two check
    /// characters, ETX. E.g. STX "+001250" "2" "xx" ETX is 12.50; only kg is accepted.
    /// </summary>
    public class Weighing_XK3190 : BaseWeighing
    {
        protected override void Validate()
        {
            base.Validate();
            if (this.wtype != WeighingType.kg)
                throw new Exception("XK3190系列称重仪不支持kg以外的计量方式。");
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
                // Input collects until at least 40 characters have arrived. The whole cache is
                // then cleared and parsed at once, so if parsing fails those characters are
                // dropped and false is returned.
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
                string source = ReadRawString(buffer, "\x02", "\x03");
                // The ten characters between STX and ETX are the sign, six digits, one
                // decimal-places digit and two check characters.
                if (source.Length == 10)
                {
                    result = decimal.Parse(source.Substring(1, 6));
                    // E.g. digits "001250" with decimal digit 2 give 1250 / 10 / 10 = 12.50.
                    for (int i = int.Parse(source.Substring(7, 1)); i > 0; i--)
                        result /= 10;
                    // The sign is applied last, so the divisions work on the positive value.
                    if (source[0] == '-')
                        result = -result;
                    parsed = true;
                }
            }
            catch (Exception)
            {
                // Any malformed field, such as a non-digit or a bad decimal digit, gives false
                // instead of an exception.
                parsed = false;
            }
            return parsed;
            #endregion
        }
    }

    /// <summary>
    /// XK3190-A7 continuous output: "=" followed by the weight text written backwards, e.g. "=05.2100" is 0012.50;
    /// only kg is accepted.
    /// </summary>
    public class Weighing_XK3190_A7 : BaseWeighing
    {
        protected override void Validate()
        {
            base.Validate();
            if (this.wtype != WeighingType.kg)
                throw new Exception("XK3190-A7系列称重仪不支持kg以外的计量方式。");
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
                // This uses the same 40-character batching as XK3190: the cache is cleared before
                // parsing, whatever the result.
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
                string source = ReadString(buffer, "=", "=");
                if (!string.IsNullOrEmpty(source))
                {
                    // The device sends the weight backwards, so "05.2100" reversed is "0012.50",
                    // which parses to 12.50.
                    char[] chars = source.ToCharArray();
                    Array.Reverse(chars);
                    result = decimal.Parse(new string(chars));
                    parsed = true;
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
