using System.Collections.Generic;

namespace common
{
    public static class CommonHelper
    {
        /// <summary>
        /// The prompt shown before the code for a gateway answer code that needs one.
        /// </summary>
        public static Dictionary<string, string> exceptionPromotCode = new Dictionary<string, string>();
    }
}
