/*
 * Gives derived classes a write lock: TryWrite throws WarnException unless BeginWrite has run, and
 * EndWrite locks again.
 */
using Push.Core;
using System;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class ReadOnlyData : IReadOnlyData
    {
        /// <summary>
        /// A plain flag, so the first EndWrite ends nested BeginWrite calls.
        /// </summary>
        protected bool canWrite;

        public ReadOnlyData()
        {
            this.canWrite = false;
        }

        protected void TryWrite(Action action)
        {
            if (!canWrite)
                throw new WarnException(1150010, string.Format(R.G(115013001, ""), this.GetType().Name));

            if (action != null)
                action();
        }

        public void BeginWrite()
        {
            this.canWrite = true;
        }

        public void EndWrite()
        {
            this.canWrite = false;
        }
    }
}
