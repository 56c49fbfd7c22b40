/*
 * Holds the parser input and output shared by the MySQL parsers, and builds from them a
 * MySqlAnalyser that a derived parser uses to hand sub-expressions to the other parsers.
 */
using Push.Data.Query;
using Push.Utils;

namespace Push.Data.MySql
{
    public class BaseMySqlParser
    {
        public BaseMySqlParser(SqlParserInput input, SqlParserOutput output)
        {
            this.Input = input;
            this.Output = output;
            this.Analy = new MySqlAnalyser(input, output);
        }

        public SqlParserInput Input { get; }

        public SqlParserOutput Output { get; }

        public MySqlAnalyser Analy { get; }
    }
}
