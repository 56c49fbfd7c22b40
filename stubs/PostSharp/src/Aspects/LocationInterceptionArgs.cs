// Stand-in for PostSharp (not served): PostSharp.Aspects.LocationInterceptionArgs.
using System;
using PostSharp.Reflection;

namespace PostSharp.Aspects
{
    /// <summary>A read or write of a property that a location aspect intercepts.</summary>
    public class LocationInterceptionArgs
    {
        private readonly Func<object> getNext;
        private readonly Action<object> setNext;

        internal LocationInterceptionArgs(object instance, LocationInfo location, object value, Func<object> getNext, Action<object> setNext)
        {
            Instance = instance;
            Location = location;
            Value = value;
            this.getNext = getNext;
            this.setNext = setNext;
        }

        public object Instance { get; set; }

        public LocationInfo Location { get; }

        public string LocationName => Location.Name;

        /// <summary>On a read, the value the reader gets; on a write, the value being written.</summary>
        public object Value { get; set; }

        /// <summary>Reads the property itself into <see cref="Value"/>.</summary>
        public void ProceedGetValue()
        {
            Value = getNext();
        }

        /// <summary>Writes <see cref="Value"/> to the property itself.</summary>
        public void ProceedSetValue()
        {
            setNext(Value);
        }

        /// <summary>Writes the given value to the property itself (past this aspect's own write handler).</summary>
        public void SetNewValue(object value)
        {
            setNext(value);
        }
    }
}
