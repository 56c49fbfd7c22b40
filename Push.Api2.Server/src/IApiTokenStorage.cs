/*
 * Storage that ApiTokenManager uses to restore, save and renew tokens.
 */
using System;

namespace Push.Api2.Server
{
	public interface IApiTokenStorage
	{
		ApiTokenInfo[] Restore();

		void Save(ApiTokenInfo apiToken);

		void Renewal(ApiTokenInfo apiToken, DateTime useDate);
	}
}
