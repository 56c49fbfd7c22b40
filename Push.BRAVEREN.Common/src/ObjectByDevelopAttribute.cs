/*
 * Data-free interface marker, one per interface, inherited.
 */
using System;

namespace Push.BRAVEREN.Common
{
  [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
  public class ObjectByDevelopAttribute : Attribute
  {
    public ObjectByDevelopAttribute()
    {
    }
  }
}
