/*
 * Decides whether an operation flag is permitted, using organization type, lattice scheme and
 * device type read from shared GlobalConfig. The argument matters only when optFlag is "1" or "2"
 * on device type 6 or 8; all other paths return true.
 */
using Global;

namespace RenreTro.Services
{
    public class Permission
    {
        /// <summary>
        /// 权限验证
        /// </summary>
        /// <param name="permissions"></param>
        /// <returns></returns>
        public static bool CheckPermission(string permissions)
        {
            if (GlobalConfig.CurrentOrgType == "TRANSFER_CENTER")
            {
                return true;
            }
            if (GlobalConfig.CurrentLatticeScheme == null)
                return true;
            if (GlobalConfig.CurrentLatticeScheme.optFlag == "null")
                return true;
            if (GlobalConfig.CurrentLatticeScheme.optFlag == "1" || GlobalConfig.CurrentLatticeScheme.optFlag == "2")
            {
                if (GlobalConfig.CurrentDeviceType == 6 || GlobalConfig.CurrentDeviceType == 8)
                {
                    // Example: optFlag "1" on device type 8 with permissions "2" returns false.
                    return GlobalConfig.CurrentLatticeScheme.optFlag == permissions;
                }
            }
            return true;
        }
    }
}
