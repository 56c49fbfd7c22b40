/*
 * Lets UserVariables be written and read as a JsonUserVariables: ToJsonObj copies values out
 * through JsonUserVariables.Load, and LoadJsonObj copies them back in.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    partial class UserVariables : ICustJson
    {
        public System.Type JsonType => typeof(JsonUserVariables);

        public object ToJsonObj()
        {
            var jsonObj = new JsonUserVariables();

            jsonObj.Load(this);

            return jsonObj;
        }

        public void LoadJsonObj(object jsonObj)
        {
            // Any other object, including null, is ignored without error.
            if (jsonObj is JsonUserVariables v)
            {
                try
                {
                    // The assignments sit between BeginWrite and EndWrite from the base class, and
                    // the finally block makes EndWrite run even when a setter throws.
                    BeginWrite();
                    SessionID = v.SessionID;
                    UserSign = v.UserSign;
                    UserName = v.UserName;
                    IsSuperUser = v.IsSuperUser;
                    UserType = v.UserType;
                    DepID = v.DepID;
                    DepName = v.DepName;
                    EmpID = v.EmpID;
                    EmpName = v.EmpName;
                    RoleID = v.RoleID;
                    RoleName = v.RoleName;
                    OrgID = v.OrgID;
                    OrgName = v.OrgName;
                    CrdID = v.CrdID;
                    CrdName = v.CrdName;
                }
                finally
                {
                    EndWrite();
                }
            }
        }
    }
}
