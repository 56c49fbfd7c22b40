using Push.Data.Query;

namespace Push.Data.Server {
  /// <summary>
  /// 查询参数
  /// </summary>
  public class FindPa {
    private FindPa() { }

    /// <summary>
    /// 排序
    /// </summary>
    public Order[] Orders { get; set; }

    /// <summary>
    /// 查询条件
    /// </summary>
    public ICriterion[] Criterias { get; set; }

    /// <summary>
    /// 构造
    /// </summary>
    /// <returns></returns>
    public static FindPa Build() {
      return new FindPa { Orders = new Order[] { }, Criterias = new ICriterion[] { } };
    }

    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="criterias"></param>
    /// <returns></returns>
    public static FindPa Build(params ICriterion[] criterias) {
      return new FindPa { Orders = new Order[] { }, Criterias = criterias };
    }

    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="orders"></param>
    /// <param name="criterias"></param>
    /// <returns></returns>
    public static FindPa Build(Order[] orders, params ICriterion[] criterias) {
      return new FindPa { Orders = orders, Criterias = criterias };
    }
    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="criterias"></param>
    /// <returns></returns>
    public static implicit operator FindPa(ICriterion[] criterias) {
      return new FindPa { Orders = new Order[] { }, Criterias = criterias };
    }
  }

}
