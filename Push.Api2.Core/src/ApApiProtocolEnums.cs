namespace Push.Api2.Core
{
	/// <summary>
	/// API请求分类
	/// </summary>
	public enum ApiProtocol
	{
		/// <summary>
		/// 协议请求
		/// </summary>
		Grant,
		/// <summary>
		/// 提供给客户端的Token：客户端API
		/// </summary>
		Token,
		/// <summary>
		/// 公开的客户端API（对终端用户客户端公开）
		/// </summary>
		Public,
		/// <summary>
		/// 提供给代理服务：服务器内置API
		/// </summary>
		Agent,
		/// <summary>
		/// 文件
		/// </summary>
		File,
		/// <summary>
		/// 自定义输出
		/// </summary>
		Cust,
		/// <summary>
		/// 回调接口
		/// </summary>
		CallBack,
		/// <summary>
		/// WebSocket
		/// </summary>
		Websocket,
		/// <summary>
		/// SaaS服务器
		/// </summary>
		SaasServer,
		Digest,
		Sign,
		Origin,
		CustOrigin,
		Notify
	}

	public enum ApiMethod
	{
		Get,
		Post,
		Put,
		Patch,
		Delete,
		HEAD,
		Websocket,
		MessageQueue,
		GET = Get,
		POST = Post,
		DELETE = Delete,
		MQPost = MessageQueue
	}
}
