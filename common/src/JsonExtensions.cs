using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace common
{
    public static class JsonExtensions
    {
        /// <summary>
        /// Every value held under the property name, at any depth of the JSON.
        /// </summary>
        public static IEnumerable<JToken> FindTokens(JToken container, string name)
        {
            return (container as JContainer)?.Descendants().OfType<JProperty>().Where(p => p.Name == name).Select(p => p.Value) ?? Enumerable.Empty<JToken>();
        }
    }
}
