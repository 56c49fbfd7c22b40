/*
 * Holds the plain data types and helpers that query builders and the SQL parser pass around. These
 * cover schema descriptions, keyword enums, parser input and output with scoped lookup, raw and
 * typed SQL fragments, value-to-parameter conversion, and the string arrays that formatters
 * assemble. SqlParserOutput is the most involved: each scope keeps its own tables and alias map. A
 * child scope created from a parent shares that parent's parameters, errors and all-tables list,
 * and column lookups climb through Parent when the current scope has no match. SqlAdditional
 * carries a counter that SelectQuery raises and lowers in pairs around nested rendering.
 */
using Push.Core;
using Push.Data.Mapping;
using System.Collections;
using System.Collections.Generic;

namespace Push.Data.Query
{
    /// <summary>
    /// Describes a table column. Nullable defaults to true, and Identity stays null unless set.
    /// </summary>
    public class SqlColumn
    {
        public SqlColumn()
        {
            Nullable = true;
        }

        public string Name { get; set; }

        public DType Type { get; set; }

        public int Size { get; set; }

        public bool Nullable { get; set; }

        public object DefValue { get; set; }

        public string Comment { get; set; }

        public SqlIdentity Identity { get; set; }
    }

    /// <summary>
    /// Seed and Increment both start at 1.
    /// </summary>
    public class SqlIdentity
    {
        public SqlIdentity()
        {
            Seed = 1;
            Increment = 1;
        }

        /// <summary>
        /// 标志初始值。
        /// </summary>
        public int Seed { get; set; }

        /// <summary>
        /// 标志增量。
        /// </summary>
        public int Increment { get; set; }
    }

    /// <summary>
    /// Columns is created in the constructor and has no setter, so callers add to the list rather
    /// than replace it.
    /// </summary>
    public class SqlIndex
    {
        public SqlIndex()
        {
            Columns = new List<SqlIndexColumn>();
        }

        public string Name { get; set; }

        /// <summary>
        /// 获取或设置一个值，该值指示是否唯一索引。
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is unique; otherwise, <c>false</c>.
        /// </value>
        public bool IsUnique { get; set; }

        public List<SqlIndexColumn> Columns { get; }
    }

    public class SqlIndexColumn
    {
        /// <summary>
        /// 获取或设置索引列的名称。
        /// </summary>
        /// <value>
        /// 索引列的名称。
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// 获取或设置一个值，该值指示索引是否降序排序。
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is desc; otherwise, <c>false</c>.
        /// </value>
        public bool IsDesc { get; set; }
    }

    /// <summary>
    /// Neither property has a default, so Columns stays null until assigned.
    /// </summary>
    public class SqlPrimaryKey
    {
        public string Name { get; set; }

        public string[] Columns { get; set; }
    }

    /// <summary>
    /// Has no constructor, so every property starts at its type default; IsNullable therefore
    /// starts false, unlike SqlColumn.Nullable.
    /// </summary>
    public class SqlSchemaColumn
    {
        public string TableName { get; set; }

        public string ColumnName { get; set; }

        public DType ColumnType { get; set; }

        public int Length { get; set; }

        public bool IsIdentity { get; set; }

        public bool IsKey { get; set; }

        public bool IsNullable { get; set; }

        public object DefValue { get; set; }

        public string Description { get; set; }

        public int Ordinal { get; set; }
    }

    /// <summary>
    /// Every enum here except Not also declares alias members that share a main member's value. For
    /// example, Union.All and Union.UnionAll are the same value and compare equal.
    /// </summary>
    public class SqlKeys
    {
        /// <summary>
        /// Distinct aliases Union because plain UNION removes duplicate rows, and All aliases
        /// UnionAll.
        /// </summary>
        public enum Union
        {
            Union,
            UnionAll,
            All = UnionAll,
            Distinct = Union
        }

        public enum Junction
        {
            And,
            Or,
            AND = And,
            OR = Or
        }

