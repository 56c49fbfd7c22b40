/*
 * Describes one column change that DcManager.Apply makes when a column matches OldType and
 * OldSize; UseType and UseSize choose which New values apply.
 */
using Push.Core;
using Push.Utils;

namespace Push.Data.Mapping
{
    public class DcColumn : INamedItem
    {
        public string Name { get; set; }

        public DType OldType { get; set; }
        public int OldSize { get; set; }

        public DType NewType { get; set; }
        public int NewSize { get; set; }

        public bool UseType { get; set; }
        public bool UseSize { get; set; }
    }
}
