namespace RaltaTix.entity
{
    /// <summary>
    /// 进程可执行文件信息
    /// </summary>
    public class ProcessInfo
    {
        public string FileName { get; set; }
        public string ProcessName { get; set; }
    }
}
