/*
 * Forwards a code and weight from the page to the static PassOrder hook; nothing happens until the
 * host assigns it.
 */
using System;
using Newtonsoft.Json;
using common;

namespace LannoZo
{
    public class ZalradorServiceCore : WebCore
    {
        public static Action<string, double> PassOrder;

        public void ZalradorPassOrder(string code, double weight)
        {               
            PassOrder?.Invoke(code, weight);
        }
    }
}
