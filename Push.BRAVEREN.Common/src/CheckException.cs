/*
 * A warning exception with fixed code 999999 whose message gets a "[Check]" prefix.
 */
using Push.Core;

namespace Push.BRAVEREN.Common
{
  public class CheckException : WarnException
  {
    public CheckException(string message) : base(999999, $"[Check]{message}")
    {

    }
  }
}
