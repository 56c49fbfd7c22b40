using System;

using Push.Core;
using Push.Data;

namespace Push.Api2.Core
{
	/// <summary>
	/// Parameter collection 
	/// </summary>
	[Serializable]
	public class ApiParameterCollection : NamedCollection<ApiParameter>
	{
		/// <summary>
		/// Add new parameter
		/// </summary>
		/// <param name="key">参数名称</param>
		/// <param name="value">参数值</param>
		public void Add(string key, object value)
		{
			this.Add(new ApiParameter(key, value));
		}

		/// <summary>
		/// Set Parameter
		/// </summary>
		/// <param name="key">参数名称</param>
		/// <param name="value">参数值</param>
		public void Set(string key, object value)
		{
			int pos = base.MappingIndex(key);
			if(pos != -1)
			{
				this[pos].Value = value;
				return;
			}

			this.Add(new ApiParameter(key, value));
		}

		/// <summary>
		/// Get value
		/// </summary>
		/// <param name="key">参数名称</param>
		/// <returns>return null if not found value</returns>
		public object Get(string key)
		{
			ApiParameter item = base[key];
			if(item != null)
			{
				return item.Value;
			}
			return null;
		}
	}

	/// <summary>
	/// Add value collection
	/// </summary>
	[Serializable]
	public class ApiValueCollection : NamedCollection<ApiValue>
	{
		/// <summary>
		/// Add new value
		/// </summary>
		/// <param name="key">数据名称</param>
		/// <param name="value">数据值</param>
		public void Add(string key, string value)
		{
			this.Add(new ApiValue(key, value));
		}

		/// <summary>
		/// Set value
		/// </summary>
		/// <param name="key">数据名称</param>
		/// <param name="value">数据值</param>
		public void Set(string key, string value)
		{
			int pos = base.MappingIndex(key);
			if(pos != -1)
			{
				this[pos].Value = value;
				return;
			}

			this.Add(new ApiValue(key, value));
		}

		/// <summary>
		/// Get value
		/// </summary>
		/// <param name="key">数据名称</param>
		/// <returns>return null if not found value</returns>
		public string Get(string key)
		{
			ApiValue item = base[key];
			if(item != null)
			{
				return item.Value;
			}
			return null;
		}
	}
	
	/// <summary>
	/// 行业不符
	/// </summary>
	[Serializable]
	public class ApiBadAppIDException : WarnException
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="errCode">错误码</param>
		/// <param name="message">错误消息</param>
		public ApiBadAppIDException(int errCode, string message) : base(errCode, message)
		{
		}
		
