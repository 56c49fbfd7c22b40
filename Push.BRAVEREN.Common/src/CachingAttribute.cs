/*
 * Marks a method, once and inherited by overrides, with a dependent-tables string kept as given.
 */
using System;

namespace Push.BRAVEREN.Common
{
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
  public class CachingAttribute : Attribute
  {
    public CachingAttribute(string dependTables)
    {
      DependTables = dependTables;
    }

    public string DependTables { get; private set; }
  }
}
