/*
 * Parses one SQL value expression into an object tree, together with an optional trailing alias or
 * ordering word. The expression may be a literal, parameter, column, function call, CASE, scalar
 * subquery, or arithmetic over these. Convert runs a shunting-yard pass that puts the tokens into
 * postfix order, using the static operator table for precedence, and ComputeExpression folds that
 * list into BinaryColumn and UnaryColumn nodes. ToElement returns the bare result, ToColumn wraps
 * it as an IColumn carrying its alias, and ToOrder reads the trailing word as ASC or DESC.
 */
using Push.Data.Mapping;
using Push.Utils;
using Push.Data.Query;
using System;
using System.Collections.Generic;

namespace Push.Data.MySql
{
    public class MySqlElementParser : BaseMySqlParser
    {
        /// <summary>
        /// op
        /// </summary>
        static Dictionary<string, Operator> op = new Dictionary<string, MySqlElementParser.Operator>() {
            { "(",new Operator( "(",0,0) },
            { ")",new Operator( ")",0,0) },
            { "+P",new Operator( "+",1,1)},
            { "-P",new Operator( "-",1,1)},
            { "*",new Operator( "*",2,2)},
            { "%", new Operator("%",2,2) },
            { "/",new Operator( "/",2,2)},
            { "+",new Operator( "+",3,2)},
            { "-",new Operator( "-",3,2)}
        };

        #region Methods
        public MySqlElementParser(SqlParserInput input, SqlParserOutput output) : base(input, output)
        {
        }

        /// <summary>
        /// Any alias or ordering word that follows is read and discarded here.
        /// </summary>
        public object ToElement(string sqlString)
        {
            var suffix = string.Empty;
            var element = Convert(sqlString, out suffix);
            return element;
        }

        public IColumn ToColumn(string sqlString)
        {
            var suffix = string.Empty;
            var element = Convert(sqlString, out suffix);
            var column = element as IColumn;
            // A plain value such as a number or string is wrapped by ValueColumn.Parse so that it
            // can still take an alias.
            if (column == null)
            {
                column = ValueColumn.Parse(element);
            }
            if (!suffix.IsEmpty())
            {
                // For example, price * 2 AS total gives the product column renamed total.
                column = column.As(suffix);
            }
            return column;
        }

        public Order ToOrder(string sqlString)
        {
            var suffix = string.Empty;
            var element = Convert(sqlString, out suffix);
            // A missing suffix, or any word other than ASC or DESC, is passed to Order.Parse.
            if (suffix.IsEqual("ASC"))
            {
                return Order.Asc(element);
            }
            else if (suffix.IsEqual("DESC"))
            {
                return Order.Desc(element);
            }
            else
            {
                return Order.Parse(element);
            }
        }

