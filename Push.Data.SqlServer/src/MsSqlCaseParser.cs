/*
 * Turns a CASE expression into a column object. MsSqlParser.ReadCase splits the text into its
 * parts. With no operand after CASE it builds a searched Case whose WHEN parts are conditions;
 * otherwise it builds a simple VCase whose WHEN parts are values compared with the operand. Every
 * part is parsed back through the analyser, so nested expressions, subqueries and conditions are
 * handled recursively.
 */
using System;
using Push.Data.SqlServer;
using Push.Data;
using Push.Data.Query;

namespace Push.Data.SqlServer
{
    public class MsSqlCaseParser : BaseMsSqlParser
    {
        public MsSqlCaseParser(SqlParserInput input, SqlParserOutput output) : base(input, output)
        {

        }

        public IColumn Convert(string sqlString)
        {
            var sqlCase = MsSqlParser.ReadCase(sqlString);
            if (sqlCase.Case.IsEmpty())
            {
                var func = new Case();
                // Pairs are taken up to the shorter of the When and Then lists, so a WHEN without
                // a THEN, or the reverse, is dropped.
                for (int index = 0; index < sqlCase.When.Count && index < sqlCase.Then.Count; index++)
                {
                    var criterion = this.Analy.ToCriterion(sqlCase.When[index]);
                    var element = this.Analy.ToElement(sqlCase.Then[index]);
                    func.WhenThen(criterion, element);
                }

                if (!sqlCase.Else.IsEmpty())
                {
                    var element = this.Analy.ToElement(sqlCase.Else);
                    func.Else(element);
                }
                return func;
            }
            else
            {
                // The operand is parsed once, and each WHEN here is an element to compare with it,
                // not a condition.
                var vcase = new VCase(this.Analy.ToElement(sqlCase.Case));

                for (int index = 0; index < sqlCase.When.Count && index < sqlCase.Then.Count; index++)
                {
                    var when = this.Analy.ToElement(sqlCase.When[index]);
                    var then = this.Analy.ToElement(sqlCase.Then[index]);
                    vcase.WhenThen(when, then);
                }

                if (!sqlCase.Else.IsEmpty())
                {
                    var element = this.Analy.ToElement(sqlCase.Else);
                    vcase.Else(element);
                }
                return vcase;
            }
        }
    }
}
