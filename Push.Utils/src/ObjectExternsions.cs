using System;

namespace Push
{
    /// <summary>
    /// 系统对象扩展方法
    /// </summary>   
    public static class ObjectExternsions
    {
        /// <summary>
        /// 判断对象是否为空值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Boolean IsNull(this Object value)
        {
            // DBNull.Value counts as null so values read from data rows can be tested the same
            // way.
            return value == null || value == DBNull.Value;
        }

        /// <summary>
        /// 判断对象是否不为空值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Boolean IsNotNull(this Object value)
        {
            return value != null && value != DBNull.Value;
        }
    }
}
