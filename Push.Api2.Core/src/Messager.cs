using System;
using System.Collections.Generic;

using Push.Core;
using Push.Data;
using Push.Utils;

namespace Push.Api2.Core
{
	/// <summary>
	/// 接口调试信息
	/// </summary>
	[Serializable]
	public class ApiDebug
	{
		/// <summary>
		/// Request
		/// </summary>
		public string Request { get; set; }
		
		/// <summary>
		/// Response
		/// </summary>
		public string Response { get; set; }

		/// <summary>
		/// 请求用时
		/// </summary>
		public TimeSpan Duration { get; set; }

		/// <summary>
		/// 调用栈
		/// </summary>
		public string StackTrace { get; set; }
	}
	
	/// <summary>
	/// 接口响应结果:
	/// </summary>
	[Serializable]
	public class ApiResult
	{
		#region 构造函数

		/// <summary>
		/// constructor
		/// </summary>
		public ApiResult()
		{
			ErrCode = 0;
		}
		#endregion 构造函数

		#region 成员变量/属性
		
		/// <summary>
		/// 调试信息
		/// </summary>
		public ApiDebug Debug { get; set; }
		
		/// <summary>
		/// Counter
		/// </summary>
		public object Counter { get; set; }
		
		/// <summary>
		/// 服务器返回的数据
		/// </summary>
		public object Data { get; set; }

		/// <summary>
		/// 服务器返回的错误码 <br />
		/// 说明： 0表示成功调用.
		/// </summary>
		public int ErrCode { get; set; }
		
		/// <summary>
		/// 服务器返回的错误数据
		/// </summary>
		public object ErrData { get; set; }

		/// <summary>
		/// 服务器返回的成功标记
		/// </summary>
		public bool Success { get{ return ErrCode == 0;}}

		/// <summary>
		/// 服务器返回的错误提示文本
		/// </summary>
		public string ErrMsg { get; set; }

		/// <summary>
		/// 服务器返回的提示信息
		/// </summary>
		public string Information { get; set; }
		
		/// <summary>
		/// 服务器返回的警示信息
		/// </summary>
		public string Warning { get; set; }
		#endregion 成员变量/属性
		
		#region methods

		/// <summary>
		/// 成功
		/// </summary>
		/// <returns>true: OK</returns>
		public bool IsOK()
		{
			return ErrCode == 0;
		}

		/// <summary>
		/// 失败
		/// </summary>
		/// <returns>true: Fail</returns>
		public bool IsFail()
		{
			return ErrCode != 0;
		}

		/// <summary>
		/// 构造异常
		/// </summary>
		/// <returns>return null if IsOK()</returns>
		public Push.Core.WarnException BuildExcept()
		{
			if(ErrCode != 0)
			{
				return new Push.Core.WarnException(ErrCode, ErrMsg);
			}
			return null;
		}
		
		/// <summary>
		/// 序列化
		/// </summary>
		/// <returns></returns>
		public string Serialize()
		{
			var map = new Dictionary<string, object>();
			if(this.Data != null)
			{
				map.Add("Data", this.Data);
			}
			map.Add("Success", Success);
			if(!Success)
			{
				map.Add("ErrCode", ErrCode);
				map.Add("ErrMsg", ErrMsg);
				if(ErrData.IsNotNull())
				{
					map.Add("ErrData", ErrData);
				}
			}
			if(Information.IsNotEmpty())
			{
				map.Add("Information", Information);
			}
			if(Warning.IsNotEmpty())
			{
				map.Add("Warning", Warning);
			}
			if(Debug != null)
			{
				map.Add("Debug", Debug);
			}
			if(Counter != null)
			{
				map.Add("Counter", Counter);
			}
			return SString.Serialize(map);
		}
		
		/// <summary>
		/// 序列化
		/// </summary>
		/// <returns></returns>
		public string Serialize75()
		{
			var map = new Dictionary<string, object>();
			if(Success && this.Data != null)
			{
				map.Add("Data", this.Data);
			}
			map.Add("ErrCode", ErrCode);
			map.Add("ErrMsg", ErrMsg);
			return SString.Serialize(map);
		}
		
		/// <summary>
		/// json to object
		/// </summary>
		/// <param name="dataStr">source json text</param>
		/// <param name="resultType">data type</param>
		/// <returns></returns>
		public static ApiResult CreateBy(string dataStr, Type resultType)
		{
			var response = new ApiResult();
			if(!dataStr.IsEmpty())
			{
				//先解析
				response = SString.Deserialize<ApiResult>(dataStr);
				
				if(response.Data != null && response.Data.GetType() != resultType)
				{
					//二次解析
					string subDataStr = SString.Serialize(response.Data);
					response.Data = SString.Deserialize(subDataStr, resultType);
				}
			}
			return response;
		}
		#endregion methods
	}
}
