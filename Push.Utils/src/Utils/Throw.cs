/*
 * Raises WarnException for common argument and data errors; each method throws and never returns
 * normally. Each method pairs a numeric code with a message from R.G. The methods that take an
 * argument insert it at {0} of that message.
 */
using Push.Core;

namespace Push.Utils
{
    public class Throw
    {
        public static void ArguNull(string arguName)
        {
            throw new WarnException(1010001, string.Format(R.G(101001001, ""), arguName));
        }
        public static void ArguIllegal(string arguName)
        {
            throw new WarnException(1010012, string.Format(R.G(101001012, ""), arguName));
        }
        public static void Repeat(object item)
        {
            throw new WarnException(1010002, string.Format(R.G(101001002, ""), item));
        }
        public static void NotExists(object item)
        {
            throw new WarnException(1010006, string.Format(R.G(101001006, ""), item));
        }
        public static void NotSupported(string item)
        {
            throw new WarnException(1010007, string.Format(R.G(101001007, ""), item));
        }
        public static void OutOfRange()
        {
            throw new WarnException(1010003, R.G(101001003, ""));
        }
        public static void RecordNotFitType()
        {
            throw new WarnException(1010004, R.G(101001004, ""));
        }
        public static void NotMapping(string column)
        {
            throw new WarnException(1010005, string.Format(R.G(101001005, ""), column));
        }
        public static void IsClosed(string name)
        {
            throw new WarnException(1010011, string.Format(R.G(101001011, ""), name));
        }
    }
}
