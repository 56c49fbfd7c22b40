/*
 * Names a class and an implementation for an interface as two strings, one per interface,
 * read-only after construction.
 */
using System;

namespace Push.BRAVEREN.Common
{
  [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false)]
  public class ServiceImplAttribute : Attribute
  {
    public ServiceImplAttribute(string className, string implName)
    {
      ClassName = className;
      ImplName = implName;
    }

    public string ClassName { get; }
    public string ImplName { get; }
  }
}
