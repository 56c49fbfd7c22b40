/*
 * Error codes for SQL parsing. The first ten members are distinct values, and every later member
 * is an alternative name assigned one of them. Comparisons by value therefore treat an alias and
 * its target as the same code, so ExistCrossJoin equals SqlJoinNoOn and Select_Column_NotInTable
 * equals TableNotFound.
 */
namespace Push.Data.Query
{
    ///<summary>
    /// SQL解析器错误代码
    ///</summary>
    public enum SqlParserErrorCode
    {
        SqlJoinNoOn,
        SqlNoField,
        SqlNoTop1FQ,
        CondSameField,
        CondDiffType,
        CondAlwaysYN,
        TableNotFound,
        FieldNotFound,
        NullCond,
        OtherError,
        JoinNoOn = SqlJoinNoOn,
        ExistCrossJoin = SqlJoinNoOn,
        ALLColumn = SqlNoField,
        Select_Column = SqlNoField,
        WrongSelectionColumn = SqlNoTop1FQ,
        SELECTTOP1WARNING = SqlNoTop1FQ,
        JudgeColumnFieldWrong = CondSameField,
        CRITERIONISALLWAYS = CondSameField,
        JudgeColumnFieldTypeWrong = CondDiffType,
        CRITERIONTYPISNOTSAME = CondDiffType,
        ConstantComparisonWrong = CondAlwaysYN,
        CRITERIONISCONSTANT = CondAlwaysYN,
        TheNullIsWrong = NullCond,
        CRITERIONISNULL = NullCond,
        Select_Column_NotInTable = TableNotFound
    }
}
