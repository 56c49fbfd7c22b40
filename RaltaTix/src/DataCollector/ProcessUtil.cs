/*
 * Looks up a process's executable path and name by id. It tries System.Diagnostics.Process first
 * and falls back to a WMI query of Win32_Process when that throws. Both paths return a ProcessInfo
 * object rather than throwing, with fields left unset or empty when nothing can be read.
 */
using System.Management;
using RaltaTix.entity;

namespace RaltaTix.DataCollector {
    internal static class ProcessUtil {
        /// <summary>
        /// 使用WMI获取进程信息（备用方法）
        /// </summary>
        /// <param name="processId">进程ID</param>
        /// <returns>进程信息</returns>
        public static ProcessInfo GetProcessInfoWMI(int processId) {
            var info = new ProcessInfo();

            try {
                using (var searcher = new ManagementObjectSearcher(
                    $"SELECT ExecutablePath, Name FROM Win32_Process WHERE ProcessId = {processId}")) {
                    using (var collection = searcher.Get()) {
                        foreach (ManagementObject obj in collection) {
                            info.FileName = obj["ExecutablePath"]?.ToString() ?? string.Empty;
                            info.ProcessName = obj["Name"]?.ToString() ?? string.Empty;
                            // Returns after the first matching row. If no process matches or the
                            // query fails, the info is returned with its fields unset.
                            return info;
                        }
                    }
                }

                return info;
            } catch (System.Exception) {
                return info;
            }
        }

        /// <summary>
        /// 安全地获取进程信息
        /// </summary>
        /// <param name="processId">进程ID</param>
        /// <returns>进程信息</returns>
        public static ProcessInfo GetProcessInfoSafe(int processId) {
            var info = new ProcessInfo();

            try {
                using (var process = System.Diagnostics.Process.GetProcessById(processId)) {
                    // An exited process returns the empty info without trying WMI.
                    if (process.HasExited) {
                        return info;
                    }

                    // Any exception, such as an id with no running process or a main module that
                    // cannot be read, is passed on to the WMI fallback.
                    info.FileName = process.MainModule?.FileName ?? string.Empty;
                    info.ProcessName = process.ProcessName;
                    return info;
                }
            } catch (System.Exception) {
                return GetProcessInfoWMI(processId);
            }
        }
    }
}
