/*
 * Lets an object expose its ApiConfigSettings through one get-only property.
 */
namespace Push.Api2.Core
{
	public interface IApiConfigSettings
	{
		ApiConfigSettings Settings { get; }
	}
}
