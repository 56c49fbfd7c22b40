/*
 * Wraps a DataSet as a serialized byte array so it can travel as a plain property. LoadDataSet and
 * ToJson fill Data through LocalOS.Serializer, and ToDataSet deserializes Data back with that same
 * serializer.
 */
using System;
using System.Data;
using Push.Data.Query;
using Push.Data;
using Push.Core.Caching;
using Push.Data.Mapping;
using Push.Data.Server;
using Push.Core;
using SyraZo;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class Json_DataSet
    {
        public byte[] Data { get; set; }
        public DataSet ToDataSet()
        {
            return LocalOS.Serializer.Deserialize<DataSet>(Data);
        }
        public void LoadDataSet(DataSet dataSet)
        {
            Data = LocalOS.Serializer.Serialize(dataSet);
        }
        public static Json_DataSet ToJson(DataSet dataSet)
        {
            var info = new Json_DataSet();
            info.LoadDataSet(dataSet);
            return info;
        }
    }
}
