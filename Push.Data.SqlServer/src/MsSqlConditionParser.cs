/*
 * Converts condition text into criterion objects. ReadCondtion splits the text at its top-level
 * junction. Several parts become an And or Or group, with each part parsed recursively. A single
 * part goes to ToOneCriterion, which handles EXISTS, NOT EXISTS and NOT before ToExpressCriterion
 * breaks down a comparison, LIKE, IN, BETWEEN or IS NULL test. IN lists and subqueries go through
 * ToInCriterion, and CheckCriterion records warnings in the shared Output rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Push.Data.SqlServer;
using Push.Data;
using Push.Data.Mapping;
using Push.Data.Query;

namespace Push.Data.SqlServer
{
    public class MsSqlConditionParser : BaseMsSqlParser
    {
        public MsSqlConditionParser(SqlParserInput input, SqlParserOutput output) : base(input, output)
        {

        }


        public ICriterion ToCriterion(string sqlString)
        {

            var sqlCondition = MsSqlParser.ReadCondtion(sqlString);
            // The count of parts decides the shape: more than one gives a junction, exactly one
            // gives a single test, and none gives 1 = 1, so an empty condition matches every row.
            if (sqlCondition.Criterias.Count > 1)
            {
                var junct = DQL.And();
                // Any junction other than And, not only Or, produces an Or group.
                if (sqlCondition.Junction != SqlKeys.Junction.And)
                {
                    junct = DQL.Or();
                }

                foreach (var element in sqlCondition.Criterias)
                {
                    // Each part goes through ToCriterion again, so a part that itself holds a
                    // junction becomes a nested group.
                    junct.Add(this.ToCriterion(element));
                }

                return junct;
            }
            else if (sqlCondition.Criterias.Count == 1)
            {
                return this.ToOneCriterion(sqlString);
            }
            else
            {
                return DQL.Eq(1, 1);
            }
        }


        /// <summary>
        /// Flattens a top-level AND into separate criteria that callers can handle one by one,
        /// while an OR stays as a single group because its parts cannot be separated. For 'a = 1
        /// and b = 2' this yields two entries, and for 'a = 1 or b = 2' one Or entry. Empty input
        /// yields an empty array rather than 1 = 1.
        /// </summary>
        public ICriterion[] ToTopCriterias(string sqlString)
        {
            var criterions = new List<ICriterion>();
            var sqlCondition = MsSqlParser.ReadCondtion(sqlString);
            if (sqlCondition.Criterias.Count > 1)
            {
                if (sqlCondition.Junction == SqlKeys.Junction.And)
                {
                    foreach (var element in sqlCondition.Criterias)
                    {
                        criterions.Add(this.ToCriterion(element));
                    }
                }
                else
                {
                    var junct = DQL.Or();
                    foreach (var element in sqlCondition.Criterias)
                    {
                        junct.Add(this.ToCriterion(element));
                    }

                    criterions.Add(junct);
                }
            }
            else if (sqlCondition.Criterias.Count == 1)
            {
                criterions.Add(this.ToOneCriterion(sqlString));
            }
            return criterions.ToArray();
        }

        /// <summary>
        /// Keyword prefixes are tested in a fixed order. The two-word NOT EXISTS comes before the
        /// bare NOT and EXISTS, so it is recognised as one test.
        /// </summary>
        protected ICriterion ToOneCriterion(string sqlString)
        {
            var reader = new MsSqlReader(sqlString);

            if (reader.KeyEquals("not", "exists"))
            {
                reader.WipeWords(2);

                // The remaining text is handed whole to the select parser as the subquery.
                var query = this.Analy.ToQuery(reader.ReadToEnd());

                return DQL.NotExists(query);
            }
            else if (reader.KeyEquals("exists"))
            {
                reader.WipeWords(1);

                var query = this.Analy.ToQuery(reader.ReadToEnd());

                return DQL.Exists(query);
            }
            else if (reader.KeyEquals("not"))
            {
                reader.WipeWords(1);

                // A bracketed operand is taken from its brackets. Without brackets the rest of the
                // text is negated, so 'not a = 1' becomes Not of 'a = 1'.
                string inSql = reader.ReadWord('(', ')');
                if (inSql.IsEmpty())
                    inSql = reader.ReadToEnd();

                return DQL.Not(this.ToCriterion(inSql));
            }
            else
            {
                // Only this branch runs CheckCriterion; EXISTS, NOT EXISTS and NOT results are
                // returned unchecked.
                var criterion = this.ToExpressCriterion(reader.SqlString);
                this.CheckCriterion(criterion, sqlString);
                return criterion;
            }
        }


        /// <summary>
        /// Splits one test into operand texts and an operator phrase. operats collects the operator
        /// words and symbols in order, and elements is a stack of operand texts. Words are appended
        /// to the top operand with a leading space, and a fresh empty operand is pushed when an
        /// operator starts a new one. For 'a between 1 and 5', operats is between, and and elements
        /// holds a, 1 and 5, giving the phrase 'between and' with three operands.
        /// </summary>
        protected ICriterion ToExpressCriterion(string sqlString)
        {
            var reader = new MsSqlReader(sqlString);
            var operats = new List<string>();
            var elements = new Stack<string>();
            elements.Push(string.Empty);
            while (!reader.IsEnd)
            {
                // IS NULL adds no new operand, so the left side stays the only one. The two-word
                // test cannot match 'is not null', because its second word is Not.
                if (reader.KeyEquals("Is", "NULL"))
                {
                    reader.WipeWords(2);
                    operats.Add("Is Null");
                    continue;
                }
                else if (reader.KeyEquals("Is", "Not", "NULL"))
                {
                    reader.WipeWords(3);
                    operats.Add("Is Not Null");
                    continue;
                }
                else if (reader.KeyEquals("like") || reader.KeyEquals("in") || reader.KeyEquals("between") || reader.KeyEquals("and"))
                {
                    elements.Push(string.Empty);
                    operats.Add(reader.ReadWord());
                    continue;
                }
                else if (reader.KeyEquals("not"))
                {
                    operats.Add(reader.ReadWord());
                    continue;
                }
                else
                {
                    // The first read stops at a comparison symbol or whitespace. An empty word is
                    // taken as the start of a symbol operator, whose characters are read together
                    // as one operator such as '>=' or '<>', and a new operand begins after it.
                    string operator1 = reader.ReadWord((ch) => ch == '!' || ch == '>' || ch == '<' || ch == '=' || char.IsWhiteSpace(ch));
                    if (operator1.IsEmpty())
                    {
                        operats.Add(reader.ReadWord((ch) => !(ch == '!' || ch == '>' || ch == '<' || ch == '=')));
                        elements.Push(string.Empty);
                    }
                    else
                    {
                        elements.Push(elements.Pop() + " " + operator1);
                    }
                }
            }

            var cond = string.Join(" ", operats.ToArray());
            // IN keeps its operands as raw text, because the right side may be a subquery or a
            // value list, which ToInCriterion parses itself.
            if (cond.IsEqual("In") || cond.IsEqual("Not In"))
            {
                var sqls = new List<string>();
                while (elements.Count > 0)
                {
                    // Popping and inserting at the front restores left-to-right order.
                    sqls.Insert(0, elements.Pop());
                }

                // Padding guarantees that both indexes below exist even when the text had only a
                // left side.
                while (sqls.Count < 2)
                {
                    sqls.Add(null);
                }

                return this.ToInCriterion(cond, sqls[0], sqls[1]);

            }
            else
            {
                var values = new List<object>();
                while (elements.Count > 0)
                {
                    // Each operand text is parsed as an element (a column, literal, parameter or
                    // expression), again in left-to-right order.
                    values.Insert(0, this.Analy.ToElement(elements.Pop()));
                }

                // Padding to three covers BETWEEN. A missing operand stays null, and
                // CheckCriterion reports null values.
                while (values.Count < 3)
                {
                    values.Add(null);
                }

                // LIKE and NOT LIKE take their match mode from the input.
                if (cond.IsEqual("like"))
                {
                    return DQL.Like(values[0], values[1], this.Input.LikeMode);
                }
                else if (cond.IsEqual("not like"))
                {
                    return DQL.NotLike(values[0], values[1], this.Input.LikeMode);
                }
                else if (cond.IsEqual("Is Null"))
                {
                    return DQL.IsNull(values[0]);
                }
                else if (cond.IsEqual("Is Not Null"))
                {
                    return DQL.IsNotNull(values[0]);
                }
                else if (cond.IsEqual("between and"))
                {
                    return DQL.Between(values[0], values[1], values[2]);
                }
                else if (cond.IsEqual("not between and"))
                {
                    return DQL.NotBetween(values[0], values[1], values[2]);
                }
                else if (cond.IsEqual(">"))
                {
                    return DQL.Gt(values[0], values[1]);
                }
                else if (cond.IsEqual(">="))
                {
                    return DQL.Ge(values[0], values[1]);
                }
                else if (cond.IsEqual("<"))
                {
                    return DQL.Lt(values[0], values[1]);
                }
                else if (cond.IsEqual("<="))
                {
                    return DQL.Le(values[0], values[1]);
                }
                else if (cond.IsEqual("="))
                {
                    return DQL.Eq(values[0], values[1]);
                }
                else if (cond.IsEqual("<>") || cond.IsEqual("!="))
                {
                    return DQL.NotEq(values[0], values[1]);
                }
                else
                {
                    // An unrecognised phrase falls back to 1 = 1, so the test matches every row
                    // instead of raising an error.
                    return DQL.Eq(1, 1);
                }
            }
        }

        /// <summary>
        /// A right side starting with SELECT is parsed as a subquery; anything else is split into a
        /// value list by ToElements. opCond is compared only with 'in', so any other phrase, such
        /// as 'Not In', yields NotIn.
        /// </summary>
        protected ICriterion ToInCriterion(string opCond, string columnSql, string inSql)
        {
            var reader = new MsSqlReader(inSql);
            var sqlElement = this.Analy.ToElement(columnSql);

            if (reader.KeyEquals("Select"))
            {
                var selectQuery = this.Analy.ToQuery(inSql);
                if (opCond.IsEqual("in"))
                {
                    return DQL.In(sqlElement, selectQuery);
                }
                else
                {
                    return DQL.NotIn(sqlElement, selectQuery);
                }
            }
            else
            {
                var values = this.Analy.ToElements(inSql);
                if (opCond.IsEqual("in"))
                {
                    return DQL.In(sqlElement, values);
                }
                else
                {
                    return DQL.NotIn(sqlElement, values);
                }
            }
        }


        /// <summary>
        /// Adds warnings to Output.Error without throwing, so one parse can report several problems
        /// while the criterion is still used. The first pass reports a column compared with itself
        /// (same table and name) as always true, DbColumns of differing types as a type mismatch,
        /// and two literals of one type as constant.
        /// </summary>
        protected void CheckCriterion(ICriterion criterion, string sqlString)
        {
            if (criterion is BinaryCriterion binary)
            {
                if (binary.Value1 is DbColumn column1 && binary.Value2 is DbColumn column2)
                {
                    if (column1.Table == column2.Table && column1.Name.IsEqual(column2.Name))
                        this.Output.Error.Add(SqlParserErrorCode.CRITERIONISALLWAYS, sqlString);
                    if (column1.Type.ToType() != column2.Type.ToType())
                        this.Output.Error.Add(SqlParserErrorCode.CRITERIONTYPISNOTSAME, sqlString);
                }
                else if (binary.Value1 is ViewColumn viewColumn1 && binary.Value2 is ViewColumn viewColumn2)
                {
                    if (viewColumn1.Table == viewColumn2.Table && viewColumn1.Name.IsEqual(viewColumn2.Name))
                        this.Output.Error.Add(SqlParserErrorCode.CRITERIONISALLWAYS, sqlString);
                }
                else if (binary.Value1 is IComparable comparable1)
                {
                    if (binary.Value2 is IComparable comparable2)
                    {
                        // Only literals of exactly the same runtime type count: '1 = 1' (int and
                        // int) is reported, but '1 = 1.5' (int and decimal) is not.
                        if (comparable1.GetType() == comparable2.GetType())
                            this.Output.Error.Add(SqlParserErrorCode.CRITERIONISCONSTANT, sqlString);
                    }
                }
            }

            // The second pass gathers each operand of the criterion and reports any that is null
            // or DBNull. This covers both a missing operand padded with null and a literal NULL,
            // as in 'a = NULL'.
            var sqls = new List<object>();
            if (criterion is BetweenCriterion between)
            {
                sqls.Add(between.Value);
                sqls.Add(between.Begin);
                sqls.Add(between.End);
            }
            else if (criterion is BinaryCriterion binary1)
            {

                sqls.Add(binary1.Value1);
                sqls.Add(binary1.Value2);
            }
            else if (criterion is InCriterion inCriterion)
            {
                sqls.Add(inCriterion.Value);
                if (inCriterion.InValues.IsNotEmpty())
                    sqls.AddRange(inCriterion.InValues);
            }
            else if (criterion is InQueryCriterion inQueryCriterion)
            {
                // For a subquery only the left value is checked.
                sqls.Add(inQueryCriterion.Value);
            }
            else if (criterion is IsNullCriterion isNullCriterion)
            {
                sqls.Add(isNullCriterion.Value);
            }
            else if (criterion is LikeCriterion likeCriterion)
            {
                sqls.Add(likeCriterion.Value1);
                sqls.Add(likeCriterion.Value2);
            }

            foreach (var sql in sqls)
            {
                if (sql == null || sql == System.DBNull.Value)
                    this.Output.Error.Add(SqlParserErrorCode.CRITERIONISNULL, sqlString);
            }
        }

    }
}
