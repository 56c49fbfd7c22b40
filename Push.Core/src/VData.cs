/*
 * Base class for data sets that refresh themselves from an IVDataProvider. On each Reload call,
 * DoReload compares the clock with VDataSettings. It then does a full reload once Timeout has
 * passed, or a reload when the provider's version string has changed once Checking has passed, or
 * nothing. Reloads run inside Update, which brackets them with BeginUpdate and EndUpdate, so
 * subclasses can build new data separately and publish it only if the reload succeeds.
 */
using System;
using System.Threading;

namespace Push.Core
{
    public abstract class VData
    {
        public VData(IVDataProvider provider)
        {
            Provider = provider;

            // Records the starting version and stamps the settings with the current time, so the
            // first timed refresh is measured from construction.
            Version = Provider.CalcVersion();
            Settings = Provider.GetSettings();
            Settings.SetTimestamp(DateTime.Now);
            AutoLoad = false;
        }

        public IVDataProvider Provider { get; }

        public VDataSettings Settings { get; }

        public abstract string Name { get; }

        public string Version { get; private set; } = null;

        public virtual bool AutoLoad { get; private set; } = false;

        public void InitLoad()
        {
            DateTime now = DateTime.Now;
            // Loads outside Update, so the subclass fills its live data directly.
            Provider.Reload(this);
            Settings.SetTimestamp(now); //if refresh with changed, so you need reset timestamp, need check changed soon.
        }

        private readonly object lockObj = new object();
        private long reloading = 0;

        public bool IsReloading() { return Interlocked.Read(ref reloading) != 0; }

        public void Reload()
        {
            // The check and the increment are separate steps, so two callers can both get past
            // this line; the lock and the re-check in DoReload still allow only one refresh.
            if (IsReloading()) return;

            try
            {
                Interlocked.Increment(ref reloading);

                DoReload();
            }
            finally
            {
                Interlocked.Decrement(ref reloading);
            }
        }

        protected void DoReload()
        {
            DateTime now = DateTime.Now;

            if (Settings.IsTimeout(now))//refresh cfg
            {
                lock (lockObj)
                {
                    // Checked again under the lock because a thread that waited for it may find
                    // the refresh already done and the timestamp moved on.
                    if (Settings.IsTimeout(now))
                    {
                        AppRoot.FLog_FX.Debug(R.G(109009001, "") + " " + Name);
                        Update(() => 
                        {
                            Provider.Reload(this);
                        });

                        // Reached only if the provider did not throw, because Update does not
                        // catch exceptions; on failure, Version and the timestamp stay as they
                        // were and the next call tries again.
                        Version = Provider.CalcVersion();
                        Settings.SetTimestamp(now);
                    }
                }
            }
            else if (Settings.IsChecking(now))//check version is changed
            {
                lock (lockObj)
                {
                    if (Settings.IsChecking(now))
                    {
                        string newVersion = Provider.CalcVersion();
                        // If the version is unchanged, only CheckDate moves, so the next check
                        // waits another Checking interval, for example 5 seconds, and Timestamp is
                        // left alone.
                        if (Version != newVersion)
                        {
                            AppRoot.FLog_FX.Debug(R.G(109009002, "") + " " + Name);

                            Update(() => 
                            {
                                Provider.Reload(this);
                            });

                            Version = newVersion;
                            Settings.SetTimestamp(now);
                        }
                        else Settings.SetCheckDate(now);
                    }
                }
            }
        }

        private long update = 0;

        public bool IsUpdate() { return Interlocked.Read(ref update) != 0; }

        public void Update(Action action)
        {
            // A call made while an update is already running returns without invoking action.
            if (IsUpdate()) return;

            bool done = false;
            try
            {
                BeginUpdate();
                action?.Invoke();
                done = true;
            }
            finally
            {
                if (done) EndUpdate();
                else Interlocked.Decrement(ref update); //a failed reload keeps the current data
            }
        }

        protected virtual void BeginUpdate()
        {
            Interlocked.Increment(ref update);
        }

        protected virtual void EndUpdate()
        {
            Interlocked.Decrement(ref update);
        }
    }
}
