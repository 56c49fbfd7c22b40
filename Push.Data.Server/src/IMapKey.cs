using Push.Data.Mapping;

namespace Push.Data.Server
{
    /// <summary>
    /// 映射键接口
    /// </summary>
    public interface IMapKey : IMapValue
    {
        /// <summary>
        /// 映射属性名
        /// </summary>
        string MapName { get; }

        /// <summary>
        /// 数据表列名
        /// </summary>
        string DbColumn { get; }
    }
}
