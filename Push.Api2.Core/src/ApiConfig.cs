using Push.Core;
using Push.Data;
using Push.Utils;

namespace Push.Api2.Core
{
	/// <summary>
	/// Api 配置
	/// </summary>
	public class ApiConfig
	{
		/// <summary>
		/// Program initialize, exec once when start program.<para />
		/// 程序初始化, 程序启动时只运行一次.
		/// </summary>
		/// <param name="iLog"></param>
		/// <param name="settings"></param>
		public static void Initialize(IFlog iLog, ApiConfigSettings settings)
		{
			string msg = R.Envir(112007003, "Api配置初始化");
			iLog.Info(msg);

			//逆转已初始化;
			AppConfig.UnRegisterAll<ApiNativeConfig>();
			AppConfig.UnRegisterAll<ApiLinkInConfig>();
			AppConfig.UnRegisterAll<ApiLinkOutConfig>();

			//以下为已初始化状态;
			iLog.Info(string.Format("{0} - {1}", msg, R.Envir(112007004, "应用配置")));
			AppConfig.Register(settings.Native);
			foreach(var config in settings.InConfigs)
			{
				iLog.Info(string.Format("{0} - {1}: [{2}]{3}", msg, R.Envir(112007005, "接入应用"), config.AppID, config.AppName));
				AppConfig.Register(config.AppID, config);
			}
			foreach(var config in settings.OutConfigs)
			{
				iLog.Info(string.Format("{0} - {1}: [{2}]{3}", msg, R.Envir(112007006, "外接应用"), config.AppID, config.AppName));
				AppConfig.Register(config.AppID, config);
			}
		}

		/// <summary>
		/// 本地化配置
		/// </summary>
		/// <value></value>
		public static ApiNativeConfig Native
		{
			get
			{
				return AppConfig.Get<ApiNativeConfig>();
			}
		}

		/// <summary>
		/// 获取接入应用配置
		/// </summary>
		/// <param name="appId"></param>
		/// <returns></returns>
		public static ApiLinkInConfig GetIn(string appId)
		{
			return AppConfig.Get<ApiLinkInConfig>(appId);
		}
		
		/// <summary>
		/// 获取外接应用配置
		/// </summary>
		/// <param name="appId"></param>
		/// <returns></returns>
		public static ApiLinkOutConfig GetOut(string appId)
		{
			return AppConfig.Get<ApiLinkOutConfig>(appId);
		}
		
		/// <summary>
		/// 所有接入应用配置
		/// </summary>
		/// <returns></returns>
		public static ApiLinkInConfig[] ListIn
		{
			get
			{
				return AppConfig.GetAll<ApiLinkInConfig>();
			}
		}

		/// <summary>
		/// 所有外接应用配置
		/// </summary>
		/// <returns></returns>
		public static ApiLinkOutConfig[] ListOut
		{
			get
			{
				return AppConfig.GetAll<ApiLinkOutConfig>();
			}
		}

		/// <summary>
		/// 接入应用是否存在
		/// </summary>
		/// <param name="appId"></param>
		/// <returns></returns>
		public static bool ExistsIn(string appId)
		{
			return AppConfig.IsRegister<ApiLinkInConfig>(appId);
		}

		/// <summary>
		/// 外接应用是否存在
		/// </summary>
		/// <param name="appId"></param>
		/// <returns></returns>
		public static bool ExistsOut(string appId)
		{
			return AppConfig.IsRegister<ApiLinkOutConfig>(appId);
		}
	}
	
	/// <summary>
	/// 接入应用配置
	/// </summary>
	public class ApiLinkInConfig : BaseConfig, INamedItem
	{
		#region 成员变量/属性
		
		private string _AppID;
		/// <summary>
		/// 应用ID
		/// </summary>
		/// <value></value>
		public string AppID
		{
			get
			{
				return _AppID;
			}
			set
			{
				TryUpdate(() =>
				{
					_AppID = value;
				});
			}
		}

		private string _AppName;
		/// <summary>
		/// 应用名称
		/// </summary>
		/// <value></value>
		public string AppName
		{
			get
			{
				return _AppName;
			}
			set
			{
				TryUpdate(() =>
				{
					_AppName = value;
				});
			}
		}
		
		private string _AppSecret;
		/// <summary>
		/// 应用密钥
		/// </summary>
		/// <value></value>
		public string AppSecret
		{
			get
			{
				return _AppSecret;
			}
			set
			{
				TryUpdate(() =>
				{
					_AppSecret = value;
				});
			}
		}

		private string _AppUserID;
		/// <summary>
		/// 应用用户ID
		/// </summary>
		/// <value></value>
		public string AppUserID
		{
			get
			{
				return _AppUserID;
			}
			set
			{
				TryUpdate(() =>
				{
					_AppUserID = value;
				});
			}
		}

		private string _AuthID;
		/// <summary>
		/// 授权码
		/// </summary>
		/// <value></value>
		public string AuthID
		{
			get
			{
				return _AuthID;
			}
			set
			{
				TryUpdate(() =>
				{
					_AuthID = value;
				});
			}
		}

		private int _FPM;
		/// <summary>
		/// 每分钟流控
		/// </summary>
		/// <value></value>
		public int FPM
		{
			get
			{
				return _FPM;
			}
			set
			{
				TryUpdate(() =>
				{
					_FPM = value;
				});
			}
		}
		
