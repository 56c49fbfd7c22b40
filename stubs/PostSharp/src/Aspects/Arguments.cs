// Stand-in for PostSharp (not served): PostSharp.Aspects.Arguments, the arguments of an intercepted call.
using System.Collections;
using System.Collections.Generic;

namespace PostSharp.Aspects
{
    /// <summary>The arguments of the intercepted call; a value set here is what the method receives.</summary>
    public class Arguments : IEnumerable<object>
    {
        private readonly object[] values;

        internal Arguments(object[] values)
        {
            this.values = values ?? new object[0];
        }

        public object this[int index]
        {
            get => values[index];
            set => values[index] = value;
        }

        public int Count => values.Length;

        public object[] ToArray() => (object[])values.Clone();

        internal object[] Values => values;

        public IEnumerator<object> GetEnumerator() => ((IEnumerable<object>)values).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => values.GetEnumerator();
    }
}
