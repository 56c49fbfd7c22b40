// Stand-in for PostSharp (not served): the UI-thread mark of PostSharp.Patterns.Threading, woven by AspectInjector.
using System;
using System.Reflection;
using System.Windows.Forms;
using AspectInjector.Broker;

namespace PostSharp.Patterns.Threading
{
    /// <summary>Runs the marked method of a control on the control's UI thread.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    [Injection(typeof(UiThreadRunner), Inherited = true)]
    public class UiThreadAttribute : Attribute
    {
    }

    /// <summary>Woven around each method <see cref="UiThreadAttribute"/> marks: calls it through <c>Control.Invoke</c> when off the UI thread.</summary>
    [Aspect(Scope.Global)]
    public sealed class UiThreadRunner
    {
        [Advice(Kind.Around, Targets = Target.Method)]
        public object Around(
            [Argument(Source.Instance)] object instance,
            [Argument(Source.Arguments)] object[] arguments,
            [Argument(Source.Target)] Func<object[], object> target)
        {
            if (instance is Control control && control.InvokeRequired)
                return control.Invoke(new Func<object>(() => target(arguments)));
            return target(arguments);
        }
    }
}
