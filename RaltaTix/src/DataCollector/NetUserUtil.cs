using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using RaltaTix.entity;

namespace RaltaTix.DataCollector {
    /// <summary>
    /// 本机账号详情与本地组（Netapi32），锁屏（user32）
    /// </summary>
    public class NetUserUtil {
        [DllImport("Netapi32.dll")]
        private static extern int NetUserGetInfo([MarshalAs(UnmanagedType.LPWStr)] string servername,
            [MarshalAs(UnmanagedType.LPWStr)] string username, int level, out IntPtr bufptr);

        [DllImport("Netapi32.dll")]
        private static extern int NetUserGetLocalGroups([MarshalAs(UnmanagedType.LPWStr)] string servername,
            [MarshalAs(UnmanagedType.LPWStr)] string username, int level, int flags, out IntPtr bufptr,
            int prefmaxlen, out int entriesread, out int totalentries);

        [DllImport("Netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr Buffer);

        [DllImport("user32.dll")]
        private static extern bool LockWorkStation();

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct USER_INFO_1 {
            public string usri1_name;
            public string usri1_password;
            public int usri1_password_age;
            public int usri1_priv;
            public string usri1_home_dir;
            public string usri1_comment;
            public int usri1_flags;
            public string usri1_script_path;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct LOCALGROUP_USERS_INFO_0 {
            public string lgrui0_name;
        }

        /// <summary>
        /// 账号详情（级别1）：名称、描述、标志、密码时长（秒）、权限（0来宾 1用户 2管理员）
        /// </summary>
        public UserInfo UserGetInfo(string username) {
            var info = new UserInfo { sName = username };
            IntPtr buffer;
            if (NetUserGetInfo(null, username, 1, out buffer) == 0) {
                var user = (USER_INFO_1)Marshal.PtrToStructure(buffer, typeof(USER_INFO_1));
                info.sName = user.usri1_name;
                info.sComment = user.usri1_comment;
                info.sFlags = user.usri1_flags.ToString();
                info.PasswordAge = user.usri1_password_age.ToString();
                info.sPriv = user.usri1_priv.ToString();
                NetApiBufferFree(buffer);
            }
            return info;
        }

        /// <summary>
        /// 账号所在的本地组
        /// </summary>
        public List<string> UserGetLocalGroups(string username) {
            var groups = new List<string>();
            IntPtr buffer;
            int entriesRead, totalEntries;
            if (NetUserGetLocalGroups(null, username, 0, 0, out buffer, -1, out entriesRead, out totalEntries) == 0) {
                int size = Marshal.SizeOf(typeof(LOCALGROUP_USERS_INFO_0));
                for (int i = 0; i < entriesRead; i++) {
                    var group = (LOCALGROUP_USERS_INFO_0)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(LOCALGROUP_USERS_INFO_0));
                    groups.Add(group.lgrui0_name);
                }
                NetApiBufferFree(buffer);
            }
            return groups;
        }

        /// <summary>
        /// 锁定屏幕
        /// </summary>
        public void doLock() {
            LockWorkStation();
        }
    }
}
