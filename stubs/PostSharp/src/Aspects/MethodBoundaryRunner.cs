// Stand-in for PostSharp (not served): the AspectInjector aspect that runs OnMethodBoundaryAspect/OnExceptionAspect.
using System;
using System.Reflection;
using AspectInjector.Broker;
using PostSharp.Extensibility;

namespace PostSharp.Aspects
{
    /// <summary>
    /// Woven around every method (and property accessor) that an <see cref="OnMethodBoundaryAspect"/> or
    /// <see cref="OnExceptionAspect"/> marks: builds the <see cref="MethodExecutionArgs"/> and calls the handlers, the
    /// first aspect outermost, honouring <see cref="FlowBehavior"/> and <see cref="MethodExecutionArgs.ReturnValue"/>.
    /// </summary>
    [Aspect(Scope.Global)]
    public sealed class MethodBoundaryRunner
    {
        [Advice(Kind.Around, Targets = Target.Method | Target.Getter | Target.Setter)]
        public object Around(
            [Argument(Source.Instance)] object instance,
            [Argument(Source.Metadata)] MethodBase method,
            [Argument(Source.Arguments)] object[] arguments,
            [Argument(Source.Target)] Func<object[], object> target,
            [Argument(Source.ReturnType)] Type returnType,
            [Argument(Source.Triggers)] Attribute[] triggers)
        {
            var aspects = AspectInstances.For<MulticastAttribute>(method, triggers);
            Func<object[], object> next = target;
            for (var i = aspects.Length - 1; i >= 0; i--)
            {
                var aspect = aspects[i];
                var inner = next;
                if (aspect is OnMethodBoundaryAspect || aspect is OnExceptionAspect)
                    next = a => Run(aspect, instance, method, a, inner, returnType);
            }
            return AspectInstances.Result(next(arguments), returnType);
        }

        private static object Run(MulticastAttribute aspect, object instance, MethodBase method, object[] arguments, Func<object[], object> body, Type returnType)
        {
            var boundary = aspect as OnMethodBoundaryAspect;
            var args = new MethodExecutionArgs(instance, new Arguments(arguments)) { Method = method };
            if (boundary != null)
            {
                boundary.OnEntry(args);
                if (args.FlowBehavior == FlowBehavior.Return)
                    return AspectInstances.Result(args.ReturnValue, returnType);
                if (args.FlowBehavior == FlowBehavior.ThrowException)
                    throw args.Exception;
            }
            try
            {
                args.ReturnValue = body(args.Arguments.Values);
                boundary?.OnSuccess(args);
                return AspectInstances.Result(args.ReturnValue, returnType);
            }
            catch (Exception ex)
            {
                // Every exception reaches the handler here; PostSharp's OnExceptionAspect catches
                // only the type its GetExceptionType returns.
                args.Exception = ex;
                args.FlowBehavior = FlowBehavior.Default;
                if (boundary != null)
                    boundary.OnException(args);
                else
                    ((OnExceptionAspect)aspect).OnException(args);
                switch (args.FlowBehavior)
                {
                    case FlowBehavior.Continue:
                    case FlowBehavior.Return:
                        return AspectInstances.Result(args.ReturnValue, returnType);
                    case FlowBehavior.ThrowException:
                        throw args.Exception;
                    default:
                        throw;
                }
            }
            finally
            {
                boundary?.OnExit(args);
            }
        }
    }
}
