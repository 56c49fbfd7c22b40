/*
 * Plugin entry point. It receives a dynamic argument carrying a JSON data string and a callback,
 * shows or reuses the weighing window, and polls it for a stable reading. A stable, non-zero
 * weight is logged and passed back through the callback as a script call.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Net;
using Newtonsoft.Json;

namespace BTWeighPlugin
{
    public class BTWeighPlugin
    {
        public async Task<object> Execute(dynamic p)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            string data = (string)p.data;
            // Replaced on every call, so the field holds only the most recent caller's callback.
            func = (Func<object, Task<object>>)p.callback;
            WeighData weighData = JsonConvert.DeserializeObject<WeighData>(data);
            if (weighForm == null || weighForm.IsDisposed)
            {
                weighForm = new BTWeighForm();
            }
            weighForm.Show();
            WeighResult result = weighForm.GetWeigh(); ;
            int count = 100;

            // Waits at most 100 times for 30 ms, about three seconds, and stops early once a
            // reading is stable.
            while (count-- > 0 && !result.Stable)
            {
                await Task.Delay(30);
                result = weighForm.GetWeigh();
            }

            string weighStr = "";

            // An unstable or zero reading leaves weighStr empty, and that empty value is still
            // passed to the callback.
            if (result.Stable && result.Weight != decimal.Zero)
            {
                weighStr = result.Weight.ToString().Trim();

                //记录取重日志
                BTWeighLog.WriteLog(string.Format("[{0}] {1}", result.Name, weighStr), "取值");
            }
            if (!string.IsNullOrEmpty(weighData.WeighCallback))
            {
                //设置称重回调
                func("window[" + JsonConvert.ToString(weighData.WeighCallback, '\'') + "](" + JsonConvert.ToString(weighStr, '\'') + ")");
            }
            return "";
        }

        private Func<object, Task<object>> func = null;

        private BTWeighForm weighForm = null;

    }

    public class WeighData
    {
        public String WeighCallback { get; set; }
    }
}
