/*
 * Holds one CSV record's fields. Count is fixed from values.Length at construction, so values must
 * be non-null.
 */
namespace Push.Utils
{
    public class CsvRow{
        public CsvRow(string[] values) {
            this.Values = values;
            this.Count = values.Length;
        }
        public int Count { get; private set; }
        public string[] Values { get; private set; }
    }
}
