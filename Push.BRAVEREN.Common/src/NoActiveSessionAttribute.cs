/*
 * Data-free method marker; only its presence on a method counts.
 */
using System;

namespace Push.BRAVEREN.Common
{
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
  public class NoActiveSessionAttribute : Attribute
  {
  }
}
