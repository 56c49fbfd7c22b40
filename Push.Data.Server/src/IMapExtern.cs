/*
 * Declares a mapped value that also carries a map name and table, alias and column strings.
 */
namespace Push.Data.Server
{
    public interface IMapExtern : IMapValue
    {
        string MapName { get; }

        string ExTable { get; }

        string ExAlias { get; }

        string ExColumn { get; }

        string DDColumn { get; }
    }
}