        /// <summary>
        /// Undefined is 0, so it is also the value of an unset Direction field.
        /// </summary>
        public enum Direction
        {
            Undefined,
            Asc,
            Desc,
            None = Undefined,
            ASC = Asc,
            DESC = Desc
        }

        /// <summary>
        /// OuterJoin aliases Full, so it means a full outer join, not a left one.
        /// </summary>
        public enum Join
        {
            Inner,
            Left,
            Right,
            Full,
            InnerJoin = Inner,
            OuterJoin = Full
        }

        public enum Not
        {
            Undefined,
            Not
        }

        /// <summary>
        /// Negated and compound forms such as NotIn or IsNotNull are their own members, not
        /// combinations of Not with another member.
        /// </summary>
        public enum DQL
        {
            AS,
            NULL,
            Not,
            Between,
            In,
            Exists,
            Like,
            NotBetween,
            NotIn,
            NotExists,
            NotLike,
            IsNull,
            IsNotNull,
            Case,
            When,
            Then,
            Else,
            End,
            And,
            On,
            ConstEqual,
            Not_Between = NotBetween,
            Not_In = NotIn,
            Not_Like = NotLike,
            Not_Exists = NotExists,
            Is_Null = IsNull,
            IsNot_Null = IsNotNull,
            Equal1 = ConstEqual,
            NOT_BETWEEN = NotBetween,
            NOT_IN = NotIn,
            NOT_LIKE = NotLike,
            NOT_EXISTS = NotExists,
            IS_NULL = IsNull,
            IS_NOT_NULL = IsNotNull,
            ALL_TRUE = ConstEqual,
            AND = And
        }

        /// <summary>
        /// Undefined is 0, and SelectQuery treats it as emitting no keyword at all.
        /// </summary>
        public enum Distinct
        {
            Undefined,
            All,
            Distinct,
            None = Undefined,
            ALL = All,
            DISTINCT = Distinct
        }

        /// <summary>
        /// Every member from MAX on is an alias of an earlier name. A new main member placed after
        /// them would take NEWID's value plus one and collide with the member that follows NewID,
        /// so new main members belong before MAX.
        /// </summary>
        public enum Functions
        {
            Max,
            Min,
            Avg,
            Sum,
            Count,
            Var,
            Varp,
            Stdev,
            Stdevp,
            Ascii,
            Char,
            Charindex,
            Left,
            Len,
            Lower,
            LTrim,
            NChar,
            Patindex,
            Replace,
            Replicate,
            Reverse,
            Right,
            Rtrim,
            Space,
            Str,
            Stuff,
            Substring,
            Unicode,
            Upper,
            Abs,
            Ceiling,
            Floor,
            Round,
            Sign,
            DateAdd,
            DateDiff,
            DateName,
            DatePart,
            GetDate,
            GetUtcDate,
            Day,
            Month,
            Year,
            Cast,
            Convert,
            IsNull,
            IsDate,
            IsNumeric,
            NewID,
            GroupConcat,
            JsonArray,
            JsonObject,
            JsonExtract,
            JsonContains,
            REPEAT,
            STDDEV,
            STATISTIC_SAMP,
            STATISTIC_POP,
            CURRENT,
            CherkObject,
            Property,
            Identity,
            ObjectId,
            MAX = Max,
            MIN = Min,
            AVG = Avg,
            SUM = Sum,
            COUNT = Count,
            VarP = Varp,
            STDEV = Stdev,
            StDev = Stdev,
            StDevp = Stdevp,
            ASCII = Ascii,
            CHAR = Char,
            CHARINDEX = Charindex,
            LEFT = Left,
            LEN = Len,
            LOWER = Lower,
            LTRIM = LTrim,
            NCHAR = NChar,
            PATINDEX = Patindex,
            REPLACE = Replace,
            REVERSE = Reverse,
            RIGHT = Right,
            RTRIM = Rtrim,
            SPACE = Space,
            STUFF = Stuff,
            SUBSTRING = Substring,
            UNICODE = Unicode,
            UPPER = Upper,
            ABS = Abs,
            CEILING = Ceiling,
            FLOOR = Floor,
            SIGN = Sign,
            GETUTCDATE = GetUtcDate,
            DAY = Day,
            MONTH = Month,
            YEAR = Year,
            ISNULL = IsNull,
            ISNUMERIC = IsNumeric,
            NEWID = NewID
        }
    }

