using System.Collections.Generic;

namespace RaltaTix.entity
{
    /// <summary>
    /// 进程监听的端口
    /// </summary>
    public class WindowsSystemPorts
    {
        public int Pid { get; set; }
        public List<int> Ports { get; set; }
    }
}
