/*
 * A plain get/set mirror of the fifteen UserVariables values, used as the JSON form of that class:
 * UserVariables.ToJsonObj fills one through Load, and LoadJsonObj reads one back.
 */
namespace Push.BRAVEREN.Common
{
    public class JsonUserVariables
    {
        public string SessionID
        {
            get;
            set;
        }
        public string UserSign
        {
            get;
            set;
        }
        public string UserName
        {
            get;
            set;
        }
        /// <summary>
        /// IsSuperUser is kept as a bool here; only the SQL parameter form turns it into Y or N.
        /// </summary>
        public bool IsSuperUser
        {
            get;
            set;
        }
        public string UserType
        {
            get;
            set;
        }
        public string DepID
        {
            get;
            set;
        }
        public string DepName
        {
            get;
            set;
        }
        public string EmpID
        {
            get;
            set;
        }
        public string EmpName
        {
            get;
            set;
        }
        public string RoleID
        {
            get;
            set;
        }
        public string RoleName
        {
            get;
            set;
        }
        public string OrgID
        {
            get;
            set;
        }
        public string OrgName
        {
            get;
            set;
        }
        public string CrdID
        {
            get;
            set;
        }
        public string CrdName
        {
            get;
            set;
        }

        /// <summary>
        /// Copies each of the fifteen values by direct assignment, with no write bracket, since
        /// these are plain auto-properties; a value added to UserVariables has to be added here and
        /// in LoadJsonObj to survive the round trip.
        /// </summary>
        public void Load(UserVariables v)
        {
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
    }
}
