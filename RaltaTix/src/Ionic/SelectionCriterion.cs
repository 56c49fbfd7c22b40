/*
 * Defines criteria that test either a file on disk or a zip entry. The size criterion compares a
 * length against a stored size with one of six comparison operators.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Ionic.Zip;

namespace Ionic {
    internal abstract class SelectionCriterion {
        internal virtual bool Verbose { get; set; }
        internal abstract bool Evaluate(string filename);
        internal abstract bool Evaluate(ZipEntry entry);

        /// <summary>
        /// Calls are removed at compile time unless the SelectorTrace symbol is defined, and the
        /// body is empty anyway.
        /// </summary>
        [Conditional("SelectorTrace")]
        protected static void CriterionTrace(string format, params object[] args) {
        }
    }

    internal class SizeCriterion : SelectionCriterion {
        internal ComparisonOperator Operator;
        internal long Size;

        /// <summary>
        /// Output has the form "size", the operator's description from EnumUtil, then the number,
        /// for example "size" followed by the description and 1024.
        /// </summary>
        public override string ToString() {
            var sb = new StringBuilder();
            sb.Append("size ")
                .Append(EnumUtil.GetDescription(Operator))
                .Append(" ")
                .Append(Size.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// FileInfo.Length throws if the file does not exist, and that exception reaches the
        /// caller.
        /// </summary>
        internal override bool Evaluate(string filename) {
            var fi = new FileInfo(filename);
            return _Evaluate(fi.Length);
        }

        private bool _Evaluate(long Length) {
            var result = false;
            switch (Operator) {
                case ComparisonOperator.GreaterThanOrEqualTo:
                    result = Length >= Size;
                    break;
                case ComparisonOperator.GreaterThan:
                    result = Length > Size;
                    break;
                case ComparisonOperator.LesserThanOrEqualTo:
                    result = Length <= Size;
                    break;
                case ComparisonOperator.LesserThan:
                    result = Length < Size;
                    break;
                case ComparisonOperator.EqualTo:
                    result = Length == Size;
                    break;
                case ComparisonOperator.NotEqualTo:
                    result = !(Length == Size);
                    break;

                // An operator value outside the six handled cases throws instead of evaluating to
                // false.
                default:
                    throw new ArgumentException("Operator");
            }

            return result;
        }

        internal override bool Evaluate(ZipEntry entry) {
            // Uses the uncompressed size, so the same criterion measures a zip entry as it would
            // the extracted file on disk.
            return _Evaluate(entry.UncompressedSize);
        }
    }
}
