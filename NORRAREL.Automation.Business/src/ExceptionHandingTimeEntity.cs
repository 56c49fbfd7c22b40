/*
 * Declares ExceptionHandingTimeEntity as an empty class with no members.
 */
using Newtonsoft.Json.Linq;

namespace NORRAREL.Automation.Business
{
    public class ExceptionHandingTimeEntity
    {
    }
}
