/*
 * Has three lock levels, None, Share and Update, and every other member is an alias of one of
 * them, so ExclusiveLock equals Update.
 */
namespace Push.Data.Query
{
    /// <summary>
    /// 锁定类型
    /// </summary>
    public enum LockMode
    {
        None,
        Share,
        Update,
        Serializable = Share,
        Updlock = Update,
        NoLock = None,
        ShareLock = Share,
        UpdateLock = Update,
        ExclusiveLock = Update,
        NONE = None,
        READ = Share
    }
}
