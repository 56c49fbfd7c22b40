using System;

namespace common
{
    /// <summary>
    /// The station's clock: local time corrected by the offset to the gateway's time that
    /// ToolsOpearation.RefreshLoaclTime last set.
    /// </summary>
    public static class Clock
    {
        internal static TimeSpan Offset = TimeSpan.Zero;

        public static DateTime GetNow()
        {
            return DateTime.Now + Offset;
        }
    }
}
