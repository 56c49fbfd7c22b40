/*
 * Process-wide token cache keyed by the upper-cased caller app id, filled from IApiTokenStorage
 * when the type is first used. BuildToken issues a new random token and replaces any earlier one
 * for that app, saving it first. CheckToken accepts a signature made with the app secret, or else
 * one made with the cached, unexpired token. Past half its lifetime, the token's use date is
 * renewed through storage.
 */
using System;
using System.Collections;
using System.Linq;

using Push.Core;
using Push.Api2.Core;

namespace Push.Api2.Server
{
	/// <summary>
	/// 令牌管理器
	/// </summary>
	public class ApiTokenManager
	{
		static readonly IApiTokenStorage storage;
		static readonly Hashtable hashTokens;
		static readonly object lockObj;

		static ApiTokenManager()
		{
			lockObj = new object();
			storage = AppRoot.Get<IApiTokenStorage>();
			hashTokens = Hashtable.Synchronized(new Hashtable());
			// Restore runs inside the static constructor, so storage must be resolvable from
			// AppRoot before the first call; two stored tokens with the same app id make
			// Hashtable.Add throw.
			Restore();
		}

		private static void Restore()
		{
			var tokens = storage.Restore();
			foreach (var item in tokens)
			{
				var key = item.InAppID.ToUpper();
				hashTokens.Add(key, item);
			}
		}

		public static ApiTokenInfo BuildToken(string appId, string appVersion)
		{
			// The lock keeps the save and the cache write together, so concurrent builds for one
			// app leave a single token in the cache.
			lock (lockObj)
			{
				var key = appId.ToUpper();
				var token = NewToken(appId, appVersion);

				if (!hashTokens.Contains(key))
				{
					storage.Save(token);
					hashTokens.Add(key, token);
				}
				else
				{
					storage.Save(token);
					hashTokens[key] = token;
				}

				return token;
			}
		}

		private static ApiTokenInfo NewToken(string appId, string appVersion)
		{
			var date = DateTime.Now;
			var config = ApiConfig.Native;
			var minVersion = config.AppVersion;
			// ApiVersion is the lower of the caller and configured versions: config "2.0" with
			// caller "1.5" gives "1.5", and caller "3.0" gives "2.0"; an unparsable caller version
			// is used as given.
			if (!Version.TryParse(appVersion, out Version inVersion) || new Version(minVersion) > inVersion)
				minVersion = appVersion;

			return new ApiTokenInfo()
			{
				InAppID = appId,
				InAppVersion = appVersion,
				LocalAppID = config.AppID,
				LocalAppVersion = config.AppVersion,
				ApiToken = Guid.NewGuid().ToString("N"),
				ApiVersion = minVersion,
				ExpireMinutes = config.TokenMinutes,
				BuildDate = date,
				UseDate = date
			};
		}

		public static void CheckToken(ApiSign apiSign)
		{
			var config = ApiConfig.GetIn(apiSign.AppID);
			// The app secret is tried first; the token path runs only when that signature check
			// fails.
			var ok = apiSign.Check(config.AppSecret);
			if (!ok)
			{
				var now = DateTime.Now;
				var token = GetToken(apiSign.AppID);
				ok = (token != null);
				if (ok)
					ok = apiSign.Check(token.ApiToken);

				if (ok)
					ok = !token.IsExpire(now);

				if (ok)
				{
					// Integer half of the lifetime: with 30 minutes, a token last used 20 minutes
					// ago is renewed, one used 10 minutes ago is not.
					if (token.UseDate.AddMinutes(token.ExpireMinutes / 2) < now)
					{
						storage.Renewal(token, now);
					}
				}
				else
				{
					throw new WarnException(1130010, R.G(113008001, ""));
				}
			}
		}

		public static ApiTokenInfo GetToken(string appId)
		{
			lock (lockObj)
			{
				var key = appId.ToUpper();
				if (hashTokens.Contains(key))
				{
					return hashTokens[key] as ApiTokenInfo;
				}
			}
			// An unknown app id yields null, which CheckToken treats as a failed check.
			return null;
		}
	}
}