    /// <summary>
    /// Groups failing SQL fragments by error code. Each code keeps its fragments in insertion
    /// order, duplicates included.
    /// </summary>
    public class SqlParserError
    {
        private Dictionary<SqlParserErrorCode, List<string>> dictErrs;
        public SqlParserError()
        {
            dictErrs= new Dictionary<SqlParserErrorCode, List<string>>();
        }
        /// <summary>
        /// The list for a code is created the first time that code is added.
        /// </summary>
        public void Add(SqlParserErrorCode code, string errSql)
        {
            if(!dictErrs.ContainsKey(code)) dictErrs.Add(code, new List<string>());
            dictErrs[code].Add(errSql);
        }
        /// <summary>
        /// Returns a new array on each call, and a code never added gives an empty array, not null.
        /// </summary>
        public string[] GetErrSqls(SqlParserErrorCode code)
        {
            if (dictErrs.ContainsKey(code))
            {
                return dictErrs[code].ToArray();
            }
            return new string[] { };
        }
    }

    /// <summary>
    /// Settings supplied by the caller. FindOrCreate checks these Parameters before its own,
    /// LikeMode defaults to Start and UseVirtual to false.
    /// </summary>
    public class SqlParserInput
    {
        public SqlParserInput()
        {
            Parameters = new QueryParameters();
            LikeMode = LikeMode.Start;
            UseVirtual = false;
        }

        public QueryParameters Parameters { get; }

        public LikeMode LikeMode { get; set; }

        public bool UseVirtual { get; set; }
    }

    public class SqlParserOutput
    {
        /// <summary>
        /// Alias map local to this scope, keyed by the upper-cased alias.
        /// </summary>
        private Hashtable hashTables;
        /// <summary>
        /// Tables added in this scope only, and the name and column lookups search just these.
        /// </summary>
        private List<ITable> listTables;
        /// <summary>
        /// Passed by reference to every child scope, so Tables lists the tables of every scope
        /// built from the same root.
        /// </summary>
        private List<ITable> listAllTables;
        public SqlParserOutput()
        {
            hashTables = new Hashtable();
            listTables = new List<ITable>();
            listAllTables = new List<ITable>();

            Parent = null;
            Parameters = new QueryParameters();
            Error = new SqlParserError();
        }

        /// <summary>
        /// Starts an empty alias map and local table list but shares Parameters, Error and the
        /// all-tables list with the parent. The parent must not be null, because its members are
        /// read immediately.
        /// </summary>
        public SqlParserOutput(SqlParserOutput parent)
        {
            hashTables = new Hashtable();
            listTables = new List<ITable>();
            this.Parent = parent;
            Parameters = parent.Parameters;
            Error = parent.Error;
            listAllTables = parent.listAllTables;
        }

        public QueryParameters Parameters { get; }
        public SqlParserOutput Parent { get; }

        public SqlParserError Error { get; }

        /// <summary>
        /// Looks in the caller's input parameters first, then in parameters this output already
        /// created, which are shared across scopes. Otherwise it creates and registers a
        /// String-typed ValueParameter, so a repeated name returns that same object.
        /// </summary>
        public IParameter FindOrCreate(SqlParserInput input, string paramName)
        {
            if (input.Parameters.Exists(paramName))
            {
                return input.Parameters[paramName];
            }
            else if (Parameters.Exists(paramName))
            {
                return Parameters[paramName];
            }
            else
            {
                ValueParameter p = new ValueParameter(paramName, VType.String);
                Parameters.Add(p);
                return p;
            }
        }

