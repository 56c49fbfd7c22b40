namespace RaltaTix.entity
{
    /// <summary>
    /// 上传/预判应答，code 1300 为成功
    /// </summary>
    public class Response_Upload
    {
        public string code { get; set; }
        public string data { get; set; }
    }
}
