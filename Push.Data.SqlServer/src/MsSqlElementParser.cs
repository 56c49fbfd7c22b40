/*
 * Parses one SQL element into a value or column object. An element is a literal, parameter, column
 * reference, function call, CASE, subquery or arithmetic expression of these. Convert runs a
 * shunting-yard pass: operands go straight to a postfix list, operators wait on a stack by
 * precedence, and ComputeExpression folds the postfix list into nested BinaryColumn and
 * UnaryColumn objects. A trailing alias or ASC/DESC word comes back through the suffix out
 * parameter, which ToColumn and ToOrder use and ToElement ignores. Functions, CASE and subqueries
 * are handed back to the analyser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Push.Data.SqlServer;
using Push.Data.Query;

namespace Push.Data.SqlServer
{
    public class MsSqlElementParser : BaseMsSqlParser
    {
        /// <summary>
        /// Shared operator table keyed by symbol, with unary signs under '+P' and '-P'. Level is
        /// precedence, where a lower number binds tighter. PCount is the number of operands, and it
        /// is zero for parentheses.
        /// </summary>
        static Dictionary<string, Operator> op = new Dictionary<string, Operator>();

        static MsSqlElementParser()
        {
            op.Add("(", new Operator("(", 0, 0));
            op.Add(")", new Operator(")", 0, 0));

            // Unary signs bind tightest and are the only one-operand entries.
            op.Add("+P", new Operator("+", 1, 1));
            op.Add("-P", new Operator("-", 1, 1));

            op.Add("*", new Operator("*", 2, 2));
            op.Add("%", new Operator("%", 2, 2));
            op.Add("/", new Operator("/", 2, 2));

            // Binary + and - share the loosest level, 3.
            op.Add("+", new Operator("+", 3, 2));
            op.Add("-", new Operator("-", 3, 2));

        }

        /// <summary>
        /// Instances are placed directly into the postfix list, which is how ComputeExpression
        /// tells operators from operands.
        /// </summary>
        class Operator
        {
            public Operator(string name, int level, int pCount)
            {
                this.Name = name;
                this.Level = level;
                this.PCount = pCount;
            }

            public string Name { get; }

            public int Level { get; }


            public int PCount { get; }

        }

        public MsSqlElementParser(SqlParserInput input, SqlParserOutput output) : base(input, output)
        {

        }


        public object ToElement(string sqlString)
        {
            string suffix = string.Empty;
            return this.Convert(sqlString, out suffix);
        }


        /// <summary>
        /// A non-column result such as a literal or parameter is wrapped by ValueColumn.Parse, and
        /// a suffix becomes the alias. For example, 'price * 2 total' gives the product aliased as
        /// total.
        /// </summary>
        public IColumn ToColumn(string sqlString)
        {
            string suffix = string.Empty;
            var elmment = this.Convert(sqlString, out suffix);

            var column = elmment as IColumn;
            if (column == null)
            {
                column = ValueColumn.Parse(elmment);
            }

            if (!suffix.IsEmpty())
            {
                column = column.As(suffix);
            }

            return column;
        }


        /// <summary>
        /// ASC and DESC arrive through the alias rule in Convert. Any other suffix, or none, is
        /// left to Order.Parse.
        /// </summary>
        public Order ToOrder(string sqlString)
        {
            string suffix = string.Empty;
            var element = this.Convert(sqlString, out suffix);
            if (suffix.IsEqual("ASC"))
                return Order.Asc(element);
            else if (suffix.IsEqual("DESC"))
                return Order.Desc(element);
            else
                return Order.Parse(element);
        }


        /// <summary>
        /// index counts every token; lastIndex marks the position after the last operator other
        /// than ")", so a sign with no operand since then is unary. suffixIndex is where a trailing word is taken
        /// as an alias.
        /// </summary>
        protected object Convert(string sqlString, out string suffix)
        {
            var index = 0;
            var lastIndex = 0;
            var suffixIndex = 0;
            var reader = new MsSqlReader(sqlString);
            // suffix is null when no alias is found.
            suffix = null;
            var postfix = new List<object>();
            // mark holds pending operators and open parentheses. postfix receives operand objects
            // and operators in evaluation order.
            var mark = new Stack<Operator>();

            while (!reader.IsEnd)
            {
                var opValue = reader.ReadOpValue();
                // A value directly after another value, with no operator between, is an alias.
                // suffixIndex equals index only right after an operand, or after a ')' that closes
                // an operand, and index 0 rules out the first word.
                if (!opValue.IsEmpty())
                {
                    //be sure if it is the alias of column
                    if (index != 0 && suffixIndex == index)
                    {
                        suffix = this.RemoveSquare(opValue);
                    }
                    else if (opValue.IsEqual("as"))
                    {
                        // After AS the alias may be bracketed; otherwise the rest of the text is
                        // the alias.
                        suffix = reader.ReadWord('[', ']');
                        if (suffix.IsEmpty())
                            suffix = reader.ReadToEnd();
                    }
                    else
                    {
                        reader.WipeBlank();
                        // A SELECT word is a bracketed subquery. The '(' already on mark is
                        // dropped, and the text up to ')' is read as the subquery.
                        if (opValue.IsEqual("Select"))
                        {
                            if (mark.Count > 0 && mark.Peek().Name.IsEqual("("))
                            {
                                mark.Pop();
                            }
                            //Read the sub select string
                            var subSqlString = $"Select {reader.ReadWord(')')}";
                            //Parse the sub query
                            var subQuery = this.Analy.ToQuery(subSqlString);

                            // A warning is added unless the subquery has TOP 1 or its first column
                            // is an aggregate. So '(select max(x) from t)' passes, while '(select
                            // x from t)' warns, and a subquery with no columns does not warn.
                            var ntop = subQuery.GetTop();
                            if (ntop == null || string.Format("{0}", ntop.Value) != "1")
                            {
                                if (subQuery.Columns.Length > 0 && !(subQuery.Columns[0] is AggFunction))
                                {
                                    //Report to user SelectTop1Warning
                                    this.Output.Error.Add(SqlParserErrorCode.SELECTTOP1WARNING, subSqlString);
                                }
                            }

                            postfix.Add(subQuery.AsColumn());
                        }
                        else if (!reader.IsEnd && reader.Ch == '(')//Reolve SqlFunction
                        {
                            var element = this.Analy.ToFunction(opValue, reader.ReadWord('(', ')'));
                            postfix.Add(element);
                        }
                        else if (opValue.IsEqual("Case"))
                        {
                            var sqlCase = string.Empty;
                            // Inside brackets the CASE text runs to ')' and the '(' is dropped
                            // from mark. Otherwise words are read from a save point up to END,
                            // which is consumed, and the saved span becomes the CASE text.
                            if (mark.Count > 0 && mark.Peek().Name.IsEqual("("))
                            {
                                mark.Pop();
                                sqlCase = $"Case {reader.ReadWord(')')}";
                            }
                            else
                            {
                                reader.SavePoint();
                                // The loop also stops when no word can be read, so a CASE without
                                // END takes the rest of the text.
                                while (!reader.KeyEquals("End") && !reader.ReadWord().IsEmpty()) { }
                                if (reader.KeyEquals("End"))
                                    reader.WipeWords(1);
                                sqlCase = $"Case {reader.GetPointSql()}";
                            }


                            var func = this.Analy.ToCase(sqlCase);
                            postfix.Add(func);
                        }
                        else
                        {
                            // Anything else is a literal, parameter, NULL or column name.
                            postfix.Add(this.ResolveOpValue(opValue));
                        }
                    }

                    // Both counters advance together, so a value right after this one is taken as
                    // an alias.
                    suffixIndex = index = index + 1;
                    continue;
                }

                var op = reader.ReadOperator();
                // Stops when neither a value nor an operator can be read; any text left after that
                // point is not parsed.
                if (op.IsEmpty()) break;



                Operator oper = null;
                // A + or - at the start, after "(" or after another operator has no left operand,
                // so it is a sign: in "-a * b" the minus applies to a only.
                if ((op == "+" || op == "-") && lastIndex == index)
                {
                    oper = Push.Data.SqlServer.MsSqlElementParser.op[op + "P"];
                }
                else
                {
                    // An operator missing from the table makes the dictionary lookup throw
                    // KeyNotFoundException.
                    oper = Push.Data.SqlServer.MsSqlElementParser.op[op];
                }

                // Operators of equal or tighter precedence are popped before the push, which gives
                // left associativity: in 'a - b + c' the '-' is emitted first. Unary signs pop
                // nothing, and '(' stops the popping. A pending unary sign is popped by '*', so
                // '-a * b' multiplies the negated a.
                while (oper.PCount != 1 && mark.Count > 0 && mark.Peek().Level <= oper.Level && mark.Peek().Name != "(")
                {
                    postfix.Add(mark.Pop());
                }

                if (oper.Name != ")")
                {
                    mark.Push(oper);
                }
                else
                {
                    // When ')' closes after an operand rather than an operator, a word right after
                    // it can be an alias, as in '(a + b) total'.
                    if (!(postfix[postfix.Count - 1] is Operator))
                    {
                        suffixIndex = (index + 1);
                    }

                    while (mark.Count > 0 && mark.Peek().Name != "(")
                    {
                        postfix.Add(mark.Pop());
                    }

                    // The matching '(' is discarded.
                    if (mark.Count > 0 && mark.Peek().Name == "(")
                    {
                        mark.Pop();
                    }
                }

                index = index + 1;
                // ')' does not move lastIndex, so a sign after it is binary, as in '(a) - b'.
                if (oper.Name != ")")
                    lastIndex = index;
            }

            // Remaining operators are flushed in stack order.
            while (mark.Count > 0)
            {
                postfix.Add(mark.Pop());
            }

            return this.ComputeExpression(postfix.ToArray());
        }

        /// <summary>
        /// Evaluates the postfix list with a value stack. Operands are pushed; binary operators pop
        /// the right operand and then the left, and unary operators pop one. For '-a * b' the
        /// postfix is a, -P, b, *, which gives UnaryColumn.Minus(a) and then Multiply of that with
        /// b. An operator without enough operands, as in 'a +', makes Stack.Pop throw
        /// InvalidOperationException.
        /// </summary>
        protected object ComputeExpression(object[] listValues)
        {
            var stack = new Stack<object>();
            foreach (var elment in listValues)
            {
                if (elment is Operator op)
                {
                    if (op.PCount == 2)
                    {
                        var value2 = stack.Pop();
                        var value1 = stack.Pop();
                        if (op.Name == "+")
                        {
                            stack.Push(BinaryColumn.Plus(value1, value2));
                        }
                        else if (op.Name == "-")
                        {
                            stack.Push(BinaryColumn.Minus(value1, value2));
                        }
                        else if (op.Name == "*")
                        {
                            stack.Push(BinaryColumn.Multiply(value1, value2));
                        }
                        else if (op.Name == "/")
                        {
                            stack.Push(BinaryColumn.Divide(value1, value2));
                        }
                        else if (op.Name == "%")
                        {
                            stack.Push(BinaryColumn.Modulus(value1, value2));
                        }
                    }
                    else
                    {
                        var value1 = stack.Pop();
                        if (op.Name == "+")
                        {
                            stack.Push(UnaryColumn.Plus(value1));
                        }
                        else if (op.Name == "-")
                        {
                            stack.Push(UnaryColumn.Minus(value1));
                        }
                    }
                }
                else
                {
                    stack.Push(elment);
                }
            }

            // Anything other than exactly one remaining value, such as the empty stack from empty
            // text, returns null.
            if (stack.Count == 1)
                return stack.Pop();
            else
                return null;
        }


        /// <summary>
        /// Classifies one token with the MsSqlRegex checks in order. Quoted strings lose their
        /// quotes: 'abc' and N'abc' both give abc. Integers parse as int before the broader number
        /// test. Other numbers parse as decimal with the invariant culture, so '1.5' reads the same
        /// under any locale. Parameters are found or created in Output without their first
        /// character, and NULL becomes null. Remaining words are column names.
        /// </summary>
        protected object ResolveOpValue(string opValue)
        {
            if (MsSqlRegex.IsString(opValue))
            {
                return opValue.Substring(1, opValue.Length - 2);
            }
            else if (MsSqlRegex.IsNString(opValue))
            {
                return opValue.Substring(2, opValue.Length - 3);
            }
            else if (MsSqlRegex.IsInt(opValue))
            {
                return int.Parse(opValue);
            }
            else if (MsSqlRegex.IsNumber(opValue))
            {
                return decimal.Parse(opValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (MsSqlRegex.IsParameter(opValue))
            {
                return this.Output.FindOrCreate(this.Input, opValue.Substring(1));
            }
            else if (opValue.IsEqual("NULL"))
            {
                return null;
            }
            else if (opValue.IndexOf(".") > 0)
            {
                var dbElements = opValue.SplitBy('.');
                var tableName = this.RemoveSquare(dbElements[0]);
                var tableField = this.RemoveSquare(dbElements[1]);

                return this.Output.GetColumn(tableName, tableField);
            }
            else
            {
                string columnName = this.RemoveSquare(opValue);
                return this.Output.GetColumn(columnName);
            }
        }

        /// <summary>
        /// Strips one pair of enclosing brackets: '[a]' gives a, while '[a' is returned unchanged.
        /// </summary>
        protected string RemoveSquare(string value)
        {
            if (value.StartsWith("[") && value.EndsWith("]"))
            {
                return value.Substring(1, value.Length - 2);
            }
            else
            {
                return value;
            }
        }

    }
}
