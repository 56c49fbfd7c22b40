namespace RaltaTix.entity
{
    /// <summary>
    /// 上传请求外层
    /// </summary>
    public class RequestRoot
    {
        public object body { get; set; }
    }
}
