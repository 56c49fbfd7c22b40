namespace Push.Data.Server {
  /// <summary>
  /// 查找项
  /// </summary>
  public class FindOptions {
    /// <summary>
    /// 用途
    /// </summary>
    public FindPurpose Purpose { get; set; }

    /// <summary>
    /// 意图
    /// </summary>
    public DbIntention Intention { get; set; }

    /// <summary>
    /// 是否跳过扩展字段
    /// </summary>
    public bool SkipExFields { get; set; }

    /// <summary>
    /// 是否请跳过动态字段
    /// </summary>
    public bool SkipDyFields { get; set; }

    /// <summary>
    /// 默认的查询条件
    /// </summary>
    public static FindOptions Default = new FindOptions {
      Purpose = FindPurpose.Default,
      Intention = DbIntention.ReadWrite,
      SkipExFields = false,
      SkipDyFields = false
    };

    /// <summary>
    /// 为共享查找项
    /// </summary>
    /// <param name="skipExFields"></param>
    /// <param name="skipDyFields"></param>
    /// <returns></returns>
    public static FindOptions ForShare(bool skipExFields = false, bool skipDyFields = false) {
      return new FindOptions {
        Purpose = FindPurpose.Share,
        Intention = DbIntention.ReadWrite,
        SkipExFields = skipExFields,
        SkipDyFields = skipDyFields
      };
    }

    /// <summary>
    /// 为更新构造查找项
    /// </summary>
    /// <param name="skipExFields"></param>
    /// <param name="skipDyFields"></param>
    /// <returns></returns>
    public static FindOptions ForUpdate(bool skipExFields = false, bool skipDyFields = false) {
      return new FindOptions {
        Purpose = FindPurpose.Update,
        Intention = DbIntention.ReadWrite,
        SkipExFields = skipExFields,
        SkipDyFields = skipDyFields
      };
    }

    /// <summary>
    /// 为查询构造查找项
    /// </summary>
    /// <param name="skipExFields"></param>
    /// <param name="skipDyFields"></param>
    /// <returns></returns>
    public static FindOptions ForQuery(bool skipExFields = false, bool skipDyFields = false) {
      return new FindOptions {
        Purpose = FindPurpose.Query,
        Intention = DbIntention.ReadOnly,
        SkipExFields = skipExFields,
        SkipDyFields = skipDyFields
      };
    }
  }

}
