namespace Push.Data.Server
{
    /// <summary>
    /// 集成提供
    /// </summary>
    public interface IExtraProvider
    {
        /// <summary>
        /// 集成已创建
        /// </summary>
        /// <param name="model">被创建的对象实例</param>
        /// <param name="propName">集成属性名</param>
        /// <param name="propValue">集成属性值</param>
        /// <param name="dependValues">依赖属性值</param>
        void OnCreate(object model, string propName, object propValue, object[] dependValues);

        /// <summary>
        /// 集成已更新
        /// </summary>
        /// <param name="model">被更新的对象实例</param>
        /// <param name="propName">集成属性名</param>
        /// <param name="propValue">集成属性值</param>
        /// <param name="dependValues">依赖属性值</param>
        void OnUpdate(object model, string propName, object propValue, object[] dependValues);

        /// <summary>
        /// 集成已删除
        /// </summary>
        /// <param name="model">被删除的对象实例</param>
        /// <param name="propName">集成属性名</param>
        /// <param name="propValue">集成属性值</param>
        /// <param name="dependValues">依赖属性值</param>
        void OnDelete(object model, string propName, object propValue, object[] dependValues);
    }
}
