/*
 * Contract for data objects held in versioned containers, with lock and unlock hooks and a sort
 * position that VConfig sets on Add.
 */
namespace Push.Core
{
    /// <summary>
    /// 基本数据对象接口。
    /// <para>这些这类对象受[数据版本控制]管理，对象内不能保存开销很大的对象。</para>
    /// </summary>
    public interface IConfig
    {
        void Locked();

        void UnLocked();

        int SortIndex { get; set; } 
    }
}
