using System.Collections.Generic;

namespace PackagePrint.Vo
{
    /// <summary>
    /// 打印历史的一行，字段按网关返回原样交给页面
    /// </summary>
    public class PrintGetHistoryDetailResponseData : Dictionary<string, object>
    {
    }
}
