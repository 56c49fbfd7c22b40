/*
 * Declares a callback signature that takes a method and its arguments and returns an object.
 */
namespace common
{
    public delegate object InvokeCallback(object sender, System.Reflection.MethodBase method,PostSharp.Aspects.Arguments arguments);
}
