/*
 * A plain holder for server, user and password strings, with no behavior of its own.
 */
namespace Push.Export
{
    /// <summary>
    /// MySql设置信息
    /// </summary>
    public class MySqlSetInfo
    {
        public string DbServer { get; set; }

        public string DbUser { get; set; }

        public string DbPassword { get; set; }
    }
}
