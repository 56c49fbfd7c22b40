/*
 * Loads weighing and camera settings at startup from XML files in the Config folder under the
 * current directory, and stores them in the static GlobalConfig. Init runs the weigh reader and
 * then the camera reader. Each reader catches and logs its own exceptions, so a bad weigh file
 * does not stop the camera settings from loading.
 */
using Global;
using System;
using System.IO;
using System.Xml.Linq;
using common;

namespace Configuration
{
    public class InitialConfig
    {
        public static void Init()
        {
            ReadWeighConfig();
            ReadCameraConfig();
        }

        private static void ReadWeighConfig()
        {
            try
            {
                XElement xml1 = XElement.Load(Path.Combine(Environment.CurrentDirectory, "Config", "SettingDoc_New.xml"));
                XElement xml2 = XElement.Load(Path.Combine(Environment.CurrentDirectory, "Config", "WeighConfig.xml"));

                // Port and baud rate come from the first file and every other weigh setting from
                // the second. The ?. operators only guard against missing elements, and a missing
                // element converts to 0, false or null.
                XElement xml1WeigthInfo = xml1?.Element("ModeInfo")?.Element("WeigthInfo");
                XElement xml2WeighConfig = xml2.Element("WeighConfig");

                // Every value is converted before any is assigned, so malformed text such as a
                // non-numeric BaudRate throws and leaves all WeighConfig fields unchanged.
                var data = new
                {
                    On = Convert.ToBoolean(xml2WeighConfig?.Element("On")?.Value),

                    PortName = Convert.ToString(xml1WeigthInfo?.Element("WeightCom")?.Value),
                    BaudRate = Convert.ToInt32(xml1WeigthInfo?.Element("WeightBaudrate")?.Value),

                    VarianceThreshold = Convert.ToDecimal(xml2WeighConfig?.Element("VarianceThreshold")?.Value),
                    VarianceRange = Convert.ToInt32(xml2WeighConfig?.Element("VarianceRange")?.Value),
                    WaitTime = Convert.ToInt32(xml2WeighConfig?.Element("WaitTime")?.Value),
                    MinValue = Convert.ToDecimal(xml2WeighConfig?.Element("MinValue")?.Value),
                    SampleCount = Convert.ToInt32(xml2WeighConfig?.Element("SampleCount")?.Value),
                };

                GlobalConfig.WeighConfig.On = data.On;

                GlobalConfig.WeighConfig.PortName = data.PortName;
                GlobalConfig.WeighConfig.BaudRate = data.BaudRate;

                GlobalConfig.WeighConfig.VarianceThreshold = data.VarianceThreshold;
                GlobalConfig.WeighConfig.VarianceRange = data.VarianceRange;
                GlobalConfig.WeighConfig.WaitTime = data.WaitTime;
                GlobalConfig.WeighConfig.MinValue = data.MinValue;
                GlobalConfig.WeighConfig.SampleCount = data.SampleCount;
            }
            catch (Exception ex)
            {
                LogHelper.Error("初始化配置模块获取重量配置异常，函数名【ReadWeighConfig】，异常详情: ", ex);
            }
        }

        private static void ReadCameraConfig()
        {
            try
            {
                XElement xml = XElement.Load(Path.Combine(Environment.CurrentDirectory, "Config", "CameraConfig.xml"));

                XElement xmlCameraConfig = xml.Element("CameraConfig");

                // Camera fields are assigned one at a time, so an exception partway through keeps
                // the values already set.
                GlobalConfig.CameraConfig.ScanSpanLimit = Convert.ToInt32(xmlCameraConfig?.Element("Span")?.Value);
                // Device type 3 ignores the file's Span and uses 15.
                if (NorrarelCommonConfig.Default.DeviceType==3)
                {
                    GlobalConfig.CameraConfig.ScanSpanLimit = 15;
                }
                GlobalConfig.CameraConfig.Serializable = Convert.ToBoolean(xmlCameraConfig?.Element("Serializable")?.Value);
                GlobalConfig.CameraConfig.AcquisitionFrameRate = Convert.ToInt32(xmlCameraConfig?.Element("AcquisitionFrameRate")?.Value);
                // This runs after the device override, so a missing, zero or negative Span such as
                // -5 ends up as 1.
                if (GlobalConfig.CameraConfig.ScanSpanLimit < 1)
                {
                    GlobalConfig.CameraConfig.ScanSpanLimit = 1;
                }

                // Unlike the other fields, On keeps its previous value when the element is missing
                // or not a valid boolean.
                if (Boolean.TryParse(xmlCameraConfig?.Element("On")?.Value, out bool isActive))
                {
                    GlobalConfig.CameraConfig.On = isActive;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("初始化配置模块获取相机配置异常，函数名【ReadCameraConfig】，异常详情: ", ex);
            }
        }
    }
}
