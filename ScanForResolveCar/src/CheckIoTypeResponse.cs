using System.Collections.Generic;

namespace ScanForResolveCar
{
    /// <summary>
    /// 铅封状态类型（给页面）
    /// </summary>
    public class CheckIoTypeResponse
    {
        /// <summary>
        /// Null until assigned; this class never creates the list.
        /// </summary>
        public List<string> ioTypes { get; set; }
    }
}
