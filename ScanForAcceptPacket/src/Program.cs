/*
 * Starts the accept-packet scanning screen and links it to the WebSocket gateway. Main sets up
 * WinForms rendering, then hands ScreenStart the screen's web address, a factory that builds
 * Form_ScanForAcceptPacket around a web view, the callback registrar and a label string.
 * RegisterCallBacks routes each gateway message kind to a screen handler and gives the screen the
 * socket's send method for WCS TCP messages. InputDataModel is a plain field holder with no logic
 * of its own.
 */
using PostSharp.Aspects;
using System;


using System.Net.WebSockets;
using System.Windows.Forms;
using LannoZo;
using MyWebSocket;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace ScanForAcceptPacket
{
    /// <summary>
    /// Fields mostly come in groups per input: an input_ value, an input_…Disable flag and a
    /// checked_ flag, with …Now fields beside some values.
    /// </summary>
    public class InputDataModel
    {
        public bool checked_OverWeightPromot;

        public bool checked_GetOrderDestnationOrg;
        public bool checked_Voice;
        public bool checked_NeedWeight;

        public string input_TakingEffectiveTime;
        public string input_LineFrequencyNo;
        public string input_ExpressContentCode;
        public bool input_ExpressContentCodeDisable;
        public bool checked_ExpressContentCode;

        public string input_Length;
        public bool input_LengthDisable;
        public bool checked_InputLength;

        public string input_Width;
        public bool input_WidthDisable;
        public bool checked_InputWidth;



        public string input_Height;
        public bool input_HeightDisable;
        public bool checked_InputHeight;

        public string input_ScanCode;
        public string input_CarLabel;
        public string input_TrueThingCode;



        public string input_PanelLine;
        public string input_PanelLineNow;
        public string input_NextOrg;
        public string input_NextOrgNow;
        public string input_DestinationOrg;

        public string input_DestinationOrgNow;
        public string input_Person;
        public string input_PersonNow;
        public string input_Custom;
        public string input_CustomNow;

        public string input_WeighWeight;
        public string input_PutInWeight;
        public string input_VolumeWeight;

        public bool input_CustomDisable;
        public bool input_DestinationOrgDisable;

        public bool checked_DestinationOrgNow;
        public bool checked_PersonNow;
        public bool checked_CustomNow;

        public bool checked_PutInWeight;
        public bool input_PutInWeightDisable;

        public bool validateRepeat;

        public InputDataModel() { }
    }

    internal static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Both calls must come before any window is created, because WinForms rejects
            // SetCompatibleTextRenderingDefault once a window exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks on the UI message loop until the screen closes; Main returns only then.
            ScreenStart.Run(args, WebAddress.GetScanForAcceptPacketFrm(), webView => new Form_ScanForAcceptPacket(webView), RegisterCallBacks, "揽收");
        }

        /// <summary>
        /// The gateway messages this screen takes.
        /// </summary>
        internal static void RegisterCallBacks(MyWebSocketClass webSocket, Form form)
        {
            // The cast throws if any other form type is passed, so this registrar only fits the
            // factory that builds Form_ScanForAcceptPacket.
            var screen = (Form_ScanForAcceptPacket)form;
            webSocket.RegisterAcceptPacketCallBack(screen.OutboundGetoffCallBack);
            webSocket.RegisterPortCallBack(screen.OutboundGetoffPortCallBack);
            webSocket.RegisterVoiceLayerCallBack(screen.VoiceLayerCallBack);
            webSocket.RegisterRankCallBack(screen.SetRank);
            webSocket.RegisterWcsTcpMessage(screen.WcsTcpMessageTip);
            // This line works in the opposite direction to the ones above, letting the screen send
            // messages out through the socket.
            screen.SetWcsTcpMessageAction(webSocket.SendWcsTcpMessageAsync);
        }
    }

    public class ScanForAcceptPacketBehavior : WebSocketBehavior
    {
        public ScanForAcceptPacketBehavior() { }
    }
}
