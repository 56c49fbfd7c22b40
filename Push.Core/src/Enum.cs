/*
 * Enumerations for how the service runs, how far its startup has got, and a time unit that runs
 * from Year down to Second.
 */
namespace Push.Core
{
    public enum ServiceMode
    {
        Normal = 1,
        Saas = 2,
        LocalSaas = 3,
        Client = 4
    }

    public enum ServiceStatus
    {
        NotStarted = 0,
        Starting = 1,
        Ready = 2
    }

    public enum TimeKind
    {
        Year = 0,
        Month = 1, 
        Week = 2, 
        Day = 3, 
        Hour = 4, 
        Minute = 5, 
        Second = 6
    }
}
