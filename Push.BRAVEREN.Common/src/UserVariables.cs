/*
 * Holds fifteen user-related values in fields behind properties whose setters pass the store to
 * the base ReadOnlyData's TryWrite instead of writing directly. The class is serializable and
 * names CustJsonConverter as its Newtonsoft converter; through ICustJson, the Json part of this
 * partial class converts it to and from JsonUserVariables. The Parameters part turns the same
 * values into SQL parameters.
 */
using System;
using Newtonsoft.Json;
using Push.Data;
using Push.Data.Query;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    [JsonConverter(typeof(CustJsonConverter))]
    public partial class UserVariables : ReadOnlyData, ICustJson
    {
        #region SessionID

        /// <summary>
        /// Getters return the backing field directly; only writes are routed through the base
        /// class.
        /// </summary>
        string sessionId;

        public string SessionID
        {
            get => sessionId;
            // The assignment is handed to TryWrite as a lambda, so ReadOnlyData decides whether
            // and when it runs; every setter in this class follows this pattern.
            set => TryWrite(() =>
            {
                sessionId = value;
            });
        }

        #endregion

        #region UserSign

        string userSign;

        public string UserSign
        {
            get => userSign;
            set => TryWrite(() =>
            {
                userSign = value;
            });
        }

        #endregion

        #region UserName

        string userName;

        public string UserName
        {
            get => userName;
            set => TryWrite(() =>
            {
                userName = value;
            });
        }

        #endregion

        #region IsSuperUser

        bool isSuperUser;

        /// <summary>
        /// Stored as bool here, it becomes Y or N only when BuildParameters turns it into a SQL
        /// parameter.
        /// </summary>
        public bool IsSuperUser
        {
            get => isSuperUser;
            set => TryWrite(() =>
            {
                isSuperUser = value;
            });
        }

        #endregion

        #region UserType

        string userType;

        public string UserType
        {
            get => userType;
            set => TryWrite(() =>
            {
                userType = value;
            });
        }

        #endregion

        #region DepID

        /// <summary>
        /// IDs and names are stored separately, so setting DepID does not update DepName.
        /// </summary>
        string depId;

        public string DepID
        {
            get => depId;
            set => TryWrite(() =>
            {
                depId = value;
            });
        }

        #endregion

        #region DepName

        string depName;

        public string DepName
        {
            get => depName;
            set => TryWrite(() =>
            {
                depName = value;
            });
        }

        #endregion

        #region EmpID

        string empId;

        public string EmpID
        {
            get => empId;
            set => TryWrite(() =>
            {
                empId = value;
            });
        }

        #endregion

        #region EmpName

        string empName;

        public string EmpName
        {
            get => empName;
            set => TryWrite(() =>
            {
                empName = value;
            });
        }

        #endregion

        #region RoleID

        string roleId;

        public string RoleID
        {
            get => roleId;
            set => TryWrite(() =>
            {
                roleId = value;
            });
        }

        #endregion

        #region RoleName

        string roleName;

        public string RoleName
        {
            get => roleName;
            set => TryWrite(() =>
            {
                roleName = value;
            });
        }

        #endregion

        #region OrgID

        /// <summary>
        /// OrgID and OrgName are likewise two separate fields with no link kept between them.
        /// </summary>
        string orgId;

        public string OrgID
        {
            get => orgId;
            set => TryWrite(() =>
            {
                orgId = value;
            });
        }

        #endregion

        #region OrgName

        string orgName;

        public string OrgName
        {
            get => orgName;
            set => TryWrite(() =>
            {
                orgName = value;
            });
        }

        #endregion

        #region CrdID

        string crdId;

        public string CrdID
        {
            get => crdId;
            set => TryWrite(() =>
            {
                crdId = value;
            });
        }

        #endregion

        #region CrdName

        string crdName;

        /// <summary>
        /// Adding a value after this one means adding it to JsonUserVariables and its Load,
        /// LoadJsonObj, Parameters and BuildParameters too, keeping the last two in the same order.
        /// </summary>
        public string CrdName
        {
            get => crdName;
            set => TryWrite(() =>
            {
                crdName = value;
            });
        }

        #endregion
    }
}
