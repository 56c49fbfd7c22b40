/*
 * Base for lockable configuration objects. Subclasses route property writes through TryUpdate,
 * which throws a WarnException naming the concrete type once IsLocked is true. The IConfig Locked
 * and UnLocked methods toggle that flag through the overridable SetLocked.
 */
using System;

namespace Push.Core
{
    /// <summary>
    /// 配置项基类
    /// </summary>
    [Serializable]
    public class BaseConfig : IConfig
    {
        public BaseConfig()
        {
            IsLocked = false;
        }

        protected void TryUpdate(Action action)
        {
            if (IsLocked)
                throw new WarnException(1090010, string.Format(R.G(109004001, ""), this.GetType().Name));

            // The lock check comes first, so even a null action throws on a locked object.
            if (action == null)
                return;

            action();
        }

        #region ----IConfig接口----

        void IConfig.Locked()
        {
            SetLocked(true);
        }

        void IConfig.UnLocked()
        {
            SetLocked(false);
        }

        protected bool IsLocked
        {
            get;
            set;
        }

        protected virtual void SetLocked(bool isLocked)
        {
            IsLocked = isLocked;
        }
        #endregion

        #region ----其他属性----
        /// <summary>
        /// 排序号
        /// </summary>
        public int SortIndex
        {
            // Plain auto-property not guarded by TryUpdate, so it stays writable while locked.
            get;
            set;
        }
        #endregion
    }
}
