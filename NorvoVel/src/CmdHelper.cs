using System.Collections.Generic;
using System.Linq;
using common;
using AlteFen;

namespace NorvoVel
{
    public static class CmdHelper
    {
        /// <summary>
        /// 运行命令构造
        /// 运行命令示例：
        /// 0x0A 0x0B 0x59 0x01 0x0D 0x0A 
        /// 其中0x01表示下发到通道1去分拣
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static byte[] BuildRun(byte code)
        {
            var cmd = new List<byte>();
            //头0x0A(10) 0x0B(11) 表示数据包开始
            cmd.Add(0x0A);
            cmd.Add(0x0B);
            //运行命令 0x59
            cmd.Add(0x59);
            cmd.Add(code);
            //命令尾 0x0D(13) 0x0A(10) 表示数据包结束
            cmd.Add(0x0D);
            cmd.Add(0x0A);
            return cmd.ToArray();
        }
        /// <summary>
        ///     设置命令构造
        ///     结构：0x0A,0x0B,0x53,[各设置项命令字节] ,0x0D,0x0A
        /// </summary>
        /// <param name="norrarelJieSettingItems"></param>
        /// <returns></returns>
        public static byte[] BuildSetting(NorrarelSettingItem[] norrarelJieSettingItems)
        {
            var bs = new List<byte>();
            //头0x0A(10) 0x0B(11) 表示数据包开始
            bs.Add(0x0A);
            bs.Add(0x0B);
            //设置命令 0x53
            bs.Add(0x53);
            // With null or empty items, the packet returned is just the three header bytes, with
            // no settings and no 0D 0A tail, and that short packet is still sent.
            if (norrarelJieSettingItems == null || norrarelJieSettingItems.Any() != true)
            {
                LogHelper.logerror.LogError("快递一分X设备设置命令为空，无法编译设置命令，请检查配置文件124.json文件中“norrarelSettingItems”节点值: ");
                LogHelper.WriteLog("快递一分X设备设置命令为空，无法编译设置命令，请检查配置文件124.json文件中“norrarelSettingItems”节点值: ", "");
                return bs.ToArray();
            }
            foreach (var item in norrarelJieSettingItems)
            {
                // The bytes from each item are appended in array order, so the order of items in
                // the config decides the packet layout.
                bs.AddRange(item.ToCmds());
            }
            //命令尾 0x0D(13) 0x0A(10) 表示数据包结束
            bs.Add(0x0D);
            bs.Add(0x0A);
            return bs.ToArray();
        }
    }
}
