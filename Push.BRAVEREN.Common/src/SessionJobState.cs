/*
 * Holds a copy of one SessionJobData entry; SessionState's constructor builds one for each job in
 * the session.
 */
using System;
using Push.Core;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Session会话状态类
    /// </summary>
    [Serializable]
    public class SessionJobState
    {
        public SessionJobState(SessionJobData data)
        {
            JobID = data.JobID;
            JobName = data.JobName;
        }

        public string JobID { get; set; }

        public string JobName { get; set; }
    }
}
