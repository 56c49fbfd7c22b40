namespace Push.Data.Server {
  /// <summary>
  /// 查找符
  /// </summary>
  public class FindKey {
    private FindKey() { }

    /// <summary>
    /// 主键
    /// </summary>
    public PrimaryKey Key { get; set; }

    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static FindKey Build(PrimaryKey key) {
      return new FindKey { Key = key };
    }
    /// <summary>
    /// 隐式转换
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static implicit operator FindKey(PrimaryKey key) {
      return new FindKey { Key = key };
    }
  }

}
