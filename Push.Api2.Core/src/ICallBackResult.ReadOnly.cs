/*
 * Callback result with get-only status, encoding and content type, but settable Text.
 */
using System.Text;

namespace Push.Api2.Core
{
	public interface ICallBackResult
	{
		ApiStatus Status { get; }

		Encoding Encoding { get; }

		string ContentType { get; }

		string Text { get; set; }
	}
}
