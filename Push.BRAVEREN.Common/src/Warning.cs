/*
 * Adds or sets warning messages on the current API context under a key. Check and Stock have
 * shortcut methods, while Balance and RefQty exist only as constants. When there is no current
 * context, each method does nothing.
 */
using Push.Api2.Server;

namespace Push.BRAVEREN.Common
{
	public static class Warning
	{

		public const string Check = "Check";
		public const string Stock = "Stock";
		public const string Balance = "Balance";
		public const string RefQty = "RefQty";
		public static void AddCheck(string message)
		{
			var context = ApiContext.Current;
			if (context != null)
			{
				context.Warning.Add(Check, message);
			}
		}
		public static void AddStock(string message)
		{
			var context = ApiContext.Current;
			if (context != null)
			{
				context.Warning.Add(Stock, message);
			}
		}
		public static void Add(string key, string message)
		{
			var context = ApiContext.Current;
			if (context != null)
			{
				context.Warning.Add(key, message);
			}
		}
		public static void Set(string key, string message)
		{
			var context = ApiContext.Current;
			if (context != null)
			{
				context.Warning.Set(key, message);
			}
		}
	}
}
