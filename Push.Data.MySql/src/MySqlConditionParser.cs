/*
 * Turns SQL condition text into ICriterion trees and records suspicious conditions in
 * Output.Error. MySqlParser.ReadCondtion first splits the text into parts joined by one junction.
 * Several parts become an And or Or of recursively parsed parts. A single part goes to
 * ToOneCriterion, which handles EXISTS, NOT EXISTS and NOT and otherwise reads a comparison with
 * ToExpressCriterion. Subqueries and values are parsed through Analy, so the whole parse shares
 * one Input and Output.
 */
using Push.Data.Mapping;
using System;
using System.Collections.Generic;
using Push.Utils;
using Push.Data.Query;

namespace Push.Data.MySql
{
    public class MySqlConditionParser : BaseMySqlParser
    {
        #region Methods
        public MySqlConditionParser(SqlParserInput input, SqlParserOutput output) : base(input, output)
        {
        }

        public ICriterion ToCriterion(string sqlString)
        {
            var reader = MySqlParser.ReadCondtion(sqlString);
            // A part may itself hold a junction, so each part goes back through ToCriterion rather
            // than straight to ToOneCriterion.
            if (reader.Criterias.Count > 1)
            {
                var jCriterion = (reader.Junction == SqlKeys.Junction.And) ? DQL.And() : DQL.Or();
                foreach (string c in reader.Criterias)
                {
                    jCriterion.Add(ToCriterion(c));
                }
                return jCriterion;
            }
            else if (reader.Criterias.Count == 1)
            {
                return ToOneCriterion(sqlString);
            }
            // Text with no parts, such as an empty string, gives the 1 = 1 criterion rather than
            // null.
            return DQL.Eq(1,1);
        }

        /// <summary>
        /// Unlike ToCriterion, a top-level AND chain comes back flat, one array entry per part,
        /// while an OR chain stays a single Or entry; text with no parts gives an empty array
        /// instead of 1 = 1.
        /// </summary>
        public ICriterion[] ToTopCriterias(string sqlString)
        {
            var listCriterion = new List<ICriterion>();
            var reader = MySqlParser.ReadCondtion(sqlString);
            if (reader.Criterias.Count > 1)
            {
                if (reader.Junction == SqlKeys.Junction.And)
                {
                    foreach (string c in reader.Criterias)
                    {
                        listCriterion.Add(ToCriterion(c));
                    }
                }
                else
                {
                    var jCriterion = DQL.Or();
                    foreach (string c in reader.Criterias)
                    {
                        jCriterion.Add(ToCriterion(c));
                    }
                    listCriterion.Add(jCriterion);
                }
            }
            else if (reader.Criterias.Count == 1)
            {
                listCriterion.Add(ToOneCriterion(sqlString));
            }
            return listCriterion.ToArray();
        }

        /// <summary>
        /// NOT EXISTS is tested before EXISTS and NOT, because the lone NOT test would also match
        /// the start of NOT EXISTS.
        /// </summary>
        protected ICriterion ToOneCriterion(string sqlString)
        {
            var reader = new MySqlReader(sqlString);
            if (reader.KeyEquals("not","exists"))
            {
                reader.WipeWords(2);
                // After the keywords are wiped, the rest of the text is handed whole to the select
                // parser as the subquery.
                var query = Analy.ToQuery(reader.ReadToEnd());
                return DQL.NotExists(query);
            }
            else if (reader.KeyEquals("exists"))
            {
                reader.WipeWords(1);
                var query = Analy.ToQuery(reader.ReadToEnd());
                return DQL.Exists(query);
            }
            else if (reader.KeyEquals("not"))
            {
                reader.WipeWords(1);
                // NOT takes a bracketed group when one follows; otherwise the rest of the text is
                // the negated condition, e.g. NOT a = 1.
                var iterm = reader.ReadWord('(', ')');
                if (iterm.IsEmpty()) iterm = reader.ReadToEnd();
                // ToCriterion is used here rather than ToOneCriterion so that a bracketed group
                // holding AND or OR is split again.
                return DQL.Not(ToCriterion(iterm));
            }
            else
            {
                var criterion = this.ToExpressCriterion(reader.SqlString);
                // Only plain comparisons go through CheckCriterion; the EXISTS and NOT forms are
                // returned unchecked.
                this.CheckCriterion(criterion, sqlString);
                return criterion;
            }
        }

