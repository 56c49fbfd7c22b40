/*
 * Holds one Url value, settable and readable, with no other behaviour.
 */
namespace Push.Core
{
    public class ProxySrvSettings
    {
        public string Url { get; set; }
    }
}
