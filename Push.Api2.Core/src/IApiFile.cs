namespace Push.Api2.Core
{
	/// <summary>
	/// File方式的API文件接口
	/// </summary>
	public interface IApiFile
	{
		/// <summary>
		/// 文件名称
		/// </summary>
		string FileName { get; }
		/// <summary>
		/// 内容类型
		/// </summary>
		string ContentType { get; }
	}
}
