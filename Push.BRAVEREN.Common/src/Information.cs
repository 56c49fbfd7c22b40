/*
 * Writes messages into the information collection of the current API request context, and does
 * nothing when no context is active.
 */
using Push.Api2.Server;

namespace Push.BRAVEREN.Common
{
    public class Information
    {
        public const string Api = "Api";

        /// <summary>
        /// Stores the message under the fixed "Api" key through Set.
        /// </summary>
        public static void SetApi(string message)
        {
            var context = ApiContext.Current;
            if (context == null)
                return;

            context.Information.Set(Api, message);
        }

        public static void Add(string key, string message)
        {
            var context = ApiContext.Current;
            if (context == null)
                return;

            context.Information.Add(key, message);
        }

        public static void Set(string key, string message)
        {
            var context = ApiContext.Current;
            if (context == null)
                return;

            context.Information.Set(key, message);
        }
    }
}
