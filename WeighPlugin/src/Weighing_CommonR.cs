/*
 * Works like the generic driver, except that the text between the configured markers is read
 * backwards before parsing, so digits sent in reverse order come out right. The constructor turns
 * the configured prefix, suffix and exclude codes into characters. ReadWeigh batches serial text
 * until 50 chars are buffered, then ParseWeigh extracts the text, reverses it, filters it and
 * parses it.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

namespace WeighPlugin
{
    public class Weighing_CommonR : BaseWeighing
    {
        private string prefix;
        private string suffix;
        private List<char> excludes;
        protected StringBuilder cacheString = new StringBuilder();

        public Weighing_CommonR()
        {
            try
            {
                WeighConfigInfo configInfo = WeighConfigManager.ReadConfig();
                // Each setting is a list of space-separated hex codes, one per character, so "41
                // 42" becomes "AB". A conversion error shows the warning and leaves this field and
                // the later ones unset, so parsing then fails inside ParseWeigh's try.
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
                // Waiting for 50 chars lets a full frame arrive. The buffer is then emptied whole,
                // which drops any leftover partial frame.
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
                // Units other than kg are never parsed here, so the result stays false.
                if (this.wtype == WeighingType.kg)
                {
                    string source = ReadString(buffer, prefix, suffix);
                    if (!string.IsNullOrEmpty(source))
                    {
                        StringBuilder sbTemp = new StringBuilder();
                        // Walking down from the last index reverses the text and skips excluded
                        // chars along the way: "05.21" becomes "12.50", which parses as 12.50.
                        for (int i = source.Length - 1; i >= 0; i--)
                        {
                            var ch = source[i];
                            if (!excludes.Contains(ch))
                                sbTemp.Append(ch);
                        }
                        // Parsing uses the current culture, and a bad number is caught and
                        // reported as false.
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
