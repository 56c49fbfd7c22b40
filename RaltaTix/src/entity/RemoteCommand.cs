using System.Collections.Generic;

namespace RaltaTix.entity
{
    /// <summary>
    /// 心跳应答中下发的远程命令
    /// </summary>
    public class RemoteCommand
    {
        public string commandId { get; set; }
        public string command { get; set; }
    }

    /// <summary>
    /// 心跳应答，code 1300 为成功，data 为待执行的命令
    /// </summary>
    public class Response_Heartbeat
    {
        public string code { get; set; }
        public List<RemoteCommand> data { get; set; }
    }

    /// <summary>
    /// 心跳请求
    /// </summary>
    public class Request_Heartbeat
    {
        public string macAddress { get; set; }
        public string orgCode { get; set; }
        public string deviceName { get; set; }
        public long time { get; set; }
    }

    /// <summary>
    /// 命令输出上传 / 执行结果反馈
    /// </summary>
    public class Request_CommandResult
    {
        public string commandId { get; set; }
        public string macAddress { get; set; }
        public string status { get; set; }
        public string result { get; set; }
    }
}
