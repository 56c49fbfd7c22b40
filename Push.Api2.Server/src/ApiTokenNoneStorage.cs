/*
 * Token storage that keeps nothing: Restore yields none and Save discards, while Renewal still
 * updates UseDate in memory.
 */
using System;

using Push.Api2.Core;

namespace Push.Api2.Server
{
	public class ApiTokenNoneStorage : IApiTokenStorage
	{
		public ApiTokenInfo[] Restore()
		{
			return new ApiTokenInfo[0];
		}

		public void Save(ApiTokenInfo apiToken)
		{
		}

		public void Renewal(ApiTokenInfo apiToken, DateTime useDate)
		{
			apiToken.UseDate = useDate;
		}
	}
}
