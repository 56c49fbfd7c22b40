/*
 * Generic serializable envelope that pairs type and mac strings with a payload restricted to
 * reference types.
 */
using System;

namespace NORRAREL.Automation.Model
{
    /// <summary>
    /// 泛型实体
    /// </summary>
    [Serializable]
    public class ResultModel<T>  where T:class
    {
        public string type { get; set; }
        public string mac { get; set; }
        public T data { get; set; }
    }


}