        /// <summary>
        /// Splits a comparison into operator words, collected in listKeys, and operand texts, kept
        /// on stackValues. Each operator pushes a fresh empty operand, and plain words are appended
        /// to the operand on top. For a BETWEEN 1 AND 5 the keys are between and, the operands are
        /// a, 1 and 5, and opCond becomes between and.
        /// </summary>
        protected ICriterion ToExpressCriterion(string sqlString)
        {
            var reader = new MySqlReader(sqlString);
            var listKeys = new List<string>();
            var stackValues = new Stack<string>();
            // This seed entry holds the left operand; without it, the first plain word would pop
            // from an empty stack.
            stackValues.Push(string.Empty);
            while (!reader.IsEnd)
            {
                if (reader.KeyEquals("Is","NULL"))
                {
                    reader.WipeWords(2);
                    // Multi-word operators are stored as a single key, so opCond reads for example
                    // Is Not Null and is matched below as one string.
                    listKeys.Add("Is Null");
                }
                else if (reader.KeyEquals("Is", "Not", "NULL"))
                {
                    reader.WipeWords(3);
                    listKeys.Add("Is Not Null");
                }
                else if (reader.KeyEquals("like") || 
                    reader.KeyEquals("in") ||
                    reader.KeyEquals("between") ||
                    reader.KeyEquals("and"))
                {
                    // Each of these words starts a new operand; AND here joins the bounds of
                    // BETWEEN, giving it three operands.
                    stackValues.Push(string.Empty);
                    listKeys.Add(reader.ReadWord());
                }
                else if (reader.KeyEquals("not"))
                {
                    // NOT adds a key but no operand, so NOT LIKE, NOT IN and NOT BETWEEN keep the
                    // same operand count as their positive forms.
                    listKeys.Add(reader.ReadWord());
                }
                else
                {
                    // Reads a plain word that stops at a comparison character or whitespace; an
                    // empty result means the reader is sitting on a comparison operator.
                    var suffix = reader.ReadWord(ch => ch == '!' || ch == '>' || ch == '<' || ch == '=' || char.IsWhiteSpace(ch));

                    if(suffix.IsEmpty())
                    {
                        // The inverse predicate reads the whole run of comparison characters, e.g.
                        // >= or <>, as one key, and a fresh operand is then started for the right
                        // side.
                        listKeys.Add(reader.ReadWord(ch => ch != '!' && ch != '>' && ch != '<' && ch != '='));
                        stackValues.Push(string.Empty);
                    }
                    else
                    {
                        stackValues.Push( stackValues.Pop() + " " + suffix);
                    }
                }                
            }
            var opCond = string.Join(" ", listKeys.ToArray());
            // IN keeps its operands as raw text because the right side may be a subquery or a
            // value list, which ToInCriterion tells apart itself.
            if(opCond.IsEqual("In") || opCond.IsEqual("Not In"))
            {
                var listValues = new List<string>();
                while (stackValues.Count > 0)
                {
                    // Inserting at the front undoes the stack's reversal, so listValues[0] is the
                    // left operand.
                    listValues.Insert(0, stackValues.Pop());
                }
                // IN needs two entries, the column text and the list or subquery text; missing
                // ones are padded with null.
                while (listValues.Count < 2)
                {
                    listValues.Add(null);
                }
                return ToInCriterion(opCond, listValues[0], listValues[1]);
            }
            else
            {
                var listValues = new List<object>();
                while (stackValues.Count > 0)
                {
                    listValues.Insert(0, Analy.ToElement(stackValues.Pop()));
                }
                // Three slots cover the bounds of BETWEEN. A missing operand, or a SQL NULL
                // literal, ends up as null, which CheckCriterion reports as TheNullIsWrong when it
                // is called from ToOneCriterion.
                while (listValues.Count < 3)
                {
                    listValues.Add(null);
                }
                if (opCond.IsEqual("like"))
                {
                    return DQL.Like(listValues[0], listValues[1], Input.LikeMode);
                }
                else if (opCond.IsEqual("not like"))
                {
                    return DQL.NotLike(listValues[0], listValues[1], Input.LikeMode);
                }
                else if (opCond.IsEqual("Is Null"))
                {
                    return DQL.IsNull(listValues[0]);
                }
                else if (opCond.IsEqual("Is Not Null"))
                {
                    return DQL.IsNotNull(listValues[0]);
                }
                else if (opCond.IsEqual("between and"))
                {
                    return DQL.Between(listValues[0], listValues[1], listValues[2]);
                }
                else if (opCond.IsEqual("not between and"))
                {
                    return DQL.NotBetween(listValues[0], listValues[1], listValues[2]);
                }
                else if (opCond.IsEqual(">"))
                {
                    return DQL.Gt(listValues[0], listValues[1]);
                }
                else if (opCond.IsEqual(">="))
                {
                    return DQL.Ge(listValues[0], listValues[1]);
                }
                else if (opCond.IsEqual("<"))
                {
                    return DQL.Lt(listValues[0], listValues[1]);
                }
                else if (opCond.IsEqual("<="))
                {
                    return DQL.Le(listValues[0], listValues[1]);
                }
                else if (opCond.IsEqual("="))
                {
                    return DQL.Eq(listValues[0], listValues[1]);
                }
                else if (opCond.IsEqual("<>")|| opCond.IsEqual("!="))
                {
                    return DQL.NotEq(listValues[0], listValues[1]);
                }
            }

            // An operator sequence not matched above, such as a lone value with no operator, falls
            // back to 1 = 1.
            return DQL.Eq(1,1);
        }

