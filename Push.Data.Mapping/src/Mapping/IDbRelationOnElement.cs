using System;

namespace Push.Data.Mapping
{
    /// <summary>
    /// 关系连接条件的一端（列或值）
    /// </summary>
    public interface IDbRelationOnElement : ICloneable
    {
    }
}
