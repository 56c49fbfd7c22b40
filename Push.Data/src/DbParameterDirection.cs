/*
 * Parameter directions; Return is an alias with ReturnValue's value, 6.
 */
namespace Push.Data
{
    /// <summary>
    /// 传输类型
    /// </summary>
    public enum DbParameterDirection
    {
        Input = 1,
        Output = 2,
        InputOutput = 3,
        ReturnValue = 6,
        Return = ReturnValue
    }
}
