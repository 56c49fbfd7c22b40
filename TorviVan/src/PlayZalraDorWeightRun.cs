/*
 * Declares a delegate type that takes one command string and returns nothing.
 */
namespace TorviVan
{
    public delegate void PlayZalraDorWeightRun(string ctlZalraDorCmd);
}
