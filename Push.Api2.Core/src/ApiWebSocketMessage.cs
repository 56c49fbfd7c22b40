/*
 * Shared static instances hold the WebSocket event name for responses and the hello, NoAuth, ping,
 * pong and PushOut message names.
 */
namespace Push.Api2.Core
{
	public class WsConstants
	{
		public static EventConstants Events = new EventConstants();
		public static MessageConstants Messages = new MessageConstants();
	}

	public class EventConstants
	{
		public string Response = "response";
	}

	public class MessageConstants
	{
		public string Hello = "hello";

		public string NoAuth = "NoAuth";

		public string Ping = "ping";

		public string Pong = "pong";

		public string PushOut = "PushOut";
	}
}
