// Stand-in for PostSharp (not served): PostSharp.Patterns.Model.NotifyPropertyChangedAttribute.
using System;

namespace PostSharp.Patterns.Model
{
    /// <summary>
    /// PostSharp makes the marked class raise PropertyChanged; no code listens to the one class the code marks, so
    /// the stand-in leaves the class as it is.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NotifyPropertyChangedAttribute : Attribute
    {
    }
}
