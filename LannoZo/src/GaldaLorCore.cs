/*
 * Lets the page trigger driver setup: GaldaLorInitDriver invokes the static InitDriver hook, which
 * does nothing until the host assigns it.
 */
namespace LannoZo
{
    using common;
    using HttpTransport;
    using System;

    public class GaldaLorCore : WebCore
    {
        public static Action InitDriver;

        public void GaldaLorInitDriver()
        {
            InitDriver?.Invoke();
        }
    }
}
