/*
 * Holds one Url value, settable and readable, with no other behaviour.
 */
namespace Push.Core
{
    public class IMSrvSettings
    {
        public string Url { get; set; }
    }
}
