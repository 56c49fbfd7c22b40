/*
 * Declares queries for a machine identifier, a MAC address and the local IP address.
 */
namespace SyraZo
{
    public interface IHardware
    {
        string GetUniqueID();
        string GetMacAddress();

        string GetLocalIP();
    }
}
