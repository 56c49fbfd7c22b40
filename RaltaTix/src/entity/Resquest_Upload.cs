namespace RaltaTix.entity
{
    /// <summary>
    /// 采集预判请求
    /// </summary>
    public class Resquest_Upload
    {
        public string code { get; set; }
    }
}
