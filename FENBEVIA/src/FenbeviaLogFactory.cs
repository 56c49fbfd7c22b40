/*
 * Gives ServiceStack a new FenbeviaLogger for every request, whatever type or name is asked for.
 */
using NLog;
using System;
using ServiceStack.Logging;

namespace FENBEVIA
{
    public class FenbeviaLogFactory : ILogFactory
    {
        public ILog GetLogger(Type type)
        {
            return new FenbeviaLogger();
        }

        public ILog GetLogger(string typeName)
        {
            return new FenbeviaLogger();
        }
    }
}
