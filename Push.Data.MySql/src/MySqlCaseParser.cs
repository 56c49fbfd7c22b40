/*
 * Turns a CASE expression into a column object. With no operand after CASE it builds a searched
 * Case whose WHEN parts are parsed as conditions. With an operand it builds a VCase whose WHEN
 * parts are plain values matched against that operand. THEN and ELSE parts are parsed as elements
 * in both forms.
 */
using Push.Data.Mapping;
using Push.Data.Query;
using Push.Utils;
using System;

namespace Push.Data.MySql
{
    public class  MySqlCaseParser : BaseMySqlParser
    {
        #region Methods
        public MySqlCaseParser(SqlParserInput input, SqlParserOutput output) : base(input, output){
        }
        
        public IColumn Convert(string sqlString)
        {
            var sqlCase = MySqlParser.ReadCase(sqlString);
            if (sqlCase.Case.IsEmpty())
            {
                var col = new Push.Data.Query.Case();
                // Pairs are taken only up to the shorter of the When and Then lists, so a WHEN
                // without a THEN, or the reverse, is dropped.
                for (int i = 0; i < sqlCase.When.Count && i < sqlCase.Then.Count; i++)
                {
                    var w = this.Analy.ToCriterion(sqlCase.When[i]);
                    var t = this.Analy.ToElement(sqlCase.Then[i]);
                    col.WhenThen(w, t);
                }
                // ELSE is optional; when the text has none, Else is never called on the result.
                if (!sqlCase.Else.IsEmpty())
                {
                    var e = this.Analy.ToElement(sqlCase.Else);
                    col.Else(e);
                }
                return col;
            }
            else
            {
                // The operand is parsed once and shared by every WHEN comparison of the VCase.
                var cases = this.Analy.ToElement(sqlCase.Case);
                var col = new VCase(cases);
                for (int i = 0; i < sqlCase.When.Count && i < sqlCase.Then.Count; i++)
                {
                    var w = this.Analy.ToElement(sqlCase.When[i]);
                    var t = this.Analy.ToElement(sqlCase.Then[i]);
                    col.WhenThen(w, t);
                }
                if (!sqlCase.Else.IsEmpty())
                {
                    var e = this.Analy.ToElement(sqlCase.Else);
                    col.Else(e);
                }
                return col;
            }
        }
        #endregion
    }
}
