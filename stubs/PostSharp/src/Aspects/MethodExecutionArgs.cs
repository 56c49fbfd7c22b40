// Stand-in for PostSharp (not served): PostSharp.Aspects.MethodExecutionArgs.
using System;
using System.Reflection;

namespace PostSharp.Aspects
{
    /// <summary>The call an <see cref="OnMethodBoundaryAspect"/> or <see cref="OnExceptionAspect"/> runs around.</summary>
    public class MethodExecutionArgs
    {
        public MethodExecutionArgs(object instance, Arguments arguments)
        {
            Instance = instance;
            Arguments = arguments;
        }

        public object Instance { get; set; }

        public MethodBase Method { get; set; }

        public Arguments Arguments { get; }

        public object ReturnValue { get; set; }

        public Exception Exception { get; set; }

        public FlowBehavior FlowBehavior { get; set; }

        /// <summary>Free slot kept from <c>OnEntry</c> to <c>OnExit</c> of one call.</summary>
        public object MethodExecutionTag { get; set; }
    }
}