        /// <summary>
        /// index counts the tokens read so far. preIsElementIndex records the index just after the
        /// last value, so a word that directly follows a value with no operator between is taken as
        /// its alias, e.g. price total. beginVVIndex marks where a fresh operand begins, so a + or
        /// - there is read as a sign.
        /// </summary>
        protected object Convert(string sqlString, out string suffix)
        {
            int index = 0;
            int beginVVIndex = 0;
            int preIsElementIndex = 0;
            var reader = new MySqlReader(sqlString);
            suffix = null;
            var queue = new List<object>();
            var stack = new Stack<Operator>();
            while (!reader.IsEnd)
            {
                var orLi = reader.ReadOpValue();
                if (!orLi.IsEmpty())
                {
                    // The index != 0 test keeps the first word of the text from being taken as an
                    // alias.
                    if (index != 0 && preIsElementIndex == index)
                    {
                        suffix = RemoveSquare(orLi);
                    }
                    else if (orLi.IsEqual("as"))
                    {
                        // AS takes a bracketed name as the alias, and otherwise the rest of the
                        // text.
                        suffix = reader.ReadWord('[', ']');
                        if (suffix.IsEmpty()) suffix = reader.ReadToEnd();
                    }
                    else
                    {
                        reader.WipeBlank();
                        if (orLi.IsEqual("Select"))
                        {
                            // A subquery arrives after its opening bracket has been pushed, so
                            // that bracket is popped here and the text up to the closing bracket
                            // is read as the query.
                            if (stack.Count != 0 && stack.Peek().Name == "(")
                                stack.Pop();
                            var selectSql = "Select " + reader.ReadWord(')');
                            var selectQuery = Analy.ToQuery(selectSql);
                            var top = selectQuery.GetTop();
                            // Unless the subquery has TOP 1, a first column that is not an
                            // aggregate is reported as WrongSelectionColumn. For example, (SELECT
                            // name FROM t) is reported, but (SELECT max(id) FROM t) is not.
                            if (top == null || $"{top.Value}" != "1")
                            {
                                if (selectQuery.Columns.Length > 0 && !(selectQuery.Columns[0] is AggFunction))
                                    this.Output.Error.Add(SqlParserErrorCode.WrongSelectionColumn, selectSql);
                            }
                            queue.Add(selectQuery.AsColumn());
                        }
                        else if (!reader.IsEnd && reader.Ch == '(')
                        {
                            var funcName = orLi;
                            var funcParamSql = reader.ReadWord('(', ')');
                            var func = Analy.ToFunction(funcName, funcParamSql);
                            queue.Add(func);
                        }
                        else if (orLi.IsEqual("Case"))
                        {
                            var sql = string.Empty;
                            // A CASE just after an open bracket takes the text up to the closing
                            // bracket. Otherwise, words are read up to END from a save point, so
                            // the whole span can be taken back as text.
                            if (stack.Count != 0 && stack.Peek().Name == "(")
                            {
                                stack.Pop();
                                sql = "Case " + reader.ReadWord(')');
                            }
                            else
                            {
                                reader.SavePoint();
                                // The loop stops at END or when no word remains; END is then wiped
                                // so that it falls inside the saved span.
                                while (!reader.KeyEquals("End") && !reader.ReadWord().IsEmpty()) { }
                                if (reader.KeyEquals("End")) reader.WipeWords(1);
                                sql = "Case " + reader.GetPointSql();
                            }
                            var cases = Analy.ToCase(sql);
                            queue.Add(cases);
                        }
                        else
                        {
                            queue.Add(ResolveOpValue(orLi));
                        }
                    }
                    // Both counters move together, which marks this token as a value for the alias
                    // test above.
                    preIsElementIndex = index = index + 1;
                }
                else
                {
                    var op = reader.ReadOperator();
                    if (!op.IsEmpty())
                    {
                        Operator myop = null;
                        // Operator table levels are: signs (keys +P and -P) at 1; *, / and % at 2;
                        // binary + and - at 3; brackets at 0. A lower level binds tighter. A + or
                        // - at the start of an operand takes the sign entry, e.g. the - in 3 * -x.
                        if ((op == "+" || op == "-") && index == beginVVIndex)
                        {
                            myop = MySqlElementParser.op[op + "P"];
                        }
                        else
                        {
                            myop = MySqlElementParser.op[op];
                        }
                        // Operators of equal or tighter level are popped first, so equal levels
                        // fold left to right and a - b - c becomes a b - c -. An open bracket
                        // stops the popping.
                        while (stack.Count != 0 && stack.Peek().Level <= myop.Level && stack.Peek().Name != "(")
                        {
                            queue.Add(stack.Pop());
                        }
                        if (myop.Name != ")")
                        {
                            stack.Push(myop);
                        }
                        else
                        {
                            // A closing bracket right after a value marks the group as a finished
                            // value, so a following word is read as its alias, e.g. (a + b) total.
                            if (!(queue[queue.Count - 1] is Operator))
                            {
                                preIsElementIndex = index + 1;
                            }
                            while (stack.Count != 0 && stack.Peek().Name != "(")
                            {
                                queue.Add(stack.Pop());
                            }
                            if (stack.Count != 0 && stack.Peek().Name == "(")
                            {
                                stack.Pop();
                            }
                        }
                        index = index + 1;
                        // After any operator other than ), the next token starts a new operand, so
                        // a sign there is unary.
                        if (myop.Name != ")") beginVVIndex = index;
                    }
                    else
                    {
                        // A position that is neither a value nor an operator ends the parse, and
                        // the rest of the text is ignored.
                        break;
                    }
                }
            }
            // Operators still on the stack are moved to the end of the postfix list.
            while (stack.Count != 0)
            {
                queue.Add(stack.Pop());
            }
            return ComputeExpression(queue.ToArray());
        }

