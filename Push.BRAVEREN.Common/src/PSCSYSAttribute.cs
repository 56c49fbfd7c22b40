/*
 * Data-free method marker, one per method, inherited by overrides.
 */
using System;

namespace Push.BRAVEREN.Common
{
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
  public class PSCSYSAttribute : Attribute
  {
    public PSCSYSAttribute()
    {
    }
  }
}