		private string _Corporation;
		/// <summary>
		/// 单位ID
		/// </summary>
		/// <value></value>
		public string Corporation
		{
			get
			{
				return _Corporation;
			}
			set
			{
				TryUpdate(() =>
				{
					_Corporation = value;
				});
			}
		}

		string INamedItem.Name
		{
			get
			{
				return AppID;
			}
		}
		
		#endregion 成员变量/属性
		
		#region override methods

		/// <summary>
		/// 获取对象的文本表明，一般为显示串
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			INamedItem item = (INamedItem)this;
			return Fmt.Format(R.G(112005001, ""), item.Name);
		}
		#endregion override metheds
	}
	
	/// <summary>
	/// 外接应用配置
	/// </summary>
	public class ApiLinkOutConfig : BaseConfig, INamedItem
	{
		#region 成员变量/属性
		
		private string _AppID;
		/// <summary>
		/// 应用ID
		/// </summary>
		/// <value></value>
		public string AppID
		{
			get
			{
				return _AppID;
			}
			set
			{
				TryUpdate(() =>
				{
					_AppID = value;
				});
			}
		}

		private string _AppName;
		/// <summary>
		/// 应用名称
		/// </summary>
		/// <value></value>
		public string AppName
		{
			get
			{
				return _AppName;
			}
			set
			{
				TryUpdate(() =>
				{
					_AppName = value;
				});
			}
		}
		
		private string _AppSecret;
		/// <summary>
		/// 应用密钥
		/// </summary>
		/// <value></value>
		public string AppSecret
		{
			get
			{
				return _AppSecret;
			}
			set
			{
				TryUpdate(() =>
				{
					_AppSecret = value;
				});
			}
		}
		
		private string _AppUrl;
		/// <summary>
		/// 应用地址
		/// </summary>
		/// <value></value>
		public string AppUrl
		{
			get
			{
				return _AppUrl;
			}
			set
			{
				TryUpdate(() =>
				{
					_AppUrl = value;
				});
			}
		}

		private bool _UseMultiOrg;
		/// <summary>
		/// 是否使用多组织
		/// </summary>
		/// <value></value>
		public bool UseMultiOrg
		{
			get
			{
				return _UseMultiOrg;
			}
			set
			{
				TryUpdate(() =>
				{
					_UseMultiOrg = value;
				});
			}
		}

		string INamedItem.Name
		{
			get
			{
				return AppID;
			}
		}
		
		#endregion 成员变量/属性
		
		#region override methods

		/// <summary>
		/// 获取对象的文本表明，一般为显示串
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			INamedItem item = (INamedItem)this;
			return Fmt.Format(R.G(112006001, ""), item.Name);
		}
		#endregion override metheds
	}
	
	/// <summary>
	/// 本地化应用配置
	/// </summary>
	public class ApiNativeConfig : BaseConfig, IConfig
	{
		#region 成员变量/属性
		
		private string _AppID;
		/// <summary>
		/// 应用ID
		/// </summary>
		/// <value></value>
		public string AppID
		{
			get
			{
				return _AppID;
			}
			set
			{
				TryUpdate(() =>
				{
					_AppID = value;
				});
			}
		}

		private string _AppName;
		/// <summary>
		/// 应用名称
		/// </summary>
		/// <value></value>
		public string AppName
		{
			get
			{
				return _AppName;
			}
			set
			{
				TryUpdate(() =>
				{
					_AppName = value;
				});
			}
		}
		
		private string _AppVersion;
		/// <summary>
		/// 应用版本
		/// </summary>
		/// <value></value>
		public string AppVersion
		{
			get
			{
				return _AppVersion;
			}
			set
			{
				TryUpdate(() =>
				{
					_AppVersion = value;
				});
			}
		}

		private string _MinVersion;
		/// <summary>
		/// 最低兼容版本
		/// </summary>
		/// <value></value>
		public string MinVersion
		{
			get
			{
				return _MinVersion;
			}
			set
			{
				TryUpdate(() =>
				{
					_MinVersion = value;
				});
			}
		}
		
		private int _TokenMinutes;
		/// <summary>
		/// Token有效分钟数.
		/// </summary>
		/// <value></value>
		public int TokenMinutes
		{
			get
			{
				return _TokenMinutes;
			}
			set
			{
				TryUpdate(() =>
				{
					_TokenMinutes = value;
				});
			}
		}

		private string[] _IndIds;
		/// <summary>
		/// 准入行业列表
		/// </summary>
		/// <value></value>
		public string[] IndIds
		{
			get
			{
				return _IndIds;
			}
			set
			{
				TryUpdate(() =>
				{
					_IndIds = value;
				});
			}
		}
		#endregion 成员变量/属性
		
		#region override methods

		/// <summary>
		/// 获取对象的文本表明，一般为显示串
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Fmt.Format(R.G(112004001, ""), AppID);
		}
		#endregion override metheds
	}
	
	/// <summary>
	/// Api配置项
	/// </summary>
	public class ApiConfigSettings
	{
		/// <summary>
		/// 本地化配置
		/// </summary>
		/// <value></value>
		public ApiNativeConfig Native{ get; set; }

		/// <summary>
		/// 接入应用的配置
		/// </summary>
		/// <returns></returns>
		public ApiLinkInConfig[] InConfigs{ get; set; }
		
		/// <summary>
		/// 外接应用的配置
		/// </summary>
		/// <returns></returns>
		public ApiLinkOutConfig[] OutConfigs{ get; set; }
	}
}
