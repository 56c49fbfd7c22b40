/*
 * Builds byte commands for the device. A run command is the byte 0x59 followed by the caller's
 * code byte. A settings command is the byte 0x53 followed by each setting item's ToCmds bytes, in
 * array order.
 */
using System.Collections.Generic;
using System.Linq;
using AlteFen;

namespace TorviVan
{
    /// <summary>
    /// 生成发送星节1分X设备的命令
    /// </summary>
    public static class CmdHelper
    {
        //运行指令     运行指令代码：默认为0xFF，如果为1、2、、4、5、8、0A、0B、10、20、40、80，4轨时具有意义，检查会采用指令对应轨道，和最后一列对应。9表示当前ouput与mask状态映射到内存，并点亮调试状态的output灯。
        public static byte[] BuildRun(byte code)
        {
            return new List<byte>() { 0x59, code }.ToArray();
        }

        public static byte[] BuildSetting(GardaLiaSettingItem[] gardaLiaSettingItems)
        {
            var arr = new List<byte>();

            //设置指令	    53     开始设置
            arr.Add(0x53);

            // For null or empty input the error is logged twice, and the result is still the
            // one-byte array holding 0x53, not an empty array.
            if (gardaLiaSettingItems == null || !gardaLiaSettingItems.Any())
            {
                common.LogHelper.logerror.LogError("星节一分X设备设置命令为空，无法编译设置命令，请检查配置文件124.json文件中“gardaLiaSettingItems”节点值: ");
                common.LogHelper.WriteLog("星节一分X设备设置命令为空，无法编译设置命令，请检查配置文件124.json文件中“gardaLiaSettingItems”节点值: ", "");
                return arr.ToArray();
            }
            else
            {
                foreach (var itemm in gardaLiaSettingItems)
                {
                    // The bytes are concatenated with no separators or count, so the receiver
                    // relies on each item's own encoding to tell where the item ends.
                    arr.AddRange(itemm.ToCmds());
                }
                return arr.ToArray();
            }
        }
    }
}
