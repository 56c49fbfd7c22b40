/*
 * Factory that creates ISqlFormatter instances for the database named by Provider.
 */
namespace Push.Data.Query
{
    public interface ISqlFormatterBuilder
    {
        DbProvider Provider { get; }

        ISqlFormatter Create();
    }
}
