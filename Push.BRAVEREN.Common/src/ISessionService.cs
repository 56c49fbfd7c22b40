/*
 * Declares three session contracts. ISessionService manages sessions by id alone, from Login and
 * lookup through reload, activation and binding to logout and updates of the client id and the
 * SOrg and legal ids. ISubSessionService reports a current session as an untyped object that
 * ToUser turns into a SessionUser. ISessionDurTime exposes a duration.
 */
namespace Push.BRAVEREN.Common
{
    public interface ISessionService
    {
        SessionState Login(SessionData data);

        void Logout(string sessionId);

        /// <summary>
        /// 退出所有记录
        /// </summary>
        /// <param name="sessionId"></param>
        void GLogout(string sessionId);

        SessionState FindOrNull(string sessionId);

        SessionState Reload(string sessionId);

        SessionState Activate(string sessionId);

        SessionState Binding(string sessionId);

        void Unactivate();

        void UpdateClientID(string sessionId, string clientId);

        void UpdateSOrg(string sessionId, string sOrgId, string sLegalId);

        string CurrentID { get; }

        SessionState Current { get; }

        SessionState CurrentOrNull { get; }

        SessionUser CurrentUser { get; }
    }

    public interface ISubSessionService
    {
        /// <summary>
        /// "USER_INFO"
        /// </summary>
        string SubID { get; }

        string CurrentID { get; }

        object CurrentOrNull { get; }
        
        SessionUser ToUser(object session);

        void Logout  (string sessionId);
    }

    public interface ISessionDurTime
    {
        /// <summary>
        /// 会话时长(分钟)
        /// </summary>
        int DurTime { get; }
    }
}
