/*
 * Factory that creates select-statement parsers for the database named by Provider.
 */
namespace Push.Data.Query
{
    public interface ISqlParserBuilder
    {
        DbProvider Provider { get; }

        ISqlSelectParser CreateSelect();
    }
}
