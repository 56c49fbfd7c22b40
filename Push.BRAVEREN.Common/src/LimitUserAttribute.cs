/*
 * Attaches a limit project id and a flag to an interface or method, once and inherited.
 */
using System;

namespace Push.BRAVEREN.Common
{
  [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
  public class LimitUserAttribute : Attribute
  {
    public LimitUserAttribute(string lmtPrjId)
    {
      LmtPrjID = lmtPrjId;
      // LmtFlag defaults to "N" when only the project id is given.
      LmtFlag = "N";
    }
    public LimitUserAttribute(string lmtPrjId, string lmtFlag)
    {
      LmtPrjID = lmtPrjId;
      LmtFlag = lmtFlag;
    }

    public string LmtPrjID { get; private set; }
    public string LmtFlag { get; private set; }
  }
}
