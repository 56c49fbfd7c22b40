/*
 * Sessions here are addressed by a login type plus a session id, and every call after Login takes
 * that pair. Current, CurrentOrNull and CurrentID report the active session, while Unactivate
 * takes no arguments.
 */
namespace Push.BRAVEREN.Common
{
    public interface ICustSessionService
    {
        CustSessionState Login(CustSessionData data);

        void Logout(string loginType, string sessionId);

        CustSessionState FindOrNull(string loginType, string sessionId);

        CustSessionState Activate(string loginType, string sessionId);

        CustSessionState Binding(string loginType, string sessionId);

        void Unactivate();

        string CurrentID { get; }

        CustSessionState Current { get; }

        CustSessionState CurrentOrNull { get; }

        void UpdateExData(string loginType, string sessionId, string exData);
    }
}
