/*
 * Defines the function-call columns of the query builder and a static catalogue of factories for
 * them. Function holds a function key plus its argument list and lets the formatter render the
 * call; AggFunction adds a DISTINCT setting and renders through the aggregate path; CustFunction
 * carries a free function name for calls without a key. Functions only constructs these objects,
 * placing the arguments in the order each call expects, and also hands out table-valued FuncTable
 * sources. Nothing is rendered or validated at construction time.
 */
using System;
using System.Text;
using System.Linq;

namespace Push.Data.Query
{
    [Serializable]
    public class AggFunction : Function
    {
        /// <summary>
        /// The single value becomes FuncParams[0] through the base constructor, which is why AsNew
        /// and Track read only that slot.
        /// </summary>
        public AggFunction(SqlKeys.Functions func, SqlKeys.Distinct distinct, object value) : base(func, value)
        {
            this.Distinct = distinct;
        }

        /// <summary>
        /// Overide funcParams based Distinct propety
        /// </summary>
        public SqlKeys.Distinct Distinct { get; }


        /// <summary>
        /// Recreates the aggregate with the same function, DISTINCT setting and single argument;
        /// the argument object is the same instance.
        /// </summary>
        protected override BaseColumn AsNew()
        {
            return new AggFunction(this.Func, this.Distinct, this.FuncParams[0]);
        }

        /// <summary>
        /// Return column definition
        /// Count returns an empty track
        /// </summary>
        public override ColumnTrack Track => this.Func == SqlKeys.Functions.Count ? ColumnTrack.Empty : SqlUtils.CalcColumnTrack(this.FuncParams[0]);