		/// <summary>
		/// constructor.
		/// </summary>
		/// <param name="errCode">错误码</param>
		/// <param name="message">错误信息</param>
		/// <param name="innerException">内部错误信息</param>
		public ApiBadAppIDException(int errCode, string message, Exception innerException) : base(errCode, message, innerException)
		{}
	}
	
	/// <summary>
	/// Api error exception.
	/// </summary>
	[Serializable]
	public class ApiException : WarnException
	{
		/// <summary>
		/// Http 响应码
		/// </summary>
		public System.Net.HttpStatusCode HttpCode{ get; private set; }
		
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="httpCode">http response code</param>
		/// <param name="errCode">错误码</param>
		/// <param name="message">错误消息</param>
		public ApiException(System.Net.HttpStatusCode httpCode, int errCode, string message) : base(errCode, message)
		{
			HttpCode = httpCode;
		}

		/// <summary>
		/// constructor.
		/// </summary>
		/// <param name="httpCode">http response code</param>
		/// <param name="errCode">错误码</param>
		/// <param name="message">错误信息</param>
		/// <param name="innerException">内部错误信息</param>
		public ApiException(System.Net.HttpStatusCode httpCode, int errCode, string message, Exception innerException) : base(errCode, message, innerException)
		{
			HttpCode = httpCode;
		}
		
		/// <summary>
		/// 序列化参数
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ApiException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
			HttpCode = (System.Net.HttpStatusCode)info.GetInt32("_HttpCode");
        }
		
		/// <summary>
		/// 扩充
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
			
			info.AddValue("_HttpCode", (int)HttpCode);
        }
		
		#region operator 
		
		/// <summary>
		/// 客户端请求不兼容
		/// </summary>
		/// <param name="errCode">错误码</param>
		/// <param name="message">错误消息</param>
		public static ApiException BadRequest(int errCode, string message)
		{
			return new ApiException(System.Net.HttpStatusCode.BadRequest, errCode, message);
		}
		
		/// <summary>
		/// 客户端请求不兼容
		/// </summary>
		public static ApiException BadRequest(int errCode, string message, Exception innerException)
		{
			return new ApiException(System.Net.HttpStatusCode.BadRequest, errCode, message, innerException);
		}
		
		/// <summary>
		/// 需要登陆
		/// </summary>
		/// <param name="errCode">错误码</param>
		/// <param name="message">错误消息</param>
		public static ApiException Unauthorized(int errCode, string message)
		{
			return new ApiException(System.Net.HttpStatusCode.Unauthorized, errCode, message);
		}
		
		/// <summary>
		/// 需要登陆
		/// </summary>
		public static ApiException Unauthorized(int errCode, string message, Exception innerException)
		{
			return new ApiException(System.Net.HttpStatusCode.Unauthorized, errCode, message, innerException);
		}

		/// <summary>
		/// 被禁
		/// </summary>
		/// <param name="errCode">错误码</param>
		/// <param name="message">错误消息</param>
		public static ApiException Forbidden(int errCode, string message)
		{
			return new ApiException(System.Net.HttpStatusCode.Forbidden, errCode, message);
		}
		
		/// <summary>
		/// 被禁
		/// </summary>
		public static ApiException Forbidden(int errCode, string message, Exception innerException)
		{
			return new ApiException(System.Net.HttpStatusCode.Forbidden, errCode, message, innerException);
		}

		/// <summary>
		/// 未找到
		/// </summary>
		/// <param name="errCode">错误码</param>
		/// <param name="message">错误消息</param>
		public static ApiException NotFound(int errCode, string message)
		{
			return new ApiException(System.Net.HttpStatusCode.NotFound, errCode, message);
		}
		
		/// <summary>
		/// 未找到
		/// </summary>
		public static ApiException NotFound(int errCode, string message, Exception innerException)
		{
			return new ApiException(System.Net.HttpStatusCode.NotFound, errCode, message, innerException);
		}

		/// <summary>
		///  不支持操作
		/// </summary>
		/// <param name="errCode">错误码</param>
		/// <param name="message">错误消息</param>
		public static ApiException MethodNotAllowed(int errCode, string message)
		{
			return new ApiException(System.Net.HttpStatusCode.MethodNotAllowed, errCode, message);
		}
		
		/// <summary>
		/// 不支持操作
		/// </summary>
		public static ApiException MethodNotAllowed(int errCode, string message, Exception innerException)
		{
			return new ApiException(System.Net.HttpStatusCode.MethodNotAllowed, errCode, message, innerException);
		}
		
		/// <summary>
		/// 不再支持更新操作
		/// </summary>
		/// <param name="errCode">错误码</param>
		/// <param name="message">错误消息</param>
		public static ApiException Gone(int errCode, string message)
		{
			return new ApiException(System.Net.HttpStatusCode.Gone, errCode, message);
		}
		
		/// <summary>
		/// 不再支持更新操作
		/// </summary>
		public static ApiException Gone(int errCode, string message, Exception innerException)
		{
			return new ApiException(System.Net.HttpStatusCode.Gone, errCode, message, innerException);
		}

		/// <summary>
		/// 不再支持媒体类型
		/// </summary>
		/// <param name="errCode">错误码</param>
		/// <param name="message">错误消息</param>
		public static ApiException UnsupportedMediaType(int errCode, string message)
		{
			return new ApiException(System.Net.HttpStatusCode.UnsupportedMediaType, errCode, message);
		}
		
		/// <summary>
		/// 不再支持媒体类型
		/// </summary>
		public static ApiException UnsupportedMediaType(int errCode, string message, Exception innerException)
		{
			return new ApiException(System.Net.HttpStatusCode.UnsupportedMediaType, errCode, message, innerException);
		}
		#endregion
	}
}
