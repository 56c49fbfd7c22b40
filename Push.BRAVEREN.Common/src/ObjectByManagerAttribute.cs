/*
 * Data-free interface marker, one per interface, inherited.
 */
using System;

namespace Push.BRAVEREN.Common
{
  [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
  public class ObjectByManagerAttribute : Attribute
  {
    public ObjectByManagerAttribute()
    {
    }
  }
}
