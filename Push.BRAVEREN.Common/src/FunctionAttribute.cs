/*
 * Tags a method, once and inherited by overrides, with a function identifier string kept as given.
 */
using System;

namespace Push.BRAVEREN.Common
{
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
  public class FunctionAttribute : Attribute
  {
    public FunctionAttribute(string functionId)
    {
      FunctionID = functionId;
    }

    public string FunctionID { get; private set; }
  }
}