        /// <summary>
        /// Evaluates the postfix list with a stack. A value is pushed. A two-operand operator pops
        /// the right then the left operand and pushes a BinaryColumn. A one-operand operator pops
        /// one item and pushes a UnaryColumn. For example, a b 2 * + gives Plus(a, Multiply(b, 2)).
        /// A list that does not reduce to exactly one item, such as an empty list, gives null.
        /// </summary>
        protected object ComputeExpression(object[] listValues)
        {
            var stack = new Stack<object>();
            foreach (var ele in listValues)
            {
                var operat = ele as Operator;
                if (operat != null)
                {
                    if (operat.PCount == 2)
                    {
                        var item2 = stack.Pop();
                        var item1 = stack.Pop();

                        if (operat.Name == "+") stack.Push(BinaryColumn.Plus(item1, item2));
                        else if (operat.Name == "-") stack.Push(BinaryColumn.Minus(item1, item2));
                        else if (operat.Name == "*") stack.Push(BinaryColumn.Multiply(item1, item2));
                        else if (operat.Name == "/") stack.Push(BinaryColumn.Divide(item1, item2));
                        else if (operat.Name == "%") stack.Push(BinaryColumn.Modulus(item1, item2));
                    }
                    else
                    {
                        var item = stack.Pop();
                        if (operat.Name == "+") stack.Push(UnaryColumn.Plus(item));
                        else if (operat.Name == "-") stack.Push(UnaryColumn.Minus(item));
                    }
                }
                else
                    stack.Push(ele);
            }
            if (stack.Count == 1)
            {
                return stack.Pop();
            }
            return null;
        }

        protected object ResolveOpValue(string opValue)
        {
            // Forms are tried in order: quoted string, N-prefixed string, int, decimal, parameter,
            // NULL, qualified column, then plain column. IsInt is tested before IsNumber so that
            // whole numbers become int; the string forms drop their first one or two characters
            // and the last one.
            if (MySqlRegex.IsString(opValue))
            {
                return opValue.Substring(1, opValue.Length - 2);
            }
            else if (MySqlRegex.IsNString(opValue))
            {
                return opValue.Substring(2, opValue.Length - 3);
            }
            else if (MySqlRegex.IsInt(opValue))
            {
                return int.Parse(opValue);
            }
            else if (MySqlRegex.IsNumber(opValue))
            {
                // InvariantCulture keeps the dot as the decimal separator whatever the machine
                // culture is.
                return decimal.Parse(opValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (MySqlRegex.IsParameter(opValue))
            {
                // The first character is dropped, and the rest is passed with Input to
                // Output.FindOrCreate.
                return this.Output.FindOrCreate(this.Input, opValue.Substring(1));
            }
            else if (opValue.IsEqual("NULL"))
            {
                return null;
            }
            else if (opValue.IndexOf(".") > 0)
            {
                var vvs = opValue.SplitBy('.');
                var table = RemoveSquare(vvs[0]);
                var column = RemoveSquare(vvs[1]);
                return Output.GetColumn(table, column);
            }
            else
            {
                var column = RemoveSquare(opValue);
                return Output.GetColumn(column);
            }
        }

        /// <summary>
        /// Brackets are removed only when the value both starts with [ and ends with ]; a
        /// half-bracketed name is returned unchanged.
        /// </summary>
        protected string RemoveSquare(string value)
        {
            if (value.StartsWith("[") && value.EndsWith("]"))
            {
                return value.Substring(1, value.Length - 2);
            }
            return value;
        }
        #endregion

        /// <summary>
        /// One entry of the operator table: Name is the symbol that ComputeExpression matches on,
        /// Level is the precedence used by Convert, and PCount is how many operands are popped.
        /// </summary>
        private class Operator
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
    }
}
