/*
 * Lists the cameras reported by the CodeReader singleton and copies each one's MAC address halves,
 * reserved field, user-defined name, serial number and model into a new HK_DEVICE_INFO. Any
 * failure while reading the device count is logged and yields an empty list rather than an
 * exception.
 */
using BizEntity;
using Camera;
using common;
using System;
using System.Collections.Generic;

namespace DHCarmerManage
{
    public class HKMvCameraControl
    {
        static HKMvCameraControl HKMvCamera = null;
        static HKMvCameraControl()
        {
            HKMvCamera = new HKMvCameraControl();
        }
        public static List<HK_DEVICE_INFO> EnumDevice()
        {
            System.GC.Collect();
            uint nDeviceNum = 0;
            try
            {
                // If GetCameraList throws, the catch below logs it and returns an empty list.
                nDeviceNum = CodeReader.GetInstance().GetCameraList().nDeviceNum;
                LogHelper.WriteLog("当前相机个数：" + nDeviceNum.ToString(), "");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("meiju error = " + ex, "");
                return new List<HK_DEVICE_INFO>();
            }
            if (nDeviceNum == 0)
            {
                return new List<HK_DEVICE_INFO>();
            }

            List<HK_DEVICE_INFO> devs = new List<HK_DEVICE_INFO>();
            // This loop sits outside the try, so exceptions thrown here reach the caller.
            // GetCameraList is called again on each pass, and the loop expects it to still hold
            // nDeviceNum entries.
            for (int i = 0; i < nDeviceNum; i++)
            {
                HK_DEVICE_INFO dev = new HK_DEVICE_INFO();
                var res = CodeReader.GetTheCamera(CodeReader.GetInstance().GetCameraList().pstCamInfo[i]);
                dev.nMacAddrHigh = res.nMacAddrHigh;
                dev.nMacAddrLow = res.nMacAddrLow;
                dev.nReserved = res.nReserved;
                dev.UserDefinedName = res.chUserDefinedName;
                dev.SerialNumber = res.chSerialNumber;
                dev.ModelName = res.chModelName;
                devs.Add(dev);
            }
            return devs;
        }
    }
}
