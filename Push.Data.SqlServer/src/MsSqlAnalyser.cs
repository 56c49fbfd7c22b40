/*
 * Routes each kind of SQL fragment to its own parser: select statements, conditions, CASE
 * expressions, function calls, single elements, columns and ORDER BY items. Each method builds a
 * new parser over the same Input and Output, so the parsers share results and errors through those
 * two objects. The element, condition and case parsers call back into this class for nested
 * fragments, which makes the parsing recursive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Push.Data.Query;
using Push.Data.SqlServer;

namespace Push.Data.SqlServer
{
    public class MsSqlAnalyser
    {
        public MsSqlAnalyser(SqlParserInput input, SqlParserOutput output)
        {
            Input = input;
            Output = output;

        }

        public SqlParserInput Input { get; }


        public SqlParserOutput Output { get; }


        /// <summary>
        /// The select parser gets Output at construction and Input through Inject, and Resolve runs
        /// before Query is read.
        /// </summary>
        public SelectQuery ToQuery(string sqlString)
        {
            var parser = new MsSqlSelectParser(this.Output);
            parser.Inject(sqlString, this.Input);
            parser.Resolve();
            return parser.Query;
        }

        public ICriterion[] ToTopCriterias(string sqlString)
        {
            var parser = new MsSqlConditionParser(this.Input, this.Output);
            return parser.ToTopCriterias(sqlString);
        }


        public ICriterion ToCriterion(string sqlString)
        {
            var parser = new MsSqlConditionParser(this.Input, this.Output);
            return parser.ToCriterion(sqlString);
        }

        public IColumn ToCase(string sqlString)
        {
            var parser = new MsSqlCaseParser(this.Input, this.Output);
            return parser.Convert(sqlString);
        }

        public IColumn ToFunction(string funcName,string funcParamsSql)
        {
            var parser = new MsSqlFunctionParser(this.Input, this.Output);
            return parser.Convert(funcName, funcParamsSql);
        }

        public object ToElement(string sqlElement)
        {
            var parser = new MsSqlElementParser(this.Input, this.Output);
            return parser.ToElement(sqlElement);
        }


        /// <summary>
        /// MsSqlParser.ReadElements splits the text, and each piece is converted on its own in the
        /// same order; ToInCriterion uses this for IN value lists.
        /// </summary>
        public object[] ToElements(string sqlString)
        {
            var list = new List<object>();
            foreach (var element in MsSqlParser.ReadElements(sqlString))
            {
                list.Add(this.ToElement(element));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Unlike ToElement, this wraps a non-column result as a column and applies any alias.
        /// </summary>
        public IColumn ToColumn(string sqlString)
        {
            var parser = new MsSqlElementParser(this.Input, this.Output);
            return parser.ToColumn(sqlString);
        }


        /// <summary>
        /// The sort direction comes from a trailing ASC or DESC word, read as the element's suffix.
        /// </summary>
        public Order ToOrder(string sqlString)
        {
            var parser = new MsSqlElementParser(this.Input, this.Output);
            return parser.ToOrder(sqlString);
        }

    }
}
