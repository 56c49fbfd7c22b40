namespace Push.BRAVEREN
{
    /// <summary>
    /// 产品信息
    /// </summary>
    public class Dravelio
    {
        /// <summary>
        /// 产品编号
        /// </summary>
        public static readonly string ProductID = "Push.BRAVEREN";

        /// <summary>
        /// 产品名称
        /// </summary>
        public static readonly string ProductName = "普实AIO8套件";

        /// <summary>
        /// 公司名称
        /// </summary>
        public static readonly string Company = "苏州市普实软件有限公司";

        /// <summary>
        /// 公司地址
        /// </summary>
        public static readonly string Address = "示例市示例区示例大道100号示例园A101";

        /// <summary>
        /// 版权
        /// </summary>
        public static readonly string Copyright = "版权所有 ©2020 苏州市普实软件有限公司";

        /// <summary>
        /// 数据库版本
        /// <para>2020 + xxx</para>
        /// </summary>
        public static readonly string DbVersion = "2020017";

        /// <summary>
        /// 版本号
        /// <para>xxx.x.xx.xxx</para>
        /// </summary>
        public static readonly string AppVersion = "8.0.20.017";

        /// <summary>
        /// 发布日期
        /// </summary>
        public static readonly System.DateTime PublishDate = new System.DateTime(2020, 11, 2, 17, 3, 16);

    }
}
