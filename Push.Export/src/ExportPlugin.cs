using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Push.Export
{
    /// <summary>
    /// 导出到Excel插件
    /// </summary>
    public class ExportPlugin
    {
        /// <summary>
        /// 导出体
        /// </summary>
        public async Task<object> Execute(dynamic p)
        {
            // Sets TLS 1.2 for every outgoing connection in this process, not just this call.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            // Throws when the host passes no data member or a non-string value.
            string jsonData = (string)p.data;
            var data = JsonConvert.DeserializeObject<ExportData>(jsonData);

            // Null JSON yields null data; no window is opened then.
            if (data != null)
            {
                var form = new ExportForm();
                form.Init(data);
                // Init closes (and so disposes) the form when the setup fails.
                if (!form.IsDisposed) form.Show();
            }

            await Task.CompletedTask;
            return null;
        }
        private Func<dynamic, Task<object>> func = null;
    }
}
