/*
 * Tags an interface or method with an integer object type, once per target and inherited.
 */
using System;

namespace Push.BRAVEREN.Common
{
  [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
  public class ObjectByPublicAttribute : Attribute
  {
    public ObjectByPublicAttribute(int objType)
    {
      ObjType = objType;
    }

    public int ObjType { get; private set; }
  }
}
