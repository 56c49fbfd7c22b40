/*
 * Declares one call taking a URL and two string arguments and returning a string.
 */
namespace SyraZo
{
    public interface ISfClient
    {
        string Invoke(string url,string arg0,string arg1);
    }
}
