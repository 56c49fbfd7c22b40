using System.Collections.Generic;
namespace HttpTransport
{
    #region JSON
    /// <summary>
    /// Envelope for the transport-type reply. The field names are lowercase on purpose, because
    /// they are serialized exactly as written and the partner expects lowercase keys.
    /// </summary>
    public struct ioTypes_Return_Data
    {
        /// <summary>
        ///以下值不能申明为大写字母开头否则序列化后回示大写字母开头字符串
        /// </summary>
        public string respcode; //返回码 100 表示业务系统返回成功，接收到 By Midevel
        /// <summary>
        /// respcode is text, so success means the string "100", not the number 100.
        /// </summary>
        public string respMessage; //返回码描述
        /// <summary>
        /// Because the body is a struct, data is never null. An unset body serializes as an object
        /// whose fields are null.
        /// </summary>
        public ioTypes_Return_Body data;

    }

    /// <summary>
    /// Body of the transport-type reply. It pairs the query number with a list of key/value
    /// entries.
    /// </summary>
    public struct ioTypes_Return_Body
    {
        /// <summary>
        /// Kept as a string because query numbers like "762475504562" have 12 digits, which is more
        /// than int can hold (2,147,483,647).
        /// </summary>
        public string queryNo; //唯一业务 信息 By Server
        //以下为list对象 By Uface项目运输类型返回值如下：
        // {
        //    "key":"arrSiteName","value":"上海市",	
        //    "key":"destSiteName","value":"福建省",
        //    "key":"productType","value":"经济快递"baseProduct	也是
        //    "key":"producttypedesc","value":"加盟陆运"
        // }
        //By Server新方式我们也要给uface返回该类型的值

        //回参结果
        /**
         {
             "respcode": "100",
             "respMessage": "成功",
             "data": {
                 "queryNo": "762475504562",
                 "busiDataArray": [
                     {
                         "extend": "",
                         "key": "status",
                         "value": "上海市"
                     },
                     {
                         "extend":"",
                         "key": "123",
                         "value": "福建省"
                     },
                     {
                         "extend":"",
                         "key": "baseProduct",
                         "value": "加盟陆运"
                     },
                     {
                         "extend":"",
                         "key":"orgType",
                         "value":"车场"
                     }
                 ]
             }
         }
          */
        public List<ioTypes_Array_Data> busiDataArray;
    }
    //与以上返回异常时的压根返回不一致按现方式返回处理，与回传数组busiDataArray在同一结构
    public struct ioTypes_Array_Data
    {
        /// <summary>
        /// 以下值不能申明为大写字母开头否则序列化后回示大写字母开头字符串
        /// </summary>
        public string key;
        /// <summary>
        /// value holds display text such as place names, not only codes.
        /// </summary>
        public string value;
        //预留扩展字段
        public string extend;

    }

    /// <summary>
    /// Same envelope shape as ioTypes_Return_Data, but its body carries a single content-type flag
    /// instead of a list.
    /// </summary>
    public struct expContent_Return_Data
    {
        /// <summary>
        /// 以下值不能申明为大写字母开头否则序列化后回示大写字母开头字符串
        /// </summary>
        public string respcode; //返回码 100 表示业务系统返回成功，接收到 By Midevel
        public string respMessage;//返回码描述
        public expContent_Return_Body data;

    }

    public struct expContent_Return_Body
    {
        /// <summary>
        /// 以下值不能申明为大写字母开头否则序列化后回示大写字母开头字符串
        /// </summary>
        public string queryNo;//唯一业务 信息 By Server
        /// <summary>
        /// The flag is sent as the text "0" or "1", so compare it as a string.
        /// </summary>
        public string expContentType;//值为0暂时快递 1优速 By Midevel
    }

    /// <summary>
    /// Body of the time-band reply. It carries the list without a queryNo, and its entries use
    /// lowercase key, value and extend names.
    /// </summary>
    public struct TimeTypes_ReturnData_Body
    {
        /// <summary>
        /// 以下值不能申明为大写字母开头否则序列化后回示大写字母开头字符串
        /// </summary>
        // 以下为list对象 By Uface项目时效类型返回值如下：
        // {
        //    "key":"arrSiteName",    "value":"上海市",
        //    "key":"destSiteName",   "value":"福建省",
        //    "key":"productType",    "value":"经济快递",//baseProduct也是
        //    "key":"producttypedesc","value":"加盟陆运",
        //    "key":"customer",       "value":"上海-福建->经济快递",
        //    "key":"labelSource",    "value":"BMS",
        //    "key":"custta",         "value":"100002",//没匹配到时效默认给这个值
        //    "key":"time",           "value":"当日"
        // }

        //By Server新方式我们也要给uface返回该类型的值
        //回参结果
        /**
          {
            "respcode": "100",
            "respMessage": "成功",
            "data": {
                "queryNo": "762475504562",
                "busiDataArray": [
                    {
                        "extend": "",
                        "key": "status",
                        "value": "上海市"
                    },
                    {
                        "extend": "",
                        "key": "123",
                        "value": "福建省"
                    },
                    {
                        "extend": "",
                        "key": "baseProduct",
                        "value": "加盟陆运"
                    },
                    {
                        "extend": "",
                        "key":"orgType",
                        "value":"车场"
                    },
                    {
                        "extend": "",
                        "key":"destOrg",
                        "value":"可发"
                    },
                    {
                        "extend": "",
                        "key":"expectCityCode",
                        "value":"车场"
                    }
                ]
            }
         }
          */
        public List<TimeTypes_Array_Data> busiDataArray;
    }
    #endregion
}
