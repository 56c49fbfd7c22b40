using System.Reflection;

namespace Push.Api2.Server
{
	/// <summary>
	/// API请求时用到的各种基础类库的容器
	/// </summary>
	public interface IApiContainer
	{
		/// <summary>
		/// 注册API基础实现项
		/// </summary>
		/// <param name="listImpls">API的基础实现集合</param>
		void RegisterImpls(params ApiImplInfo[] listImpls);

		/// <summary>
		/// 获得指定名称的基础实现项
		/// </summary>
		/// <param name="implName">指定的实现名</param>
		/// <returns>指定名称的基础实现项</returns>
		ApiImplInfo GetImpl(string implName);

		/// <summary>
		/// 注册一组指定的可能包含API服务实现项的程序进行分析，发现其中的API服务接口
		/// </summary>
		/// <param name="listAssemblies">可能包含API服务实现类的程序集</param>
		void RegisterServices(params Assembly[] listAssemblies);

		/// <summary>
		/// 从基础实现中获取指定的API服务实现类对象
		/// </summary>
		/// <param name="service">API服务类的名称</param>
		/// <returns>API服务类的对象</returns>
		ApiImplServiceInfo GetService(string service);

		ApiImplServiceInfo GetServiceNoIndIds(string service);
	}
}
