using System;
using System.Text;
using System.Timers;
using RaltaTix.Cache;
using RaltaTix.entity;
using RaltaTix.utils;

namespace RaltaTix.MonitorComponent
{
    /// <summary>
    /// 远程命令监控：定时向心跳接口报到（本机MAC、机构、机器名），取回下发的命令；
    /// 每条命令经 cmd.exe 执行，输出上传到上传接口，执行结果（1成功 0失败）反馈到反馈接口。
    /// </summary>
    public class CommandMonitor
    {
        private static readonly Lazy<CommandMonitor> _instance = new Lazy<CommandMonitor>(() => { return new CommandMonitor(); });
        public static CommandMonitor Instance { get { return _instance.Value; } }
        private CommandMonitor()
        {
            timer.Elapsed += (sender, e) => Heartbeat();
        }

        //心跳间隔，单位毫秒
        private const int HeartbeatInterval = 60 * 1000;
        private readonly Timer timer = new Timer(HeartbeatInterval);
        private readonly object locker = new object();
        private string orgCode;

        public void Start(string orgcode)
        {
            orgCode = orgcode;
            timer.Enabled = true;
            // 首次心跳立即执行
            TaskExCum.Run(Heartbeat);
        }

        public void Stop()
        {
            timer.Enabled = false;
        }

        private void Heartbeat()
        {
            lock (locker)
            {
                try
                {
                    var req = new Request_Heartbeat
                    {
                        macAddress = GlobalCache.GetMacAddress(),
                        orgCode = orgCode,
                        deviceName = Environment.MachineName,
                        time = DateTimeUtil.GetCurrentTimestampMillis()
                    };
                    var result = HttpHelper.HttpPost(AppConfig.HeartbeatUrl, JsonHelper.ObjectToJson(req, Encoding.UTF8), "", "");
                    var response = JsonHelper.JsonToObject<Response_Heartbeat>(result, Encoding.UTF8);
                    if (response == null || response.code != "1300" || response.data == null)
                    {
                        return;
                    }
                    foreach (var command in response.data)
                    {
                        Execute(command);
                    }
                }
                catch (Exception ex)
                {
                    LoggerUtil.Instance.LogError("心跳异常", ex);
                }
            }
        }

        private void Execute(RemoteCommand command)
        {
            var answer = new Request_CommandResult { commandId = command.commandId, macAddress = GlobalCache.GetMacAddress() };
            try
            {
                answer.result = RunCmd(command.command);
                answer.status = "1";
                HttpHelper.HttpPost(AppConfig.UploadUrl, JsonHelper.ObjectToJson(answer, Encoding.UTF8), "", "");
            }
            catch (Exception ex)
            {
                answer.result = ex.Message;
                answer.status = "0";
                LoggerUtil.Instance.LogError("命令执行失败：" + command.command, ex);
            }
            HttpHelper.HttpPost(AppConfig.FeedbackUrl, JsonHelper.ObjectToJson(answer, Encoding.UTF8), "", "");
        }

        /// <summary>
        /// 与 Computer.GetSystemInfo 相同：命令写入 cmd.exe 的输入，随后 exit，读出全部输出
        /// </summary>
        private static string RunCmd(string command)
        {
            using (var p = new System.Diagnostics.Process())
            {
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                p.StandardInput.WriteLine(command);
                p.StandardInput.WriteLine("exit");
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }
    }
}