        /// <summary>
        /// The DISTINCT setting goes to the formatter alongside the arguments; the plain factories
        /// pass Undefined and the D-prefixed ones pass Distinct.
        /// </summary>
        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            return fmt.ToAggregateSql(parameters, this.Func, this.Distinct, this.FuncParams);
        }
    }

    [Serializable]
    public class CustFunction : BaseColumn
    {
        /// <summary>
        /// The name is stored as given and later passed to ToValueFunctionSql together with the
        /// arguments; a call with no arguments keeps an empty array.
        /// </summary>
        public CustFunction(string funcName, params object[] funcParams)
        {
            this.FuncName = funcName;
            this.FuncParams = funcParams;
        }

        /// <summary>
        /// Custom Function Name
        /// </summary>
        public string FuncName { get;  }
        /// <summary>
        /// Function Params
        /// </summary>
        public object[] FuncParams { get; }


        protected override BaseColumn AsNew()
        {
            return new CustFunction(this.FuncName, this.FuncParams);
        }

        /// <summary>
        /// Return column definition
        /// </summary>
        public override ColumnTrack Track => ColumnTrack.Empty;

        /// <summary>
        /// The result column's name comes from SqlUtils.CalcNewColName applied to the alias, and
        /// its track is empty, as for every non-aggregate function here.
        /// </summary>
        public override ViewColumn ToViewColumn(ITable table)
        {
            return new ViewColumn(table, SqlUtils.CalcNewColName(Alias), this.Track); 
        }

        /// <summary>
        /// Reports itself usable whatever its arguments are.
        /// </summary>
        public override bool Available => true;

        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            return fmt.ToValueFunctionSql(parameters, this.FuncName, this.FuncParams);
        }
    }

    [Serializable]
    public class Function : BaseColumn
    {
        /// <summary>
        /// The params array is kept as passed; a call with no arguments, such as GetDate, stores an
        /// empty array.
        /// </summary>
        public Function(SqlKeys.Functions func, params object[] funcParams)
        {
            this.Func = func;
            this.FuncParams = funcParams;
        }

        public SqlKeys.Functions Func { get; }
        public object[] FuncParams { get; } 


        protected override BaseColumn AsNew()
        {
            // The copy holds the same argument array as the original.
            return new Function(this.Func, this.FuncParams);
        }

        /// <summary>
        /// Return column definition
        /// </summary>
        public override ColumnTrack Track => ColumnTrack.Empty;

        public override ViewColumn ToViewColumn(ITable table)
        {
            return new ViewColumn(table, SqlUtils.CalcNewColName(Alias), this.Track);
        }

        public override bool Available => true;

        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // Rendering is left entirely to the formatter, keyed by Func, so the SQL form of each
            // function is decided there.
            return fmt.ToFunctionSql(parameters, this.Func, this.FuncParams);
        }
    }


    /// <summary>
    /// Some Functions
    /// </summary>
    public class Functions
    {
        /////////////////////////////////////////////////
        /// Aggregate 
        /////////////////////////////////////////////////
        public static Function Max(object value)
        {
            // Plain aggregates pass Distinct.Undefined, so no DISTINCT is requested; the value may
            // be a column, an expression or a constant and becomes the only argument.
            return new AggFunction(SqlKeys.Functions.Max, SqlKeys.Distinct.Undefined, value);
        }
        public static Function Min(object value)
        {
            return new AggFunction(SqlKeys.Functions.Min, SqlKeys.Distinct.Undefined, value);
        }
        public static Function Count()
        {
            // COUNT over all rows: the star is wrapped in SqlRawString rather than passed as a
            // plain string. Because Func is Count, Track stays empty.
            return new AggFunction(SqlKeys.Functions.Count, SqlKeys.Distinct.Undefined, new SqlRawString("*"));
        }
        public static Function Count(object value)
        {
            // Counting a specific value still yields an empty track, because Track checks only the
            // function key.
            return new AggFunction(SqlKeys.Functions.Count, SqlKeys.Distinct.Undefined, value);
        }
        public static Function Sum(object value)
        {
            return new AggFunction(SqlKeys.Functions.Sum, SqlKeys.Distinct.Undefined, value);
        }
        public static Function Avg(object value)
        {
            return new AggFunction(SqlKeys.Functions.Avg, SqlKeys.Distinct.Undefined, value);
        }
        public static Function Var(object value)
        {
            return new AggFunction(SqlKeys.Functions.Var, SqlKeys.Distinct.Undefined, value);
        }
        public static Function Varp(object value)
        {
            return new AggFunction(SqlKeys.Functions.Varp, SqlKeys.Distinct.Undefined, value);
        }
        public static Function Stdev(object value)
        {
            return new AggFunction(SqlKeys.Functions.Stdev, SqlKeys.Distinct.Undefined, value);
        }
        public static Function Stdevp(object value)
        {
            return new AggFunction(SqlKeys.Functions.Stdevp, SqlKeys.Distinct.Undefined, value);
        }

        public static Function DMax(object value)
        {
            // The D-prefixed factories mirror the plain ones with Distinct.Distinct; for example,
            // DCount(col) asks the formatter for COUNT with DISTINCT over col.
            return new AggFunction(SqlKeys.Functions.Max, SqlKeys.Distinct.Distinct, value);
        }
        public static Function DMin(object value)
        {
            return new AggFunction(SqlKeys.Functions.Min, SqlKeys.Distinct.Distinct, value);
        }
        public static Function DCount(object value)
        {
            return new AggFunction(SqlKeys.Functions.Count, SqlKeys.Distinct.Distinct, value);
        }
        public static Function DSum(object value)
        {
            return new AggFunction(SqlKeys.Functions.Sum, SqlKeys.Distinct.Distinct, value);
        }
        public static Function DAvg(object value)
        {
            return new AggFunction(SqlKeys.Functions.Avg, SqlKeys.Distinct.Distinct, value);
        }
        public static Function DVar(object value)
        {
            return new AggFunction(SqlKeys.Functions.Var, SqlKeys.Distinct.Distinct, value);
        }
        public static Function DVarp(object value)
        {
            return new AggFunction(SqlKeys.Functions.Varp, SqlKeys.Distinct.Distinct, value);
        }
        public static Function DStdev(object value)
        {
            return new AggFunction(SqlKeys.Functions.Stdev, SqlKeys.Distinct.Distinct, value);
        }
        public static Function DStdevp(object value)
        {
            return new AggFunction(SqlKeys.Functions.Stdevp, SqlKeys.Distinct.Distinct, value);
        }

        ///////////////////////////
        /// String Function 
        ///////////////////////////
        public static Function Ascii(object strVal)
        {
            // The string, math and date factories below build plain Function objects and store
            // their arguments in the order received, which is the order the formatter gets them;
            // for example, Charindex keeps the search text before the searched text.
            return new Function(SqlKeys.Functions.Ascii, strVal);
        }

        public static Function Char(object numVal)
        {
            return new Function(SqlKeys.Functions.Char, numVal);
        }

        public static Function Charindex(object strSearch, object strDoc)
        {
            return new Function(SqlKeys.Functions.Charindex, strSearch, strDoc);
        }
        public static Function Charindex(object strSearch, object strDoc, object start)
        {
            // The three-argument overload appends the starting position as the last argument.
            return new Function(SqlKeys.Functions.Charindex, strSearch, strDoc, start);
        }

        public static Function Left(object strVal, object length)
        {
            return new Function(SqlKeys.Functions.Left, strVal, length);
        }

        public static Function Len(object strVal)
        {
            return new Function(SqlKeys.Functions.Len, strVal);
        }

        public static Function Lower(object strVal)
        {
            return new Function(SqlKeys.Functions.Lower, strVal);
        }

        public static Function LTrim(object strVal)
        {
            return new Function(SqlKeys.Functions.LTrim, strVal);
        }

        public static Function NChar(object numVal)
        {
            return new Function(SqlKeys.Functions.NChar, numVal);
        }

        public static Function Patindex(object pattern, object strVal)
        {
            // The pattern is stored before the searched string.
            return new Function(SqlKeys.Functions.Patindex, pattern, strVal);
        }

        public static Function Replace(object strVal, object strSearch, object strReplace)
        {
            // Arguments stay in this order: source text, text to find, replacement.
            return new Function(SqlKeys.Functions.Replace, strVal, strSearch, strReplace);
        }

        public static Function Replicate(object strVal, object repeatTimes)
        {
            return new Function(SqlKeys.Functions.Replicate, strVal, repeatTimes);
        }

        public static Function Reverse(object strVal)
        {
            return new Function(SqlKeys.Functions.Reverse, strVal);
        }

        public static Function Right(object strVal, object length)
        {
            return new Function(SqlKeys.Functions.Right, strVal, length);
        }

        public static Function Rtrim(object strVal)
        {
            return new Function(SqlKeys.Functions.Rtrim, strVal);
        }

        public static Function Space(object numVal)
        {
            return new Function(SqlKeys.Functions.Space, numVal);
        }

        public static Function Str(object numVal)
        {
            return new Function(SqlKeys.Functions.Str, numVal);
        }

        public static Function Str(object numVal, object strLen)
        {
            // Each Str overload adds one more argument, and only the supplied ones are stored, so
            // FuncParams holds one, two or three entries.
            return new Function(SqlKeys.Functions.Str, numVal, strLen);
        }

        public static Function Str(object numVal, object strLen, object digitVal)
        {
            return new Function(SqlKeys.Functions.Str, numVal, strLen, digitVal);
        }

        public static Function Stuff(object strVal, object start, object length, object strReplace)
        {
            // Four arguments in order: source text, start, length to remove and the replacement
            // text.
            return new Function(SqlKeys.Functions.Stuff, strVal, start, length, strReplace);
        }

        public static Function Substring(object strVal, object start, object length)
        {
            // Three arguments in order: source text, start position and length.
            return new Function(SqlKeys.Functions.Substring, strVal, start, length);
        }

        public static Function Unicode(object strVal)
        {
            return new Function(SqlKeys.Functions.Unicode, strVal);
        }

        public static Function Upper(object strVal)
        {
            return new Function(SqlKeys.Functions.Upper, strVal);
        }

        ///////////////////////////
        /// Math Function 
        ///////////////////////////
        public static Function Abs(object value)
        {
            return new Function(SqlKeys.Functions.Abs, value);
        }
        public static Function Ceiling(object value)
        {
            return new Function(SqlKeys.Functions.Ceiling, value);
        }
        public static Function Floor(object value)
        {
            return new Function(SqlKeys.Functions.Floor, value);
        }
        public static Function Round(object value, object scale)
        {
            // The scale is required; no one-argument overload exists.
            return new Function(SqlKeys.Functions.Round, value, scale);
        }
        public static Function Sign(object value)
        {
            return new Function(SqlKeys.Functions.Sign, value);
        }

        ///////////////////////////
        /// DateTime Function 
        ///////////////////////////
        public static Function DateAdd(string datePart, object numVal, object dateVal)
        {
            // The date part name is wrapped in SqlRawString rather than stored as a plain string,
            // and it goes ahead of the number and date arguments.
            return new Function(SqlKeys.Functions.DateAdd,  new SqlRawString(datePart), numVal, dateVal);
        }

        public static Function DateDiff(string datePart, object dateVal1, object dateVal2)
        {
            // The same date-part wrapping as DateAdd; the two dates follow in the order given.
            return new Function(SqlKeys.Functions.DateDiff, new SqlRawString(datePart), dateVal1, dateVal2);
        }

        public static Function DateName(string datePart, object dateVal)
        {
            return new Function(SqlKeys.Functions.DateName, new SqlRawString(datePart), dateVal);
        }

        public static Function DatePart(string datePart, object dateVal)
        {
            return new Function(SqlKeys.Functions.DatePart, new SqlRawString(datePart), dateVal);
        }

        public static Function GetDate()
        {
            // No arguments, so FuncParams is an empty array.
            return new Function(SqlKeys.Functions.GetDate);
        }

        public static Function GetUtcDate()
        {
            return new Function(SqlKeys.Functions.GetUtcDate);
        }

        public static Function Day(object dateVal)
        {
            return new Function(SqlKeys.Functions.Day, dateVal);
        }
        public static Function Month(object dateVal)
        {
            return new Function(SqlKeys.Functions.Month, dateVal);
        }
        public static Function Year(object dateVal)
        {
            return new Function(SqlKeys.Functions.Year, dateVal);
        }

        ///////////////////////////
        /// System Function 
        ///////////////////////////
        public static Function Cast(object value, SqlType type)
        {
            // Cast stores the value first and the SqlType second, while Convert below stores the
            // type first, matching the usual CAST(x AS type) and CONVERT(type, x) forms.
            return new Function(SqlKeys.Functions.Cast, value, type);
        }

        public static Function Convert(SqlType type, object value)
        {
            return new Function(SqlKeys.Functions.Convert,  type, value);
        }
        public static Function Convert(SqlType type, object value, object style)
        {
            // The optional style is appended as the third argument.
            return new Function(SqlKeys.Functions.Convert, type, value, style);
        }

        public static Function IsNull(object value1, object value2)
        {
            // Two arguments: the value to test and the replacement used when it is null.
            return new Function(SqlKeys.Functions.IsNull, value1, value2);
        }

        public static Function IsDate(object value)
        {
            return new Function(SqlKeys.Functions.IsDate, value);
        }
        public static Function IsNumeric(object value)
        {
            return new Function(SqlKeys.Functions.IsNumeric, value);
        }

        public static Function NewID()
        {
            // Like GetDate, this is built with no arguments.
            return new Function(SqlKeys.Functions.NewID);
        }

        public static CustFunction Cust(string funcName, params object[] funcParams)
        {
            // Returns a CustFunction rather than a Function; the params array is passed on as
            // received.
            return new CustFunction(funcName, funcParams);
        }

        public static FuncTable Table(string funcName, params object[] funcParams )
        {
            // Builds a table source rather than a column; its columns appear when they are first
            // asked for.
            return new FuncTable(funcName, funcParams);
        }
    }
}
