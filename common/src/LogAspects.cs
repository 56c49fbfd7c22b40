using PostSharp.Aspects;
using System;

namespace common
{
    /// <summary>
    /// Logs each call of the method it marks, and the exception when one leaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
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
        /// <summary> False leaves the exception to the caller. </summary>
        public bool Enabled { get; set; } = true;

        public override void OnException(MethodExecutionArgs args)
        {
            if (!Enabled) return;
            LogHelper.Error(args.Method?.DeclaringType?.Name + "." + args.Method?.Name + " 异常", args.Exception);
            args.FlowBehavior = FlowBehavior.Continue;
        }
    }

    /// <summary>
    /// Logs each call of every method of the class it marks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TraceAllMethodsAspect : LogMethodAttribute
    {
    }

    /// <summary>
    /// Logs an exception leaving a method of the class it marks once, where it is first seen, and
    /// lets it go on to the caller.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class AvoidDuplicatedExceptionLoggingAttribute : OnExceptionAspect
    {
        private const string Logged = "common.logged";

        public override void OnException(MethodExecutionArgs args)
        {
            if (args.Exception.Data.Contains(Logged))
            {
                return;
            }
            args.Exception.Data[Logged] = true;
            LogHelper.Error(args.Method?.DeclaringType?.Name + "." + args.Method?.Name, args.Exception);
        }
    }

    /// <summary>
    /// Calls the method it marks again, up to the given number of times, when it throws.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class AutoRetryAttribute : OnExceptionAspect
    {
        [ThreadStatic]
        private static bool retrying;

        private readonly int times;

        public AutoRetryAttribute(int times)
        {
            this.times = times;
        }

        public override void OnException(MethodExecutionArgs args)
        {
            if (retrying)
            {
                return;
            }
            retrying = true;
            try
            {
                for (int i = 1; i <= times; i++)
                {
                    LogHelper.WriteLog($"{args.Method?.DeclaringType?.Name}.{args.Method?.Name} 第{i}次重试：{args.Exception.Message}");
                    try
                    {
                        args.ReturnValue = args.Method.Invoke(args.Instance, args.Arguments.ToArray());
                        args.FlowBehavior = FlowBehavior.Continue;
                        return;
                    }
                    catch (System.Reflection.TargetInvocationException ex)
                    {
                        args.Exception = ex.InnerException;
                    }
                }
            }
            finally
            {
                retrying = false;
            }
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
