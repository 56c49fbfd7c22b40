namespace NORRAREL.Automation.Model.HttpModel
{
    // Query bodies for the client/query endpoints; each has the six fields of QuerySwitchRequest
    // (queryValue, queryType, viewType, extend1-3), so each is that request under its caller's name.

    /// <summary>
    /// 根据柜号查询产品类型 (queryType 17)
    /// </summary>
    public class GetCQInfoByCodeRequest : QuerySwitchRequest { }

    /// <summary>
    /// 根据车牌查询车辆信息 (queryType 18)
    /// </summary>
    public class GetCarInfoByCodeRequest : QuerySwitchRequest { }

    /// <summary>
    /// 根据车签查询线路信息 (queryType 26)
    /// </summary>
    public class GetLineInfoByCarCodeRequest : QuerySwitchRequest { }

    /// <summary>
    /// 根据车签查询下一网点 (queryType 27)
    /// </summary>
    public class GetNextOrgCodeByCarCodeRequest : QuerySwitchRequest { }

    /// <summary>
    /// 查询服务端配置
    /// </summary>
    public class GetServerConfigRequest : QuerySwitchRequest { }
}
