/*
 * Declares callback signatures that carry the invoked method and its PostSharp argument
 * collection.
 */
using common.Handle;
using PostSharp.Aspects;

namespace common.Aspects
{
    /// <summary>
    /// Also receives a result object, and returns nothing.
    /// </summary>
    public delegate void InvokeAfterCallback(object sender, System.Reflection.MethodBase method, PostSharp.Aspects.Arguments arguments,object result);
    public delegate object InvokeBeforeCallback(object sender, System.Reflection.MethodBase method, PostSharp.Aspects.Arguments arguments);
}
