using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace WeighPlugin
{
    /// <summary>
    /// Entry for the host: shows the weigh form (it opens the configured scale) and answers the stable weight through
    /// the callback, window['cb']('12.50'), or '' when none is stable within 3 s.
    /// </summary>
    public class Plugin
    {
        private WeighForm weighForm = null;

        public async Task<object> Execute(dynamic p)
        {
            string data = (string)p.data;
            Func<object, Task<object>> func = (Func<object, Task<object>>)p.callback;
            WeighData weighData = JsonConvert.DeserializeObject<WeighData>(data);
            if (weighForm == null || weighForm.IsDisposed)
            {
                weighForm = new WeighForm();
            }
            weighForm.Show();
            IWeighForm form = weighForm;
            string weighStr = form.GetWeigh();
            int count = 100;
            while (count-- > 0 && weighStr == string.Empty)
            {
                await Task.Delay(30);
                weighStr = form.GetWeigh();
            }
            if (!string.IsNullOrEmpty(weighData.WeighCallback))
            {
                await func("window[" + JsonConvert.ToString(weighData.WeighCallback, '\'') + "](" + JsonConvert.ToString(weighStr, '\'') + ")");
            }
            return "";
        }
    }

    public class WeighData
    {
        public String WeighCallback { get; set; }
    }
}
