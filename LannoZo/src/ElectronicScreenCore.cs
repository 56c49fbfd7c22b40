/*
 * Passes electronic-screen state between the TCP/UDP device classes and the web page.
 * FindElectronicScreenState reads the TCP state first and falls back to the UDP state.
 * DisPlayElectronicScreenState pushes a value to the page's registered callback and logs any
 * failure.
 */
using CefSharp;
using common;
using ElectronicScreen;
using System;

namespace LannoZo
{
    public class ElectronicScreenCore : WebCore
    {
        private IJavascriptCallback ElectronicScreenRefreshState
        {
            get
            {
                return GetJavascriptCallback("ElectronicScreenRefreshState");
            }
        }

        public void DisPlayElectronicScreenState(int electronicScreenState = 0)
        {
            try
            {
                // With no registered callback nothing is sent. ExecuteAsync is not awaited, so
                // only failures raised while starting the call reach the catch.
                ElectronicScreenRefreshState?.ExecuteAsync(electronicScreenState);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("电子屏状态发送失败:{0},原因是:{1}", electronicScreenState, ex));
            }
        }

        public int FindElectronicScreenState()
        {
            // A nonzero value counts as set and TCP wins. For example, TCP 0 and UDP 2 give 2, and
            // both 0 give 0.
            if (ElectronicScreenTcp.ElectronicScreenTCPUDPState != 0)
                return ElectronicScreenTcp.ElectronicScreenTCPUDPState;
            else if (ElectronicScreenUdp.ElectronicScreenTCPUDPState != 0)
                return ElectronicScreenUdp.ElectronicScreenTCPUDPState;
            else
                return 0;
        }
    }
}
