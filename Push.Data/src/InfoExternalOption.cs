using System;

namespace Push.Data
{
    /// <summary>
    /// 克隆设置类
    /// </summary>
    public class CloneSettings
    {
        public CloneSettings()
        {
            UseDD = true;
            ApplyDetails = true;
            CopyCustProps = true;
        }

        /// <summary>
        /// 是否启用 DD
        /// </summary>
        public bool UseDD
        {
            get;
            set;
        }

        /// <summary>
        /// 是否应用细节赋值（包括间接赋值）
        /// </summary>
        public bool ApplyDetails
        {
            get;
            set;
        }

        /// <summary>
        /// 是否复制自定义属性
        /// </summary>
        public bool CopyCustProps
        {
            get;
            set;
        }

        /// <summary>
        /// 默认的克隆选项
        /// </summary>
        public static CloneSettings Default
        {
            get
            {
                return new CloneSettings();
            }
        }
        
        /// <summary>
        /// 不启用 DD 的克隆选项
        /// </summary>
        public static CloneSettings All
        {
            get
            {
                return new CloneSettings { UseDD = false };
            }
        }
    }
    
    /// <summary>
    /// 附属属性列的设置对象
    /// <para>用于应用到数据对象</para>
    /// </summary>
    [Serializable]
    public class ExtraSettings
    {
        public string PropName
        {
            get;
            set;
        }

        public object PropValue
        {
            get;
            set;
        }

        /// <summary>
        /// PropValue 是否有被修改
        /// </summary>
        public bool IsChanged
        {
            get;
            set;
        }

        /// <summary>
        /// 附属属性列的 Provider 名称
        /// </summary>
        public string Provider
        {
            get;
            set;
        }

        /// <summary>
        /// 附属属性的依赖值
        /// </summary>
        public object[] DependValues
        {
            get;
            set;
        }
    }
}
