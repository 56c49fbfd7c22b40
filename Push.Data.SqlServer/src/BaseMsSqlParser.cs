/*
 * Base for the SQL Server parsers. It holds the shared input and output, plus an analyser over
 * them that subclasses use to parse nested fragments.
 */
using Push.Data.Query;

namespace Push.Data.SqlServer
{
    public class BaseMsSqlParser
    {
        public BaseMsSqlParser(SqlParserInput input, SqlParserOutput output)
        {
            Input = input;
            Output = output;

            Analy = new MsSqlAnalyser(input, output);
        }

        public SqlParserInput Input { get; }


        public SqlParserOutput Output { get; }


        public MsSqlAnalyser Analy { get; }
    }
}
