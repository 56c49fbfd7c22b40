/*
 * Holds the agreed string names for the X-PushApi- headers and cookies, the URL parameter names
 * and the standard HTTP caching headers, so every side that sets or reads them uses the same
 * spelling.
 */
using System;

namespace Push.Api2.Core
{
	/// <summary>
	/// 名值对，API主要约定的key
	/// </summary>
	public static class ApiKeys
	{
		public const string Agent = "X-PushApi-Agent";
		public const string Sign = "X-PushApi-Sign";
		public const string User = "X-PushApi-User";
		public const string ErpUser = "X-PushApi-ErpUser";
		public const string Digest = "X-PushApi-Digest";
		public const string Trade = "X-PushApi-Trade";
		public const string Unique = "X-PushApi-Unique";
		public const string Version = "X-PushApi-Version";
		public const string SessionID = "X-PushApi-SessionID";
		public const string Mdk = "X-PushApi-Mdk";

		public const string CookieClientID = "X-PushApi-ClientID";
		public const string CookieClientAppID = "X-PushApi-ClientAppID";
		public const string CookieClientVersion = "X-PushApi-ClientVersion";

		public const string CookieCustID = "X-PushApi-CustID";
		/// <summary>
		/// These names carry a {0} slot for string.Format: formatting CookieCustClientID with "A1"
		/// gives X-PushApi-A1-ClientID, so each value gets its own cookie name.
		/// </summary>
		public const string CookieCustClientID = "X-PushApi-{0}-ClientID";
		public const string CookieCustClientAppID = "X-PushApi-{0}-ClientAppID";
		public const string CookieCustClientVersion = "X-PushApi-{0}-ClientVersion";

		/// <summary>
		/// The URL forms drop the X-PushApi- prefix: UrlCustClientID formatted with "A1" gives
		/// A1-ClientID.
		/// </summary>
		public const string UrlCustID = "CustID";
		public const string UrlCustClientID = "{0}-ClientID";
		public const string UrlCustClientAppID = "{0}-ClientAppID";
		public const string UrlCustClientVersion = "{0}-ClientVersion";

		/// <summary>
		/// These are the standard HTTP conditional-request and validator header names, spelled
		/// exactly as HTTP defines them.
		/// </summary>
		public const string If_Modified_Since = "If-Modified-Since";
		public const string If_None_Match = "If-None-Match";
		public const string Last_Modified = "Last-Modified";
		public const string ETag = "ETag";

		public const string SaasServer = "X-PushApi-SaasServer";
	}
}
