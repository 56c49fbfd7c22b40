/*
 * Timing rules for a VData: a randomized full-refresh period and a 5-second version-check period,
 * each measured from its own stored time.
 */
using System;

namespace Push.Core
{
    public class VDataSettings
    {
        public VDataSettings()
        {
            Timeout = RandomTimeout();
            Checking = 5; //5 sec

            Timestamp = DateTime.MinValue;
            CheckDate = DateTime.MinValue;
        }

        protected int RandomTimeout()
        {
            Random random = new Random((int)DateTime.Now.Ticks);
            // Returns 18000 to 35999 seconds, that is 5 to 10 hours, because Next excludes its
            // upper bound; instances seeded in the same tick get the same value.
            return random.Next(300 * 60, 600 * 60); //300 * 60 ~ 600 * 60
        }

        public int Timeout { get; set; }

        public int Checking { get; set; }

        public DateTime Timestamp { get; private set; }

        public DateTime CheckDate { get; private set; }

        public bool IsTimeout(DateTime now)
        {
            // A zero or negative Timeout disables this check; for example, with Timestamp at 10:00
            // and Timeout 18000, a refresh is due after 15:00.
            if (Timeout > 0)
                return Timestamp.AddSeconds(Timeout) < now;
            else return false;
        }

        public bool IsChecking(DateTime now)
        {
            if (Checking > 0)
                return CheckDate.AddSeconds(Checking) < now;
            else return false;
        }

        /// <summary>
        /// Also resets CheckDate, so a fresh load postpones the next version check.
        /// </summary>
        public void SetTimestamp(DateTime timeStamp)
        {
            Timestamp = timeStamp;
            CheckDate = timeStamp;
        }

        public void SetCheckDate(DateTime checkDate)
        {
            CheckDate = checkDate;
        }
    }
}