        public ITable[] Tables
        {
            get
            {
                return listAllTables.ToArray();
            }
        }

        /// <summary>
        /// Every table joins both lists, but only tables with a non-empty alias enter the map.
        /// Aliases are compared by upper-casing, so 'a' and 'A' collide and the second one throws
        /// WarnException. By the time that throw happens, the table has already been added to both
        /// lists.
        /// </summary>
        public void AddTable(ITable table)
        {
            listTables.Add(table);
            listAllTables.Add(table);
            if (!table.Alias.IsEmpty())
            {
                string txt = table.Alias.ToUpper();
                if (hashTables.ContainsKey(txt)) throw new WarnException(1050004, string.Format(R.G(105006001, ""), table.Alias));
                hashTables.Add(txt, table);
            }
        }

        /// <summary>
        /// The alias must not be null, since ToUpper is called on it, and a miss returns null.
        /// </summary>
        public ITable GetTable(string alias)
        {
            string upper = alias.ToUpper();
            if (hashTables.ContainsKey(upper)) return hashTables[upper] as ITable;
            return null;
        }

        /// <summary>
        /// Only unaliased tables match by name, so once a table has an alias it can be found only
        /// through GetTable. Names are checked only for DbTable and VirtualTable, other table kinds
        /// are skipped, and the first match in insertion order wins.
        /// </summary>
        public ITable GetTableByName(string tableName)
        {
            foreach (ITable table in listTables)
            {
                if (table.Alias.IsEmpty())
                {
                    if (table is DbTable)
                    {
                        if (tableName.IsEqual((table as DbTable).Name)) return table;
                    }
                    if (table is VirtualTable)
                    {
                        if (tableName.IsEqual((table as VirtualTable).Name)) return table;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Counts the local tables that contain the column and keeps the first. If none does, it
        /// falls back to the first VirtualTable or FuncTable in the scope. More than one containing
        /// table throws because the bare name is ambiguous. For example, t1 and t2 both containing
        /// Id give i = 2 and throw; only t2 containing it returns t2; neither containing it, with a
        /// FuncTable present, returns that FuncTable.
        /// </summary>
        public ITable GetMatchTable(string column)
        {
            int i = 0;
            ITable ret = null;
            foreach (ITable table in listTables)
            {
                if (table.Contains(column))
                {
                    if (i == 0) ret = table;
                    i++;
                }
            }
            if (i == 0)
            {
                foreach (ITable table in listTables)
                {
                    if (table is VirtualTable || table is FuncTable)
                    {
                        ret = table;
                        i++;
                        break;
                    }
                }
            }
            if (i > 1) throw new WarnException(1050006, string.Format(R.G(105006003, ""), column));
            return ret;
        }

        /// <summary>
        /// 在表中查找列
        /// </summary>
        public IColumn GetColumn(string tableAlias, string column)
        {
            var (table, col) = GetColumn2(tableAlias, column);
            if (table == null) this.Error.Add(SqlParserErrorCode.TableNotFound, tableAlias + "." + column);
            else
            {
                if (col == null) this.Error.Add(SqlParserErrorCode.FieldNotFound, tableAlias + "." + column);
                if (col is ValueColumn && (col as ValueColumn).Value == null) this.Error.Add(SqlParserErrorCode.FieldNotFound, tableAlias + "." + column);
            }
            return col;
        }

        /// <summary>
        /// 查找列
        /// </summary>
        public (ITable table, IColumn col) GetColumn2(string tableAlias, string column)
        {
            ITable table = GetTable(tableAlias);
            if (table != null) return (table, table[column]);
            table = GetTableByName(tableAlias);
            if (table != null)
            {
                if (table.Contains(column))
                {
                    return (table, (table[column] as DbColumn).Owner());
                }
                else return (table, ValueColumn.NULL);
            }
            //往上找
            else
            {
                bool isFind = false;
                IColumn _column = default;
                for (var p = Parent; p != null && !isFind; p = p.Parent)
                {
                    table = p.GetTable(tableAlias);
                    if (table != null)
                    {
                        isFind = true;
                        _column = table[column];
                    }
                    else
                    {
                        table = p.GetTableByName(tableAlias);
                        if (table != null)
                        {
                            isFind = true;
                            if (table.Contains(column))
                            {
                                _column = (table[column] as DbColumn).Owner();
                            }
                            else _column = ValueColumn.NULL;
                        }
                    }
                }
                return (isFind ? (table, _column) : (null, ValueColumn.NULL));
            }
        }

        /// <summary>
        /// The unqualified counterpart of GetColumn(tableAlias, column), recording errors under the
        /// bare column name.
        /// </summary>
        public IColumn GetColumn(string column)
        {
            var (table, col) = GetColumn2(column);
            if (table == null) this.Error.Add(SqlParserErrorCode.TableNotFound, column);
            else
            {
                if (col == null) this.Error.Add(SqlParserErrorCode.FieldNotFound, column);
                if (col is ValueColumn && (col as ValueColumn).Value == null) this.Error.Add(SqlParserErrorCode.FieldNotFound, column);
            }
            return col;
        }

        /// <summary>
        /// Uses GetMatchTable in this scope, then in each ancestor from nearest to farthest, so an
        /// ambiguity in any scope searched throws. A fallback VirtualTable or FuncTable counts as a
        /// match, so the search stops at the first scope that has one even if it lacks the column.
        /// </summary>
        public (ITable table, IColumn col) GetColumn2(string column)
        {
            ITable table = GetMatchTable(column);
            if (table != null) return (table, table[column]);
            else
            {
                bool isFind = false;
                IColumn _column = default;
                for (var p = Parent; p != null && !isFind; p = p.Parent)
                {
                    table = p.GetMatchTable(column);
                    if (table != null)
                    {
                        isFind = true;
                        _column = table[column];
                    }
                }
                return (isFind ? (table, _column) : (null, ValueColumn.NULL));
            }
        }
    }

    /// <summary>
    /// Returns Sql verbatim and ignores both the parameter collection and the formatter, so no
    /// parameter is added.
    /// </summary>
    [System.Serializable]
    public class SqlRawString : ISqlComponent
    {
        public SqlRawString(string sql)
        {
            Sql = sql;
        }

        public string Sql { get; }

        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            return this.Sql;
        }
    }

    /// <summary>
    /// A null Size or Scale means it was not given, and fmt.ToTypeSql produces the final text.
    /// </summary>
    [System.Serializable]
    public class SqlType : ISqlComponent
    {
        public SqlType(DType type, int? size, int? scale)
        {
            Type = type;
            Size = size;
            Scale = scale;
        }

        public DType Type { get; }

        public int? Size { get; }

        public int? Scale { get; }

        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            return fmt.ToTypeSql(parameters, this);
        }

        /// <summary>
        /// The shared instances below carry no size. They are plain static fields, so reassigning
        /// one affects every later use.
        /// </summary>
        public static SqlType Int = new SqlType(DType.Int, null, null);

        public static SqlType TinyInt = new SqlType(DType.TinyInt, null, null);

        public static SqlType SmallInt = new SqlType(DType.SmallInt, null, null);

        public static SqlType BigInt = new SqlType(DType.BigInt, null, null);

        public static SqlType Char = new SqlType(DType.Char, null, null);

        public static SqlType NChar = new SqlType(DType.NChar, null, null);

        public static SqlType VarChar = new SqlType(DType.VarChar, null, null);

        public static SqlType NVarChar = new SqlType(DType.NVarChar, null, null);

        public static SqlType Text = new SqlType(DType.Text, null, null);

        public static SqlType NText = new SqlType(DType.NText, null, null);

        public static SqlType Decimal = new SqlType(DType.Decimal, null, null);

        /// <summary>
        /// Only Size is set, and Scale stays null.
        /// </summary>
        public static SqlType GetDecimal(int size)
        {
            return new SqlType(DType.Decimal, size, null);
        }

        public static SqlType GetDecimal(int size, int scale)
        {
            return new SqlType(DType.Decimal, size, scale);
        }

        public static SqlType GetChar(int size)
        {
            return new SqlType(DType.Char, size, null);
        }

        public static SqlType GetNChar(int size)
        {
            return new SqlType(DType.NChar, size, null);
        }

        public static SqlType GetVarChar(int size)
        {
            return new SqlType(DType.VarChar, size, null);
        }

        public static SqlType GetNVarChar(int size)
        {
            return new SqlType(DType.NVarChar, size, null);
        }

        public static SqlType DateTime = new SqlType(DType.DateTime, null, null);

        public static SqlType VarBinary = new SqlType(DType.VarBinary, null, null);

        public static SqlType GetVarBinary(int size)
        {
            return new SqlType(DType.VarBinary, size, null);
        }

        public static SqlType Image = new SqlType(DType.Image, null, null);
    }

    public static class SqlUtils
    {
        /// <summary>
        /// Returns the alias when it is not blank; a blank alias gives origName instead.
        /// </summary>
        public static string CalcNewColName(string alias, string origName)
        {
            if (!alias.IsBlank())
            {
                return alias;
            }
            else return origName;
        }

        /// <summary>
        /// Requires a non-blank alias and throws WarnException otherwise.
        /// </summary>
        public static string CalcNewColName(string alias)
        {
            if (alias.IsBlank()) throw new WarnException(1050001, R.G(105002001, ""));
            return alias;
        }

        /// <summary>
        /// Null is unavailable, an ISqlAvailable reports its own Available flag, and any other
        /// non-null value counts as available.
        /// </summary>
        public static bool IsAvailable(object value)
        {
            if (value.IsNotNull())
            {
                if (value is ISqlAvailable)
                {
                    return (value as ISqlAvailable).Available;
                }
                else return true;
            }
            return false;
        }

        /// <summary>
        /// A null or empty array gives false. After the first available value, IsAvailable is no
        /// longer called, but the loop still runs to the end.
        /// </summary>
        public static bool AnyAvailable(params object[] listValues)
        {
            if (ArrayExternsions.IsNotEmpty(listValues))
            {
                bool rs = false;
                foreach (object value in listValues)
                {
                    if (!rs) rs = IsAvailable(value);
                }
                return rs;
            }
            return false;
        }

        /// <summary>
        /// A null or empty array gives false rather than true. After the first unavailable value no
        /// further checks run. For example, (1, null) gives false and (1, 2) gives true.
        /// </summary>
        public static bool AllAvailable(params object[] listValues)
        {
            if (ArrayExternsions.IsNotEmpty(listValues))
            {
                bool rs = true;
                foreach (object value in listValues)
                {
                    if (rs) rs = IsAvailable(value);
                }
                return rs;
            }
            return false;
        }

        public static bool IsColumn(object value)
        {
            if (value.IsNotNull())
            {
                return value is IColumn;
            }
            return false;
        }

        /// <summary>
        /// Returns the Track of the first IColumn among the arguments, skipping nulls and
        /// non-columns, or ColumnTrack.Empty when there is none. The array itself must not be null.
        /// </summary>
        public static ColumnTrack CalcColumnTrack(params object[] listValues)
        {
            foreach (object value in listValues)
            {
                if (IsColumn(value))
                {
                    return (value as IColumn).Track;
                }
            }
            return ColumnTrack.Empty;
        }

        /// <summary>
        /// Maps the value type to a database type, and for strings and byte arrays also chooses by
        /// length. A 4000-character string becomes NVarChar while 4001 characters become NText; an
        /// 8000-byte array becomes VarBinary while 8001 bytes become Image. The casts throw
        /// InvalidCastException when paramValue's runtime type does not fit vType, and a VType
        /// without a case throws WarnException.
        /// </summary>
        public static DbParameter ToParameter(string paramName, VType vType, object paramValue)
        {
            switch (vType)
            {
                case VType.Int:
                    return new DbParameter(paramName, DType.Int, paramValue);
                case VType.TinyInt:
                    return new DbParameter(paramName, DType.TinyInt, paramValue);
                case VType.SmallInt:
                    return new DbParameter(paramName, DType.SmallInt, paramValue);
                case VType.BigInt:
                    return new DbParameter(paramName, DType.BigInt, paramValue);
                case VType.Decimal:
                    return new DbParameter(paramName, DType.Decimal, paramValue);
                case VType.DateTime:
                    return new DbParameter(paramName, DType.DateTime, paramValue);
                case VType.String:
                    string strVal = (string)paramValue;
                    if (!strVal.IsEmpty())
                    {
                        if (strVal.Length <= 4000)
                        {
                            return new DbParameter(paramName, DType.NVarChar, strVal);
                        }
                        else return new DbParameter(paramName, DType.NText, strVal);
                    }
                    // Strings for which IsEmpty is true stay NVarChar whatever their length check
                    // would have given.
                    return new DbParameter(paramName, DType.NVarChar, strVal);
                case VType.Bin:
                    byte[] binVal = (byte[])paramValue;
                    if (binVal != null)
                    {
                        if (binVal.Length <= 8000)
                        {
                            return new DbParameter(paramName, DType.VarBinary, binVal);
                        }
                        return new DbParameter(paramName, DType.Image, binVal);
                    }
                    return new DbParameter(paramName, DType.VarBinary, binVal);
                case VType.Unknown:
                    return new DbParameter(paramName, DType.Unknown, paramValue);
            }
            throw new WarnException(1020001, string.Format(R.G(102001001, ""), vType));
        }
    }

    /// <summary>
    /// Holds Prefix and Suffix string lists plus a nesting counter. Each Locked call must be paired
    /// with one Unlocked, and IsLocked stays true until every Locked call has been undone; for
    /// example, two Locked calls and one Unlocked still leave it locked.
    /// </summary>
    [System.Serializable]
    public class SqlAdditional
    {
        /// <summary>
        /// Unlocked has no floor, so an unmatched call drives the counter negative and IsLocked
        /// reads false.
        /// </summary>
        private int locked = 0;

        public SqlAdditional()
        {
            Prefix = new List<string>();
            Suffix = new List<string>();
        }

        public List<string> Prefix { get; private set; }

        public List<string> Suffix { get; private set; }

        public bool IsLocked => locked > 0;

        public void Locked()
        {
            locked++;
        }

        public void Unlocked()
        {
            locked--;
        }
    }

    /// <summary>
    /// String pieces that query builders fill and formatters read, with every array null until
    /// assigned.
    /// </summary>
    [System.Serializable]
    public class SqlBaseQuery
    {
        public string[] From { get; set; }

        public string[] Join { get; set; }

        public string[] Where { get; set; }

        public string[] FromWithHints { get; set; }

        public string[] JoinWithHints { get; set; }
    }

    /// <summary>
    /// Pairs already-rendered column text with a single rendered value string.
    /// </summary>
    public class SqlColumnValue
    {
        public SqlColumnValue(string column, string value)
        {
            Column = column;
            Value = value;
        }

        public string Column { get; }

        public string Value { get; }
    }

    public class SqlColumnValues
    {
        public SqlColumnValues(string column, string[] values)
        {
            Column = column;
            Values = values;
        }

        public string Column { get; }

        public string[] Values { get; }
    }

    /// <summary>
    /// Target table text and WHERE fragments, both null until set.
    /// </summary>
    [System.Serializable]
    public class SqlDbDelete
    {
        public string Table { get; set; }

        public string[] Where { get; set; }
    }
}
