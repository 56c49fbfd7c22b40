/*
 * A result key that also records whether a release step is needed and which release GUID goes with
 * it.
 */
using System;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class ActionReleaseKey : ActionResultKey
    {
        public ActionReleaseKey()
        {
        }

        /// <summary>
        /// Without a release GUID, NeedRelease is stored as false.
        /// </summary>
        public ActionReleaseKey(RecordInfo info) : base(info)
        {
            NeedRelease = false;
        }

        /// <summary>
        /// Supplying a GUID marks the key as needing release.
        /// </summary>
        public ActionReleaseKey(RecordInfo info, string releaseGuid) : base(info)
        {
            NeedRelease = true;
            ReleaseGuid = releaseGuid;
        }

        const string F_NeedRelease = "NeedRelease";
        const string F_ReleaseGuid = "ReleaseGuid";

        public bool NeedRelease
        {
            get => (bool)this[F_NeedRelease];
            set => this[F_NeedRelease] = value;
        }

        public string ReleaseGuid
        {
            get => (string)this[F_ReleaseGuid];
            set => this[F_ReleaseGuid] = value;
        }
    }
}
