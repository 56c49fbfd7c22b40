using PostSharp.Aspects;
using System;

namespace common
{
    /// <summary>
    /// Logs each call of the method it marks, and the exception when one leaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Constructor)]
    public class LogMethodAttribute : OnMethodBoundaryAspect
    {
        public override void OnEntry(MethodExecutionArgs args)
        {
            LogHelper.MethodInfo.LogDebug(args.Method?.DeclaringType?.Name + "." + args.Method?.Name);
        }

        public override void OnException(MethodExecutionArgs args)
        {
            LogHelper.Error(args.Method?.DeclaringType?.Name + "." + args.Method?.Name, args.Exception);
        }
    }

    /// <summary>
    /// Catches an exception leaving the method it marks: logs it and lets the caller go on with
    /// the default result.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Constructor)]
    public class AutoCatchAttribute : OnExceptionAspect
    {
        public override void OnException(MethodExecutionArgs args)
        {
            LogHelper.Error(args.Method?.DeclaringType?.Name + "." + args.Method?.Name + " 异常", args.Exception);
            args.FlowBehavior = FlowBehavior.Continue;
        }
    }

    public static partial class LogHelper
    {
        /// <summary>
        /// Logs the start of the method it marks, with the description given.
        /// </summary>
        [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
        public class AspectLog : OnMethodBoundaryAspect
        {
            private readonly string description;

            public AspectLog(string description = null)
            {
                this.description = description;
            }

            public override void OnEntry(MethodExecutionArgs args)
            {
                WriteLog((description ?? "") + " " + args.Method?.DeclaringType?.Name + "." + args.Method?.Name);
            }

            public override void OnException(MethodExecutionArgs args)
            {
                Error((description ?? "") + " " + args.Method?.DeclaringType?.Name + "." + args.Method?.Name, args.Exception);
            }
        }
    }
}
