/*
 * Writes each CsvRow as comma-separated fields followed by WriteLine. A field that contains a
 * quote, a newline or a comma is quoted so that CsvReader can read it back. Dispose disposes the
 * wrapped TextWriter.
 */
using System;
using System.IO;

namespace Push.Utils
{
    public class CsvWriter : IDisposable {
        private TextWriter _writer;
        public CsvWriter(TextWriter writer) {
            _writer = writer;
        }

        public void Write(CsvRow row) {
            // A row with null Values writes only a line terminator, which CsvReader reads back as
            // a zero-field row.
            if (row.Values != null) {
                for (int i = 0; i < row.Values.Length; i++) {
                    if (i != 0) _writer.Write(",");

                    _writer.Write(FmtValue(row.Values[i]));
                }
            }
            _writer.WriteLine();
        }

        protected string FmtValue(string value) {
            if (!string.IsNullOrEmpty(value)) {
                if (value.Contains("\"")) {
                    // Inner quotes are doubled before wrapping: say "hi" becomes "say ""hi""".
                    value = value.Replace("\"", "\"\"");
                    value = "\"" + value + "\"";
                } else if (value.Contains("\n") || value.Contains(Environment.NewLine)) {
                    value = "\"" + value + "\"";
                } else if (value.Contains(",")) {
                    value = "\"" + value + "\"";
                }
            }
            return value;
        }

        public void Dispose() {
            _writer.Dispose();
        }
    }

}
