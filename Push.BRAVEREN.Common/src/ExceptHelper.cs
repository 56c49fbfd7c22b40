/*
 * Peels ShellException and TargetInvocationException layers off an error so callers see the
 * underlying cause, then wraps that cause as a WarnException or an ApiException, or copies it onto
 * an ILoadException.
 */
using Push.Api2.Core;
using Push.Core;
using System.Net;
using System.Reflection;

namespace Push.BRAVEREN.Common
{
    public static class ExceptHelper
    {
        /// <summary>
        /// The message comes from the innermost exception that is not a wrapper, while the original
        /// exception, with its full chain, is kept as the inner exception.
        /// </summary>
        public static WarnException Warn(string msg, System.Exception ex)
        {
            System.Exception inner = ex;
            while (inner is ShellException || inner is TargetInvocationException)
            {
                inner = inner.InnerException;
            }
            return new WarnException(1150008, string.Format(R.G(115009001, ""), msg, inner.Message), ex);
        }
        /// <summary>
        /// Unwraps the same way, but the resulting ApiException carries the given HTTP status and
        /// does not attach the original exception.
        /// </summary>
        public static ApiException API(HttpStatusCode httpCode,string msg,System.Exception ex)
		{
            while(ex is ShellException || ex is TargetInvocationException)
            {
                ex = ex.InnerException;
            }
            return new ApiException(httpCode, 1150009, string.Format(R.G(115009002, ""), msg, ex.Message));
        }

        /// <summary>
        /// Exception keeps the original. Every level walked overwrites ErrMsg, so it ends as the
        /// first non-wrapper message, and ErrCode holds the code of the last ApiException or
        /// BaseException level visited.
        /// </summary>
        public static void Load(ILoadException load, System.Exception ex)
        {
            load.Exception = ex;
            while (ex != null)
            {
                if (ex is ApiException aex)
                {
                    load.ErrCode = aex.ErrCode;
                }
                else if (ex is BaseException bex)
                {
                    load.ErrCode = bex.ErrCode;
                }
                load.ErrMsg = ex.Message;
                if (ex is ShellException || ex is TargetInvocationException)
                {
                    ex = ex.InnerException;
                }
                else
                {
                    break;
                }
            }
        }
        public static System.Exception GetInner(System.Exception ex)
        {
            while (ex is ShellException || ex is TargetInvocationException)
            {
                ex = ex.InnerException;
            }
            return ex;
        }
    }


}
