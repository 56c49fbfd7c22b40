namespace RaltaTix.entity
{
    /// <summary>
    /// 进程信息
    /// </summary>
    public class WindowsProcessInfo
    {
        public string ProcessName { get; set; }
        public string Pid { get; set; }
        public string ProcessStartTime { get; set; }
        public string ProcessHashValue { get; set; }
        public string ProcessSHA256Value { get; set; }
        public string ProcessFileName { get; set; }
        public string ModuleName { get; set; }
        public string CPUUsing { get; set; }
        public WindowsSystemPorts WindowsSystemPorts { get; set; }
    }
}
