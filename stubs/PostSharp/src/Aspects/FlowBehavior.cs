// Stand-in for PostSharp (not served): PostSharp.Aspects.FlowBehavior.
namespace PostSharp.Aspects
{
    /// <summary>What the intercepted method does after an aspect handler returns.</summary>
    public enum FlowBehavior
    {
        /// <summary>Go on as normal; after <c>OnException</c>, rethrow.</summary>
        Default = 0,
        /// <summary>After <c>OnException</c>: swallow the exception and return <c>ReturnValue</c>.</summary>
        Continue = 1,
        /// <summary>Rethrow the exception being handled.</summary>
        RethrowException = 2,
        /// <summary>Return <c>ReturnValue</c> at once (from <c>OnEntry</c> the body does not run).</summary>
        Return = 3,
        /// <summary>Throw <c>MethodExecutionArgs.Exception</c>.</summary>
        ThrowException = 4,
    }
}
