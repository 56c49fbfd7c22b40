/*
 * Holds process-wide settings as static auto-properties, so every EditConfig instance shares one
 * value for each. Each property carries LocationAspect with a key equal to its own name, and this
 * part adds no logic of its own.
 */
using Newtonsoft.Json.Linq;
using ElroLin.Aspects;
using NORRAREL.Util.Tools;
using ElroLin.EllipsisPrediction;
using ElroLin.IniRelated;
using DHCarmerManage;
using System.Windows.Forms;
using HttpTransport;
using System.IO.Ports;
using ElroLin.IBll;
using ElroLin.Configs;
using SwitchConfig;
using PostSharp.Patterns.Model;
namespace ElroLin
{
	public partial class EditConfig
	{

        [LocationAspect("ImageSavePath")]
        public static string ImageSavePath { get; set; }
        [LocationAspect("CameraConfigSpan")]
        public static int CameraConfigSpan { get; set; }
        /// <summary>
        /// Held as text, unlike the int-typed OutputComRate and WeightOutputComRate.
        /// </summary>
        [LocationAspect("Baudrate")]
        public static string Baudrate { get; set; }
        [LocationAspect("WeightCom")]
        public static string WeightCom { get; set; }

        [LocationAspect("DWSOutputType")]
        public static string DWSOutputType { get; set; }
        [LocationAspect("NodeName2")]
        public static string NodeName2 { get; set; }
        [LocationAspect("VolumeCameraType")]
        public static int VolumeCameraType { get; set; }
        [LocationAspect("AlgorithmType")]
        public static int AlgorithmType { get; set; }
        /// <summary>
        /// This uint cannot hold a negative value, unlike the int AlgorithmType.
        /// </summary>
        [LocationAspect("AlgorithmType2")]
        public static uint AlgorithmType2 { get; set; }
        [LocationAspect("OutputComName")]
        public static string OutputComName { get; set; }
        [LocationAspect("OutputComRate")]
        public static int OutputComRate { get; set; }

        [LocationAspect("WeightOutputComName")]
        public static string WeightOutputComName { get; set; }
        [LocationAspect("WeightOutputComRate")]
        public static int WeightOutputComRate { get; set; }
        /// <summary>
        /// Both wait times are strings, and nothing here checks that they parse or that the minimum
        /// is no greater than the maximum.
        /// </summary>
        [LocationAspect("MinWaitTime2")]
        public static string MinWaitTime2 { get; set; }
        [LocationAspect("MaxWaitTime2")]
        public static string MaxWaitTime2 { get; set; }
        /// <summary>
        /// These object settings start as null, and changing their members does not run the
        /// property setter.
        /// </summary>
        [LocationAspect("CtrlConfig")]
        public static CtrlConfig CtrlConfig { get; set; }
        [LocationAspect("CtrlConfig2")]
        public static CtrlConfig2 CtrlConfig2 { get; set; }
        [LocationAspect("WeightCtrlCfg")]
        public static WeightCfg WeightCtrlCfg { get; set; }

        /// <summary>
        /// Renaming a property leaves its LocationAspect key string as it is.
        /// </summary>
        [LocationAspect("VolumeCameraType2")]
        public static int VolumeCameraType2 { get; set; }
    }
}
