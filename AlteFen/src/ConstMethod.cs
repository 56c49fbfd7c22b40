/*
 * Maps a supplier key to a driver setup action, then runs the matching one against the
 * configuration read from disk. Drivers must be registered through AddDrivder before Init is
 * called, because Init looks the key up only once, at call time.
 */
using common;
using System;
using System.Collections.Generic;
namespace AlteFen
{
    public class FsConfigItem {
        public string Channel { get; set; }
        public string Floor { get; set; }
    }

    public class GardaLiaSettingItem {
        public byte DelayTime { get; set; }
        public byte OperationTime { get; set; }
        public byte RunningSpeed { get; set; }
        /// <summary>
        /// Packs the three settings as bytes in a fixed order: delay, operation, speed. For
        /// example, 5, 10, 3 gives {5, 10, 3}.
        /// </summary>
        public byte[] ToCmds() {
            return new byte[] {
              DelayTime,
              OperationTime,
              RunningSpeed
            };
        }
    }
    public class NorrarelSettingItem {
        public byte DelayTime { get; set; }
        public byte OperationTime { get; set; }
        public byte RunningSpeed { get; set; }
        public byte[] ToCmds() {
            return new byte[] {
              DelayTime,
              OperationTime,
              RunningSpeed
            };
        }
    }
    public class DriverService {
        internal static Dictionary<string, Action<FsConfig>> Drivers = new Dictionary<string, Action<FsConfig>>();
        public static void AddDrivder(string key, Action<FsConfig> action) {
            // Dictionary.Add throws on a duplicate key, so each supplier key can be registered
            // only once.
            Drivers.Add(key, action);
        }
        public static void Init() {
            FsConfig config = FsConfig.ReadConfig();
            if (config == null) {
                LogHelper.WriteLog("配置文件为空，初始化失败，请检查配置目录下的124.json文件或里边内容是否存在.", "");
                return;
            }
            // A null or empty SupplierType falls back to the key "无".
            var ret = Drivers.TryGetValue(string.IsNullOrEmpty(config.SupplierType) ? "无" : config.SupplierType, out var action);
            // A null EquipmentType passes this check. If no action matches, Init returns without
            // logging anything.
            if (config.EquipmentType != "" && ret && action != null) {
                LogHelper.WriteLog(config.SupplierType + "--" + config.EquipmentType + "初始化开始。", "");
                action(config);
                LogHelper.WriteLog(config.SupplierType + "--" + config.EquipmentType + "初始化完成。", "");
            }
        }
    }
}
