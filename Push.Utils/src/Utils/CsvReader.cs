/*
 * Reads one CSV record per Read call from a TextReader and exposes it through Row. A field that
 * opens with a quote and has an odd quote count is still open. Commas inside it do not split, and
 * further physical lines are appended until it closes or input ends. Finished fields lose their
 * outer quotes and doubled quotes become single.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Push.Utils {
    public class CsvReader : IDisposable {
        private TextReader _reader;
        public CsvReader(TextReader reader) {
            _reader = reader;
        }

        public CsvRow Row { get; private set; }

        public bool Read() {
            // At end of input Read returns false and Row keeps the previous record.
            if (_reader.Peek() == -1) return false;

            string line = _reader.ReadLine();
            if (string.IsNullOrEmpty(line)) {
                // A blank line gives a row with zero fields, not one empty field.
                Row = new CsvRow(new string[] { });
                return true;
            }

            int i = 0;
            int nQuote = 0;
            StringBuilder currVal = new StringBuilder();
            List<string> lstVal = new List<string>();
            bool isNew;
            do {
                isNew = true;
                // i is not reset when a line is appended, so scanning resumes at the joined
                // newline, which becomes part of the field.
                for (; i < line.Length; i++) {
                    char c = line[i];
                    if (c == ',' && IsFull(currVal, nQuote)) {
                        lstVal.Add(GetValue(currVal.ToString()));
                        currVal.Clear();
                        nQuote = 0;
                    } else {
                        if (c == '"') nQuote++;
                        currVal.Append(c);
                    }
                }
                // Example: the lines a,"x and y",b yield a, x+NewLine+y and b. The join uses
                // Environment.NewLine, not the original terminator, and an unclosed quote at end
                // of input is kept as it is.
                if (!IsFull(currVal, nQuote) && _reader.Peek() != -1) {
                    line += Environment.NewLine;
                    line += _reader.ReadLine();
                    isNew = false;
                } else {
                    lstVal.Add(GetValue(currVal.ToString()));
                    currVal.Clear();
                    nQuote = 0;
                }
            } while (!isNew);

            Row = new CsvRow(lstVal.ToArray());
            return true;
        }
        protected bool IsFull(StringBuilder currVal, int quote) {
            //规则: CSV的值若以"符号开始,其中应包括偶数个"符号,认为该值是完整的
            //example: 1,"abc""", ==> currVal.ToString()="abc"""
            if (currVal.Length > 0 && currVal[0] == '"') {
                // A value not starting with a quote is always complete, so quotes inside an
                // unquoted value never hold back a comma.
                return quote % 2 == 0;
            } else return true;
        }
        protected string GetValue(string val) {
            //规则: CSV的值若以"符号开始,结束,这符号将不作任何输出
            //example: 1,"abc""", ==> val=abc"
            if (val.Length >= 2 && val.StartsWith("\"") && val.EndsWith("\"")) {
                val = val.Substring(1, val.Length - 2);
                val = val.Replace("\"\"", "\"");
            }
            return val;
        }

        public void Dispose() {
            _reader.Dispose();
        }
    }
}
