// Stand-in for ServiceStack.Interfaces (not served): the log factory contract and the table alias mark.
using System;

namespace ServiceStack.Logging
{
    public interface ILog
    {
        bool IsDebugEnabled { get; }
        void Debug(object message);
        void Error(object message, Exception exception);
    }

    public interface ILogFactory
    {
        ILog GetLogger(Type type);
        ILog GetLogger(string typeName);
    }
}

namespace ServiceStack.DataAnnotations
{
    /// <summary>Names the table a record class is stored in.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class AliasAttribute : Attribute
    {
        public AliasAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}
