/*
 * Contract for a timed job with an interval, a repeat flag, a callback and display text.
 */
namespace Push.Core
{
    public interface IAppTask
    {
        int Interval { get; }
        bool AutoReset { get; }

        void TimeUp();
        string GetDisp();
    }
}
