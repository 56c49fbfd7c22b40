// Stand-in for FastReport .NET: Base, the named object every report part derives from, and its collections.
using System;
using System.Collections.ObjectModel;

namespace FastReport
{
    public class Base : IDisposable
    {
        public string Name { get; set; }

        internal Report Report { get; set; }

        public void SetName(string name)
        {
            Name = name;
        }

        public virtual void Dispose()
        {
        }
    }

    public class ObjectCollection : Collection<Base>
    {
    }

    public class PageCollection : Collection<ReportPage>
    {
    }

    /// <summary>A part of the template the report does not act on (text, picture, other bands): kept by name only.</summary>
    internal class TemplateObject : Base
    {
        public string ElementName { get; set; }
    }
}
