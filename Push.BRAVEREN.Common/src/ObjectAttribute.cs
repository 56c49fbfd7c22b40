/*
 * Tags an interface, once and inherited, with an integer object type.
 */
using System;

namespace Push.BRAVEREN.Common
{
  [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
  public class ObjectAttribute : Attribute
  {
    public ObjectAttribute(int objType)
    {
      ObjType = objType;
    }

    public int ObjType { get; private set; }
  }
}
