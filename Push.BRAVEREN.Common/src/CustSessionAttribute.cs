/*
 * Session options for an interface or method, one per target: three flags, all false by default,
 * and an optional Type string.
 */
using System;

namespace Push.BRAVEREN.Common
{
  [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Method, AllowMultiple = false)]
  public class CustSessionAttribute : Attribute
  {
    public CustSessionAttribute()
    {
      this.UseAgent = false;
      this.NotValidate = false;
      this.NotActive = false;
    }

    public string Type { get; set; }

    public bool UseAgent { get; set; }

    public bool NotActive { get; set; }

    public bool NotValidate { get; set; }
  }
}
