/*
 * Saves trade records and reports whether one already exists.
 */
namespace Push.Api2.Server
{
	public interface IApiTradeStorage
	{
		void Save(ApiTradeInfo trade);

		bool Exists(ApiTradeInfo trade);
	}
}
