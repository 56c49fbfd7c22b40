/*
 * Serializable token record for a calling app; IsExpire counts ExpireMinutes from the last use,
 * UseDate, not from BuildDate.
 */
using System;

namespace Push.Api2.Server
{
	[Serializable]
	public class ApiTokenInfo
	{
		public string InAppID { get; set; }
		public string InAppVersion { get; set; }
		public string LocalAppID { get; set; }
		public string LocalAppVersion { get; set; }
		public string ApiToken { get; set; }
		public string ApiVersion { get; set; }
		public int ExpireMinutes { get; set; }
		public DateTime BuildDate { get; set; }
		public DateTime UseDate { get; set; }

		public bool IsExpire(DateTime nowDate)
		{
			// With UseDate 10:00 and 30 minutes, 10:30 is still valid and 10:31 is expired.
			return UseDate.AddMinutes(ExpireMinutes) < nowDate;
		}
	}
}
