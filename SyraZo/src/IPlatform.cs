/*
 * Describes host queries for environment variables, operating system, CPU, memory as a double, MAC
 * addresses and the current OS.
 */
namespace SyraZo
{
    public interface IPlatform
    {
        string GetEnvironmentVariable(string variable);
        string GetOS();

        string GetCpu();

        double GetMem();
        string[] GetMacs();

        string CurrOS { get; }
    }
}
