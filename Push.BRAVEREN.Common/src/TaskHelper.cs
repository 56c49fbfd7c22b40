/*
 * Runs an action on a background task while carrying over the caller's session and customer
 * session. Both are captured on the calling thread, bound by ID inside the task before the action
 * runs, and unactivated in finally. Either service may be unregistered or have no current session,
 * and then that binding is skipped. Exceptions are logged as warnings and not rethrown, so the
 * caller gets no result or error back.
 */
using System;
using System.Threading.Tasks;
using Push.Data;
using Push.Core;

namespace Push.BRAVEREN.Common
{
	public class TaskHelper
	{
		public static void StartNew(Action action)
		{
			SessionState session = null;
			ISessionService iSession = null;
			if (AppRoot.IsRegister<ISessionService>())
			{
				iSession = AppRoot.Get<ISessionService>();
				session = iSession.CurrentOrNull;
			}
			CustSessionState custSession = null;
			ICustSessionService iCustSession = null;
			if(AppRoot.IsRegister<ICustSessionService>())
			{
				iCustSession = AppRoot.Get<ICustSessionService>();
				custSession = iCustSession.CurrentOrNull;
			}
			Task.Factory.StartNew(() =>
			{
				try
				{
					if (session != null)
					{
						iSession.Binding(session.SessionID);
					}
					if (custSession != null)
					{
						iCustSession.Binding(custSession.LoginType, custSession.SessionID);
					}
					action?.Invoke();
				}
				catch (Exception ee)
				{
					AppRoot.FLog_FX.Warn(R.G(115018001), ee);
				}
				finally
				{
					if (session != null)
					{
						iSession.Unactivate();
					}
					if (custSession != null)
					{
						iCustSession.Unactivate();
					}
				}
			});
		}
	}
}
