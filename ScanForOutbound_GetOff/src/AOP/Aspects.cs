using System;
using PostSharp.Aspects;

namespace ScanForOutbound_GetOff
{
    /// <summary>
    /// Each read and write of the property it marks runs under a lock on the object that holds it.
    /// </summary>
    [Serializable]
    public class LockAttribute : LocationInterceptionAspect
    {
        public override void OnGetValue(LocationInterceptionArgs args)
        {
            lock (args.Instance)
            {
                args.ProceedGetValue();
            }
        }

        public override void OnSetValue(LocationInterceptionArgs args)
        {
            lock (args.Instance)
            {
                args.ProceedSetValue();
            }
        }
    }

    /// <summary>
    /// Trace-log mark of a request object (like [Log], it changes nothing).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TransLogAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a method whose own body runs as written.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class PerformOriginalImplementationAttribute : Attribute
    {
    }
}

namespace common.AOP
{
    /// <summary>
    /// An exception of the method it marks goes on to the caller.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RethowAttribute : Attribute
    {
    }
}

namespace Aspect
{
    /// <summary>
    /// Trace-log mark with the action's description and control name (like [Log], it changes nothing).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class LogAspect : Attribute
    {
        public LogAspect(string description, string name)
        {
        }
    }

    /// <summary>
    /// Trace-log mark of a method (like [Log], it changes nothing).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MethodLogAspect : Attribute
    {
    }
}
