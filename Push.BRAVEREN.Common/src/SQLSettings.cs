using Push.Data.Query;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// SQL参数设定
    /// </summary>
    public class SQLSettings
    {
        /// <summary>
        /// 创建SQLSettings
        /// </summary>
        public SQLSettings()
        {
            ConfigKey = "Default";
            Syntax = SQLSyntax.MSSQL;
            Parameters = new QueryParameters();
            LikeMode = LikeMode.StartsWith;
            UseVirtual = false;
            UseSysParams = true;
            UseLimit = false;
        }

        /// <summary>
        /// 数据库连接参数
        /// </summary>
        public string ConfigKey { get; set; }

        /// <summary>
        /// SQL语法
        /// </summary>
        public SQLSyntax Syntax { get; set; }

        /// <summary>
        /// 请求的文本
        /// </summary>
        public string SqlText { get; set; }

        /// <summary>
        /// 变量参数集
        /// </summary>
        public Push.Data.Query.QueryParameters Parameters { get; set; }

        /// <summary>
        /// 匹配模式
        /// </summary>
        public LikeMode LikeMode { get; set; }

        /// <summary>
        /// 使用模拟表
        /// </summary>
        public bool UseVirtual { get; set; }

        /// <summary>
        /// 使用系统变量
        /// </summary>
        public bool UseSysParams { get; set; }

        /// <summary>
        /// 从第几笔资料开始
        /// </summary>
        /// <param name="start"></param>
        /// <param name="limit"></param>
        public void SetLimit(int start, int limit)
        {
            this.UseLimit = true;
            this.Start = start;
            this.Limit = limit;
        }

        /// <summary>
        /// 限制返回前几笔资料
        /// </summary>
        /// <param name="top"></param>
        public void SetTop(int top)
        {
            this.UseLimit = true;
            this.Start = 0;
            this.Limit = top;
        }

        /// <summary>
        /// 是否启用限制笔数
        /// </summary>
        public bool UseLimit { get; set; }
        /// <summary>
        /// 起始笔数
        /// </summary>
        public int Start { get; set; }
        /// <summary>
        /// 限制笔数
        /// </summary>
        public int Limit { get; set; }

    }
}
