using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Push.Core;
using Push.Data;
using Push.Utils;

namespace Push.Api2.Core
{
	/// <summary>
	/// Api工具类
	/// </summary>
	public static class ApiUtils 
	{
		/// <summary>
		/// ApiValueCollection Encode to string;
		/// </summary>
		/// <param name="collect">需编码的Url参数集</param>
		/// <param name="encoding">编码</param>
		/// <returns></returns>
		public static string HeaderEncode(ApiValueCollection collect, Encoding encoding)
		{
			int no = 0;
			StringBuilder bd = new StringBuilder();
			foreach(var it in collect)
			{
				if(no++ > 0) bd.Append(",");
				bd.Append(HttpUtility.UrlEncode(it.Name, encoding));
				bd.Append("=");
				bd.Append(HttpUtility.UrlEncode(it.Value, encoding));
			}
			return bd.ToString();
		}
		
		/// <summary>
		/// decode to ApiValueCollection
		/// </summary>
		/// <param name="urlQuery">url 头数据</param>
		/// <param name="encoding">decode encoding</param>
		/// <returns></returns>
		public static ApiValueCollection HeaderDecode(string urlQuery, Encoding encoding)
		{
			var subs = urlQuery.SplitBy(new string[]{","});
			var collect = new ApiValueCollection();
			foreach(var line in subs)
			{
				var ps = line.SplitBy(new string[]{"="});
				if(ps.Length > 1)
				{
					collect.Add(HttpUtility.UrlDecode(ps[0].Trim(), encoding), HttpUtility.UrlDecode(ps[1].Trim(), encoding));
				}
				else
				{
					collect.Add(HttpUtility.UrlDecode(ps[0].Trim(), encoding), string.Empty);
				}
			}
			return collect;
		}
		
		/// <summary>
		/// Url参数集Encode 为 string;
		/// </summary>
		/// <param name="collect">需编码的Url参数集</param>
		/// <param name="encoding">编码</param>
		/// <returns></returns>
		public static string UrlEncode(NameValueCollection collect, Encoding encoding)
		{
			int no = 0;
			StringBuilder bd = new StringBuilder();
			foreach(string key in collect.AllKeys)
			{
				if(no++ > 0) bd.Append("&");
				bd.Append(HttpUtility.UrlEncode(key, encoding));
				bd.Append("=");
				bd.Append(HttpUtility.UrlEncode(collect[key], encoding));
			}
			return bd.ToString();
		}
		
		/// <summary>
		/// Decode url 数据报文到 NameValueCollection;
		/// </summary>
		/// <param name="urlQuery">url 数据</param>
		/// <param name="encoding">decode encoding</param>
		/// <returns></returns>
		public static NameValueCollection UrlDecode(string urlQuery, Encoding encoding)
		{
			var subs = urlQuery.SplitBy(new string[]{"&"});
			var collect = new System.Collections.Specialized.NameValueCollection();
			foreach(var line in subs)
			{
				var ps = line.SplitBy(new string[]{"="});
				if(ps.Length > 1)
				{
					collect.Add(HttpUtility.UrlDecode(ps[0], encoding), HttpUtility.UrlDecode(ps[1], encoding));
				}
				else
				{
					collect.Add(HttpUtility.UrlDecode(ps[0], encoding), string.Empty);
				}
			}
			return collect;
		}

		/// <summary>
		/// convert UTC dateTime To JS UTC DateString
		/// </summary>
		/// <param name="dt"></param>
		/// <returns></returns>
		public static string FormatDate(DateTime dt)
		{
			return dt.ToUniversalTime().ToString("R", DateTimeFormatInfo.InvariantInfo);
		}
		
		/// <summary>
		/// convert ETag to Header String
		/// </summary>
		/// <returns></returns>
		public static string FormatETag(string eTag)
		{
			return string.Format("\"{0}\"", eTag);
		}
		
		/// <summary>
		/// convert JS UTC date to VB UTC DateTime;
		/// </summary>
		/// <param name="utcDateString">UTC DateString</param>
		/// <returns></returns>
		public static DateTime ParseDate(string utcDateString)
		{
			return DateTime.Parse(utcDateString, DateTimeFormatInfo.InvariantInfo);
		}
		
		/// <summary>
		/// 转换Http If-None-Match To ETag by String
		/// </summary>
		/// <param name="eTag">Http If-None-Match头标称值</param>
		/// <returns>返回真实Tag,需左右不包含双引号. return null if eTag is empty.</returns>
		public static string ParseETag(string eTag)
		{
			if(eTag.IsEmpty() || eTag.Length < 2) return null;
			if(eTag[0] == '"' && eTag[eTag.Length - 1] == '"')
			{
			}
			else
			{
				return null;
			}
			return eTag.Substring(1, eTag.Length - 2);
		}

		/// <summary>
		/// convert text value to paType value
		/// </summary>
		/// <param name="pText"></param>
		/// <param name="paType"></param>
		/// <returns></returns>
		public static object ToPaValue(string pText, Type paType)
		{
			if(paType == typeof(string))
			{
				return pText;
			}
			else if(paType == typeof(object))
			{
				return pText;
			}
			else if(!pText.IsEmpty())
			{
				if(paType == typeof(byte[]))
				{
					return Convert.FromBase64String(pText);
				}
				else if(paType.IsGenericType && paType.GetGenericTypeDefinition() == typeof(Nullable<>))
				{
					return ToPaValue(pText, paType.GetGenericArguments()[0]);
				}
				else if(paType.IsEnum)
				{
					return Enum.Parse(paType, pText);
				}
				else if(paType.IsValueType)
				{
					return Convert.ChangeType(pText, paType);
				}
				else
				{
					return SString.Deserialize(pText, paType);
				}
			}
			else if(paType.IsValueType)
			{
				return Activator.CreateInstance(paType);
			}
			return null;
		}

		/// <summary>
		/// convert value to text value
		/// </summary>
		/// <param name="pValue"></param>
		/// <returns></returns>
		public static string ToPaText(object pValue)
		{
			if(pValue != null)
			{
				#region 常用数值类型
				Type paType = pValue.GetType();
				if(paType == typeof(decimal))
				{
					return string.Format("{0:0.#########}", pValue);
				}
				else if(paType == typeof(DateTime))
				{
					DateTime dt = (DateTime)pValue;
					if(dt.Date != dt)
					{
						return string.Format("{0:yyyy-MM-dd HH:mm:ss}", dt);
					}
					return string.Format("{0:yyyy-MM-dd}", dt);
				}
				else if(paType == typeof(string))
				{
					return (string)pValue;
				}
				else if(paType == typeof(byte[]))
				{
					return Convert.ToBase64String((byte[])pValue);
				}
				#endregion 常用数值类型
				else if(!paType.IsValueType)
				{
					return SString.Serialize(pValue);
				}
				else
				{
					return string.Format("{0}", pValue);
				}
			}
			return null;
		}

		/// <summary>
		/// 检查方法是否匹配最大版本
		/// </summary>
		/// <param name="apiVersion">调用版本</param>
		/// <param name="info">被调用方法</param>
		/// <param name="chkVersion">待检查是否为最大版本</param>
		/// <returns>true: 不匹配;</returns>
		public static bool IsNotFit(string apiVersion, ApiMethodInfo info, string chkVersion)
		{
			string own = info.DeclareVersion.IsEmpty() ? info.Service.DeclareVersion : info.DeclareVersion;
			return own.CompareTo(chkVersion) >= 0 && apiVersion.CompareTo(chkVersion) < 0;
		}
	}
}
