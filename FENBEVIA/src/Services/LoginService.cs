/*
 * Forwards a login to UHFServices.RequestServices.Login, sending the user name as both sys_sn and
 * uCode. It also sends the interface version and fixed machine type and manufacturer values.
 */
using Entities;

namespace FENBEVIA.Services
{
    public class LoginService : ILoginService
    {
        public ReturnMsg Login(string userName, string pwd)
        {
            return UHFServices.RequestServices.Login(new UserLogin
            {
                ver = Global.InterfaceVersion,
                machineType = "SDJ-CY",
                manufacturer = "BRANENIX",
                sys_sn = userName,
                userPasswd = pwd,
                key = "",
                uCode = userName,
                uCompany = ""
            });
        }
    }
}
