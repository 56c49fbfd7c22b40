/*
 * Query descriptors handed to finders. ByCriterias carries sort orders and criteria, and ByKey
 * carries a primary key. Both extend ByFields, which carries an optional list of result fields.
 * The private constructors mean instances come only from the static Build factories. The overloads
 * differ in what they leave unset: some fill Orders or Criterias with empty arrays, and others
 * store what is passed or leave them null.
 */
namespace Push.Data.Server
{
    using Push.Data.Query;

    /// <summary>
    /// 根据条件查询
    /// </summary>
    public class ByCriterias : ByFields
    {
        /// <summary>
        /// The private constructor forces creation through the Build overloads.
        /// </summary>
        private ByCriterias()
        {
        }
        /// <summary>
        /// 建立一个查询条件，可以和无
        /// </summary>
        /// <returns>结果</returns>
        public static ByCriterias Build()
        {
            ByCriterias parent = new ByCriterias();
            // Empty arrays rather than null, so code that loops over Orders and Criterias sees
            // zero items.
            parent.Orders = new Order[0];
            parent.Criterias = new ICriterion[0];
            return parent;
        }
        /// <summary>
        /// 建立一个查询条件，可以和无
        /// </summary>
        /// <param name="criterias">标准数组</param>
        /// <returns>结果</returns>
        public static ByCriterias Build(params ICriterion[] criterias)
        {
            ByCriterias parent = new ByCriterias();
            parent.Orders = new Order[0];
            // Calling with no arguments yields an empty params array. An explicit null argument is
            // stored as null.
            parent.Criterias = criterias;
            return parent;
        }
        /// <summary>
        /// 建立一个查询条件，可以和无
        /// </summary>
        /// <param name="orders">排序数组</param>
        /// <param name="criterias">标准数组</param>
        /// <returns>结果</returns>
        public static ByCriterias Build(Order[] orders, params ICriterion[] criterias)
        {
            // Both arrays are stored as passed, with no defaulting. A null orders argument leaves
            // Orders null.
            return new ByCriterias()
            {
                Orders = orders,
                Criterias = criterias,
            };
        }
        /// <summary>
        /// 建立一个查询条件，可以和无
        /// </summary>
        /// <param name="byFields">包含结果集字段的类型</param>
        /// <returns>结果</returns>
        public static ByCriterias Build(IByFields byFields)
        {
            // Only Fields is set, so Orders and Criterias stay null, unlike the other overloads.
            return new ByCriterias()
            {
                Fields = byFields.Fields,
            };
        }
        /// <summary>
        /// 建立一个查询条件，可以和无
        /// </summary>
        /// <param name="byFields">包含结果集字段的类型</param>
        /// <param name="criterias">标准数组</param>
        /// <returns>结果</returns>
        public static ByCriterias Build(IByFields byFields, params ICriterion[] criterias)
        {
            ByCriterias parent = new ByCriterias();
            parent.Orders = new Order[0];
            parent.Criterias = criterias;
            // Fields is read from byFields, so a null byFields throws NullReferenceException.
            parent.Fields = byFields.Fields;
            return parent;
        }
        /// <summary>
        /// 建立一个查询条件，可以和无
        /// </summary>
        /// <param name="byFields">包含结果集字段的类型</param>
        /// <param name="orders">排序数组</param>
        /// <param name="criterias">标准数组</param>
        /// <returns>结果</returns>
        public static ByCriterias Build(IByFields byFields, Order[] orders, params ICriterion[] criterias)
        {
            // Stores the arrays as passed, together with the field list from byFields.
            return new ByCriterias()
            {
                Orders = orders,
                Criterias = criterias,
                Fields = byFields.Fields,
            };
        }
        /// <summary>
        /// 排序
        /// </summary>
        public Order[] Orders { get; set; }
        /// <summary>
        /// 查询标准
        /// </summary>
        public ICriterion[] Criterias { get; set; }
    }
    /// <summary>
    /// 根据主键查询
    /// </summary>
    public class ByKey : ByFields
    {
        /// <summary>
        /// The private constructor limits creation to the Build overloads.
        /// </summary>
        private ByKey()
        {
        }
        /// <summary>
        /// 建立一个查询条件，可以和无
        /// </summary>
        /// <param name="key">主键</param>
        /// <returns>结果</returns>
        public static ByKey Build(PrimaryKey key)
        {
            // The key is stored as given and not normalized against the table's key columns.
            return new ByKey()
            {
                Key = key,
            };
        }
        /// <summary>
        /// 建立一个查询条件，可以和无
        /// </summary>
        /// <param name="byFields">包含结果集字段的类型</param>
        /// <param name="key">主键</param>
        /// <returns>结果</returns>
        public static ByKey Build(IByFields byFields, PrimaryKey key)
        {
            // Combines the key with the result field list taken from byFields.
            return new ByKey()
            {
                Key = key,
                Fields = byFields.Fields,
            };
        }
        /// <summary>
        /// 主键
        /// </summary>
        public PrimaryKey Key { get; set; }
    }
}
