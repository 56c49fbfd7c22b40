/*
 * Sends each kind of SQL fragment to a matching parser: queries go to MySqlSelectParser,
 * conditions to MySqlConditionParser, CASE to MySqlCaseParser, and function calls to
 * MySqlFunctionParser; single values, columns and orders go to MySqlElementParser. Each call
 * builds a fresh parser over the same Input and Output, so errors and parameters recorded during
 * parsing land in one shared Output. The parsers call back into this class for their nested parts,
 * which makes the whole parse recursive.
 */
using Push.Data.Query;
using Push.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Push.Data.MySql {
    public class MySqlAnalyser
    {
        public MySqlAnalyser(SqlParserInput input, SqlParserOutput output)
        {
            this.Input = input;
            this.Output = output;
        }

        public SqlParserInput Input { get; }

        public SqlParserOutput Output { get; }

        public SelectQuery ToQuery(string sqlString)
        {
            // Unlike the other parsers, the select parser gets Output in its constructor and Input
            // through Inject, and its Query is read only after Resolve.
            var parser = new MySqlSelectParser(this.Output);            
            parser.Inject(sqlString, this.Input);
            parser.Resolve();
            return parser.Query;
        }

        public ICriterion[] ToTopCriterias(string sqlString)
        {
            var conParser = new MySqlConditionParser(Input, Output);
            return conParser.ToTopCriterias(sqlString);
        }

        public ICriterion ToCriterion(string sqlString)
        {
            var conParser = new MySqlConditionParser(Input, Output);
            return conParser.ToCriterion(sqlString);
        }

        public IColumn ToCase(string sqlString)
        {
            var caseParser = new MySqlCaseParser(Input, Output);
            return caseParser.Convert(sqlString);
        }

        public IColumn ToFunction(string funcName, string funcParamsSql)
        {
            var funcParser = new MySqlFunctionParser(Input, Output);
            return funcParser.Convert(funcName, funcParamsSql);
        }

        public object ToElement(string sqlElement)
        {
            var eleParser = new MySqlElementParser(Input, Output);
            return eleParser.ToElement(sqlElement);
        }

        public object[] ToElements(string sqlString)
        {
            var listCol = new List<object>();

            // Each piece from ReadElements is parsed on its own, so the array keeps their order
            // with one entry per piece; a SQL NULL piece stays as a null entry.
            foreach (var key in MySqlParser.ReadElements(sqlString))
            {
                listCol.Add(ToElement(key));
            }

            return listCol.ToArray();
        }

        public IColumn ToColumn(string sqlString)
        {
            var eleParser = new MySqlElementParser(Input, Output);
            return eleParser.ToColumn(sqlString);
        }

        public Order ToOrder(string sqlString)
        {
            var eleParser = new MySqlElementParser(Input, Output);
            return eleParser.ToOrder(sqlString);
        }
    }
}
