/*
 * Serializable WebSocket message envelope that carries an ID, a sequence number, an ack reference,
 * the target service and method, a string payload, sender and recipient fields, and company,
 * account and corp identifiers.
 */
using System;

namespace Push.Api2.Core
{
	[Serializable]
	public class WsRequest
	{
		//消息唯一ID
		public string ID { get; set; }

		//消息号
		public long Sequence { get; set; }

		//应答的消息号
		public string AckID { get; set; }

		//WebSocket服务
		public string Service { get; set; }

		//WebSocket方法
		public string Method { get; set; }

		//消息数据
		public string Data { get; set; }

		//来源人
		public string FromUser { get; set; }

		//去向人
		public string ToUsers { get; set; }

		public string CompanyID { get; set; }

		public string AccountID { get; set; }

		public string CorpID { get; set; }
	}
}
