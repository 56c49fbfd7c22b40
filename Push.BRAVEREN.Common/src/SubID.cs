/*
 * Names the subsystems whose session services GetCurrent checks, in that order.
 */
namespace Push.BRAVEREN.Common
{
    public class SubID
    {
        public const string MES = "MES";
        public const string Public = "Public";

        public static string[] GetSubs()
        {
            return new string[] { MES, Public };
        }
    }
}