        /// <summary>
        /// A right side that starts with SELECT becomes an IN-subquery; anything else is split by
        /// ToElements into a value list. Only an operator matching in gives In, and any other
        /// operator, here Not In, gives NotIn.
        /// </summary>
        protected ICriterion ToInCriterion(string opCond, string columnSql, string inSql)
        {
            var reader = new MySqlReader(inSql);
            var column = Analy.ToElement(columnSql);
            if (reader.KeyEquals("Select"))
            {
                var query = Analy.ToQuery(inSql);
                if (opCond.IsEqual("in"))
                {
                    return DQL.In(column, query);
                }
                return DQL.NotIn(column, query);
            }
            else
            {
                var inValues = Analy.ToElements(inSql);
                if (opCond.IsEqual("in"))
                {
                    return DQL.In(column, inValues);
                }
                return DQL.NotIn(column, inValues);
            }
        }

        /// <summary>
        /// Adds entries to Output.Error and leaves the criterion unchanged. It flags a column
        /// compared with itself, table columns of different types, two constants of the same type,
        /// and each null operand.
        /// </summary>
        protected void CheckCriterion(ICriterion criterion, string sqlString)
        {
            if (criterion is BinaryCriterion)
            {
                var bCriterion = (BinaryCriterion)criterion;
                var column1 = bCriterion.Value1 as DbColumn;
                var column2 = bCriterion.Value2 as DbColumn;
                if (column1 is not null && column2 is not null)
                {
                    // The same table and the same name means the column is compared with itself,
                    // e.g. t.a = t.a.
                    if (column1.Table == column2.Table && column1.Name.IsEqual(column2.Name))
                    {
                        Output.Error.Add(SqlParserErrorCode.JudgeColumnFieldWrong, sqlString);
                    }
                    // Types are compared after DHelper.ToType, so two column types that map to the
                    // same result are not flagged.
                    if (DHelper.ToType(column1.Type) != DHelper.ToType(column2.Type))
                    {
                        Output.Error.Add(SqlParserErrorCode.JudgeColumnFieldTypeWrong, sqlString);
                    }
                }
                else
                {
                    // View columns get only the self-comparison test, with no type check.
                    var vcolumn1 = bCriterion.Value1 as ViewColumn;
                    var vcolumn2 = bCriterion.Value2 as ViewColumn;
                    if (vcolumn1 is not null && vcolumn2 is not null)
                    {
                        if (vcolumn1.Table == vcolumn2.Table && vcolumn1.Name.IsEqual(vcolumn2.Name))
                        {
                            Output.Error.Add(SqlParserErrorCode.JudgeColumnFieldWrong, sqlString);
                        }
                    }
                    else
                    {
                        var comp1 = bCriterion.Value1 as IComparable;
                        if (comp1 != null)
                        {
                            var comp2 = bCriterion.Value2 as IComparable;
                            if (comp2 != null)
                            {
                                // Two constants of one type, e.g. 1 = 2, are flagged; constants of
                                // different types, e.g. 1 = 'a', are not.
                                if (comp1.GetType() == comp2.GetType())
                                    Output.Error.Add(SqlParserErrorCode.ConstantComparisonWrong, sqlString);
                            }
                        }
                    }
                }
            }

            // This null scan runs for every criterion kind, including a BinaryCriterion that was
            // already checked above.
            var valueList = new List<object>();
            if (criterion is BetweenCriterion)
            {
                var bCriterion = (BetweenCriterion)criterion;
                valueList.Add(bCriterion.Value);
                valueList.Add(bCriterion.Begin);
                valueList.Add(bCriterion.End);
            }
            else if (criterion is BinaryCriterion)
            {
                var bCriterion = (BinaryCriterion)criterion;
                valueList.Add(bCriterion.Value1);
                valueList.Add(bCriterion.Value2);
            }
            else if (criterion is InCriterion)
            {
                var bCriterion = (InCriterion)criterion;
                valueList.Add(bCriterion.Value);
                // A list is added only when IsNotEmpty holds, otherwise only the tested value is
                // scanned.
                if (bCriterion.InValues.IsNotEmpty())
                    valueList.AddRange(bCriterion.InValues);
            }
            else if (criterion is InQueryCriterion)
            {
                var bCriterion = (InQueryCriterion)criterion;
                valueList.Add(bCriterion.Value);
            }
            else if (criterion is IsNullCriterion)
            {
                var bCriterion = (IsNullCriterion)criterion;
                valueList.Add(bCriterion.Value);
            }
            else if (criterion is LikeCriterion)
            {
                var bCriterion = (LikeCriterion)criterion;
                valueList.Add(bCriterion.Value1);
                valueList.Add(bCriterion.Value2);
            }

            foreach (var val in valueList)
            {
                // Both C# null and DBNull.Value count, and each null operand adds its own error
                // entry; for example, a = NULL adds one.
                if (val == null || val == DBNull.Value)
                    Output.Error.Add(SqlParserErrorCode.TheNullIsWrong, sqlString);
            }
        }
        #endregion
    }
}
