using common;
using NORRAREL.Automation.Model.DBEntitys;

namespace BLL
{
    /// <summary>
    /// 系统数据字典：按类型与键读本机设置（Config/NorrarelSetting.ini 的节与键）
    /// </summary>
    public class DictionaryManager
    {
        private static readonly DictionaryManager instance = new DictionaryManager();

        public static DictionaryManager getInstance()
        {
            return instance;
        }

        public Sys_DataDictionary GetDataDictionary(string type, string key)
        {
            return new Sys_DataDictionary { Value1 = NorrarelSetting.Instance.Get(type, key, "") };
        }
    }
}

namespace NORRAREL.Automation.Model.DBEntitys
{
    /// <summary>
    /// 数据字典的一项
    /// </summary>
    public class Sys_DataDictionary
    {
        public string Value1 { get; set; }
    }
}
