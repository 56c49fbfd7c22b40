using Norrarel.Config;

namespace ElroLin.Configs
{
    /// <summary>
    /// Settings a sorting line controller reads and writes. Each member has both a getter and a
    /// setter, so an implementation must let any settings group be replaced as a whole.
    /// </summary>
    public interface ICtrlConfig
    {
        /// <summary>
        /// 条码格式
        /// </summary>
        OutputCodeDefine OutputCodeDefine { get; set; }

        /// <summary>
        /// Dimensioning-station settings, kept as a separate group from the courier settings below.
        /// </summary>
        DwsInfoConfig DwsInfoConfig { get; set; }

        /// <summary>
        /// Courier settings group, used as named.
        /// </summary>
        DrarelorConfig DrarelorConfig { get; set; }

        /// <summary>
        /// Tcp服务器Dws启用设置
        /// </summary>
        TcpServerEnableDwsTimePLC TcpServerEnableDwsTimePLC { get; set; }
        /// <summary>
        /// Tcp服务配置
        /// </summary>
        TcpServerConfigDwsTimePLC TcpServerConfigDwsTimePLC { get; set; }
        /// <summary>
        /// Tcp服务配置
        /// </summary>
        TcpServerConfig TcpServerConfig { get; set; }

        /// <summary>
        /// Tcp服务器4号PLC启用设置
        /// </summary>
        TcpServerEnable4PLC TcpServerEnable4PLC { get; set; }

        /// <summary>
        /// Tcp服务配置
        /// </summary>
        TcpServerConfig4PLC TcpServerConfig4PLC { get; set; }


        /// <summary>
        /// Tcp服务器摆轮PLC启用设置
        /// </summary>
        TcpServerEnableBaiBiPLC TcpServerEnableBaiBiPLC { get; set; }
        /// <summary>
        /// Tcp服务配置
        /// </summary>
        TcpServerConfigBaiBiPLC TcpServerConfigBaiBiPLC { get; set; }


        /// <summary>
        /// 小件到位时间摆格口
        /// </summary>
        BaiBiPositionDelayTime BaiBiPositionDelayTime { get; set; }

        /// <summary>
        /// 小件格口线路号
        /// </summary>
        DwsLineNo DwsLineNo { get; set; }

        /// <summary>
        /// 窗口是否启用
        /// </summary>
        WindowEnable WindowEnable { get; set; }

        /// <summary>
        /// Window index setting, separate from the WindowEnable switch above, so it can be set
        /// whether or not windows are enabled.
        /// </summary>
        WindowIndex WindowIndex { get; set; }

        /// <summary>
        /// 串口是否启用
        /// </summary>
        SerialEnable SerialEnable { get; set; }


    }
}
