/*
 * Tags an interface, once and inherited, with the allowed client identifiers as given; the array
 * may be empty.
 */
using System;

namespace Push.BRAVEREN.Common
{
  [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
  public class ClientAttribute : Attribute
  {
    public ClientAttribute(params string[] allowClients)
    {
      AllowClients = allowClients;
    }

    public string[] AllowClients { get; private set; }
  }
}
