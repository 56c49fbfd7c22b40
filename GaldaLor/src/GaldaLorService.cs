/*
 * Registers five named driver initializers with DriverService, initializes the AlteFen settings,
 * and subscribes to load events of two scanning forms and to GaldaLorCore.InitDriver, so that
 * driver startup runs through InitDriver whenever one of them fires. Before starting drivers, the
 * outbound form's device item control is handed to three driver services.
 */
using BizEntity;
using ScanForAcceptPacket;
using ScanForOutbound_GetOff;
using LannoZo;
using TorviVan;
using common;
using AlteFen;
using GarvoVel;
using NorvoVel;


namespace GaldaLor
{
    public static class GaldaLorService
    {
        public static void Init()
        {
            DriverService.AddDrivder("星节", ProtocolService.Init);
            DriverService.AddDrivder("君安", ZalraDorServices.Init);
            DriverService.AddDrivder("智物达", MotorDriver.Drivers.Init);
            DriverService.AddDrivder("星辰", GarvoVel.Drivers.Init);
            DriverService.AddDrivder("自研", NorvoVel.Drivers.Init);
            AlteFenSetting.Init();

            ScanForOutboundGetOffCore.ScanForOutbound_GetOffFormLoad += Form1_ScanForOutbound_GetOffFormLoad;
            Form_ScanForAcceptPacket.ScanForAcceptPacketFormLoad += Form1_ScanForAcceptPacketFormLoad;
            GaldaLorCore.InitDriver += InitDriver;
            ProtocolService.EventInit();
        }

        private static void Form1_ScanForAcceptPacketFormLoad(ScanForAcceptPacket.Form_ScanForAcceptPacket form)
        {
            InitDriver();
        }

        private static void Form1_ScanForOutbound_GetOffFormLoad(ScanForOutbound_GetOff.ScanForOutboundGetOffCore form)
        {
            // These assignments come before InitDriver, so the control is already set when driver
            // startup runs.
            ProtocolService.DrivderStatusControl = form._deviceItemsCore;
            ZalraDorServices.DrivderStatusControl = form._deviceItemsCore;
            NorvoVel.Drivers.DrivderStatusControl = form._deviceItemsCore;
            InitDriver();
        }




        public static void InitDriver()
        {
            MotorDriver.Drivers.Log = LogHelper.WriteLog;
            SystemConfig sys = ToolsSystemConfig.GetConfig(null);
            // Each check can call DriverService.Init on its own. A mode other than Model2 or
            // Model3 with Open124 "1" calls it twice, and Model2 with Open124 "0" calls it not at
            // all.
            if (sys.ModeInfo.Mode_Type != ModeType.Model2 && sys.ModeInfo.Mode_Type != ModeType.Model3)
            {
                DriverService.Init();
            }

            // Only the exact string "1" turns this on. Null or any other text leaves it off.
            if (Norrarel124CommonConfig.Default.Open124 == "1")
            {
                DriverService.Init();
            }

        }
    }

    public  class Norrarel124CommonConfig
    {
        static Norrarel124CommonConfig _default;
        /// <summary>
        /// 获取默认实例
        /// </summary>
        public static Norrarel124CommonConfig Default
        {
            // The instance is created on first access and then reused.
            get { return _default ?? (_default = new Norrarel124CommonConfig()); }
        }

        /// <summary>
        /// 124程序的功能开关
        /// </summary>
        [NorrarelSetting()]
        public string Open124 
        { get; set; }

    }
}
