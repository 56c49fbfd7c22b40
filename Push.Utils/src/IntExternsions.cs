/*
 * Membership tests for an Int32 against a params list, each a linear scan that stops at the first
 * equal value.
 */
using System;

namespace Push
{
    /// <summary>
    /// 整数对象扩展方法
    /// </summary>    
    public static class IntExternsions
    {
        /// <summary>
        /// 判断值是否其中之一
        /// </summary>
        /// <param name="intVal"></param>
        /// <param name="intList"></param>
        /// <returns></returns>
        public static Boolean In(this Int32 intVal, params Int32[] intList)
        {
            // A null or empty list matches nothing, so In returns false and NotIn returns true;
            // 3.In(1, 3) is true.
            if (intList.IsNotEmpty())
            {
                foreach (Int32 i in intList)
                {
                    if (intVal == i) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断值是否都不等
        /// </summary>
        /// <param name="intVal"></param>
        /// <param name="intList"></param>
        /// <returns></returns>
        public static Boolean NotIn(this Int32 intVal, params Int32[] intList)
        {
            // This is the exact negation of In for every input, including the empty case.
            if (intList.IsNotEmpty())
            {
                foreach (Int32 i in intList)
                {
                    if (intVal == i) return false;
                }
            }
            return true;
        }
    }
}
