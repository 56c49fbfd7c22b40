/*
 * Generic driver whose frame markers come from the saved config instead of being fixed. The
 * constructor turns the configured prefix, suffix and exclude lists into characters. ReadWeigh
 * gathers serial text into cacheString and, once 50 chars have built up, passes the whole batch to
 * ParseWeigh. ParseWeigh cuts out the text between the markers, drops excluded characters and
 * parses a decimal.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

namespace WeighPlugin
{
    public class Weighing_Common : BaseWeighing
    {
        private string prefix;
        private string suffix;
        private List<char> excludes;
        protected StringBuilder cacheString = new StringBuilder();

        public Weighing_Common()
        {
            try
            {
                WeighConfigInfo configInfo = WeighConfigManager.ReadConfig();
                // Each setting is a list of space-separated hex codes, one per character, so "41
                // 42" becomes "AB", and a null or empty setting gives an empty string. If any code
                // fails to convert, the warning is shown and this field and those after it stay
                // unset. ParseWeigh then throws inside its try and reports no reading.
                string[] words = string.Format("{0}", configInfo.Prefix).Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                StringBuilder sbTemp = new StringBuilder();
                foreach (string word in words)
                {
                    sbTemp.Append((char)Convert.ToInt32(word, 16));
                }
                this.prefix = sbTemp.ToString();
                words = string.Format("{0}", configInfo.Suffix).Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                sbTemp = new StringBuilder();
                foreach (string word in words)
                {
                    sbTemp.Append((char)Convert.ToInt32(word, 16));
                }
                this.suffix = sbTemp.ToString();
                words = string.Format("{0}", configInfo.Excludes).Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                excludes = new List<char>();
                foreach (string word in words)
                {
                    excludes.Add((char)Convert.ToInt32(word, 16));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("通用称参数配置不正确, 异常: " + ex.Message, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        public override bool ReadWeigh(out decimal result)
        {
            #region 方法体
            result = 0;
            bool readedFlag = false;
            if (this.IsOpen)
            {
                this.cacheString.Append(this.serialPort.ReadExisting());
                // The whole batch is parsed and then cleared, so text after the first complete
                // frame is dropped, including any partial frame.
                if (this.cacheString.Length >= 50)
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
                // Only the kg unit is parsed; for any other unit this returns false.
                if (this.wtype == WeighingType.kg)
                {
                    string source = ReadString(buffer, prefix, suffix);
                    if (!string.IsNullOrEmpty(source))
                    {
                        StringBuilder sbTemp = new StringBuilder();
                        foreach (var ch in source)
                        {
                            if (!excludes.Contains(ch))
                                sbTemp.Append(ch);
                        }
                        // decimal.Parse follows the current culture, and a malformed number lands
                        // in the catch and returns false.
                        result = decimal.Parse(sbTemp.ToString());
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
