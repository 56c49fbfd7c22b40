using System;
using Push.Data;

namespace Push.Api2.Core
{
	/// <summary>
	/// API 调用之接口参数
	/// </summary>
	[Serializable]
	public class ApiParameter : INamedItem
	{
		#region 构造函数
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="name">名称</param>
		/// <param name="value">参数值</param>
		public ApiParameter(string name, object value)
		{
			Name = name;
			Value = value;
		}
		#endregion 构造函数
		
		/// <summary>
		/// 参数名称
		/// </summary>
		/// <value></value>
		public string Name{ get; private set;}

		/// <summary>
		/// 参数值
		/// </summary>
		/// <value></value>
		public object Value{ get; set;}
	}
	
	/// <summary>
	/// API ;
	/// Url header.
	/// </summary>
	[Serializable]
	public class ApiValue : INamedItem
	{
		#region 构造函数

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="name">名称</param>
		/// <param name="value">参数值</param>
		public ApiValue(string name, string value)
		{
			Name = name;
			Value = value;
		}
		#endregion 构造函数

		/// <summary>
		/// url 头名称
		/// </summary>
		/// <value></value>
		public string Name { get; private set; }
		
		/// <summary>
		/// 参数值
		/// </summary>
		/// <value></value>
		public string Value{ get; set;}
	}
}
