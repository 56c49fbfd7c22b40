/*
 * Turns a camera type code into one list of HK_DEVICE_INFO records. Code "0" hands off to
 * HKMvCameraControl.EnumDevice, while "1" and "2" enumerate through their own libraries and map
 * each result field by field. Null or any other code returns an empty list. The checks are
 * separate ifs, but since the codes differ, at most one branch runs.
 */
using BizEntity;
using common;
using common.Server.zk;
using System;
using System.Collections.Generic;
using ThridLibray;

namespace DHCarmerManage
{
    public class ManageCarmer
    {
        public static List<HK_DEVICE_INFO> FindLocalCarmerInfo(string types)
        {
            List<HK_DEVICE_INFO> device_infos = new List<HK_DEVICE_INFO>();
            if (types == "0")//洪睿相机 20190926
                device_infos = HKMvCameraControl.EnumDevice();
            if (types == "1")//大华相机
            {
                List<ThridLibray.IDeviceInfo> lst = ThridLibray.Enumerator.EnumerateDevices();
                for (int i = 0; i < lst.Count; i++)
                {
                    ThridLibray.IDeviceInfo item = lst[i];
                    HK_DEVICE_INFO device = new HK_DEVICE_INFO();
                    device.ModelName = item.Model;//这些相机配置文件信息
                    // MAC and version fields get the same constant for every device in this
                    // branch, so they cannot tell two devices apart; the serial number and name do
                    // that instead.
                    device.nMacAddrHigh = (uint)0x000085A4;//这些相机配置文件信息，大华mac地址不固定
                    device.nMacAddrLow = (uint)0x000085A4;//这些相机配置文件信息
                    device.nMajorVer = (ushort)0x000085A4;//这些相机配置文件信息
                    device.nMinorVer = (ushort)0x000085A4;//这些相机配置文件信息
                    // Swaps "Huaray" for "Melnonex" in the device key so stored serial numbers keep
                    // one naming.
                    device.SerialNumber = item.Key.Replace("Huaray", "Melnonex");
                    device.UserDefinedName = item.Name;
                    device_infos.Add(device);
                }
            }
            if (types == "2")//中控相机
            {
                List<ZkDeviceInfo> lst = ZkEnumerator.EnumerateDevices();
                for (int i = 0; i < lst.Count; i++)
                {
                    ZkDeviceInfo item = lst[i];
                    HK_DEVICE_INFO device = new HK_DEVICE_INFO();
                    // Here the IP address fills both ModelName and SerialNumber, so for this type
                    // the address is what identifies a device.
                    device.ModelName = item.IpAddress;//这些相机配置文件信息
                    device.nMacAddrHigh = (uint)0x000085A4;//这些相机配置文件信息
                    device.nMacAddrLow = (uint)0x000085A4;//这些相机配置文件信息
                    device.nMajorVer = (ushort)0x000085A4;//这些相机配置文件信息
                    device.nMinorVer = (ushort)0x000085A4;//这些相机配置文件信息
                    device.SerialNumber = item.IpAddress.Replace("Huaray", "Melnonex");
                    device.UserDefinedName = item.FriendlyName;
                    device_infos.Add(device);
                }
            }
            return device_infos;
        }
    }
}
