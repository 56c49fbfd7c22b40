/*
 * Holds the state of a scan screen as plain get/set properties, with no logic of its own. It
 * carries the current inputs and their "Now" counterparts, option lists made of key/value pairs,
 * checkbox flags, running totals, and a history table of scanned rows. Nothing is initialised, so
 * every list starts null and every flag starts false until a caller assigns it.
 */
using System.Collections.Generic;

namespace ScanForAcceptPacketAndGetOn
{
    /// <summary>
    /// The counters are float, not int, so piece counts are not held as whole numbers. Each option
    /// list and tableData must be assigned before items are added to it.
    /// </summary>
    public class ScanDataModel
    {
        //当前车辆
        public string input_CarLabel { get; set; }
        //当前的按键扫描码，实际上是是不同按键会触发不同的条码
        public string input_TrueThingCode { get; set; }

         //当前的面单线路
        public string input_PanelLine { get; set; }
        //当前的面单线路
        public string input_PanelLineNow { get; set; }


        //截单值（键值串选项）
        public List<Keyvalue> options_NextOrg { get; set; }
        //方向设置（下拉框选项）
        public List<Keyvalue> options_DestinationOrg { get; set; }
        //截单值（下拉框）
        public string input_NextOrg { get; set; }
        //截单值--现在的
        public string input_NextOrgNow { get; set; }
        //下一站
        public string input_DestinationOrg { get; set; }
        //下一站--现在的
        public string input_DestinationOrgNow { get; set; }
        //客服标志
        public string input_Person { get; set; }
        //客服标志（键值串选项）
        public List<Keyvalue> options_Person { get; set; }
        //客服标志--现在的
        public string input_PersonNow { get; set; }
        //报关标志
        public string input_Custom { get; set; }
        //报关标志--现在的
        public string input_CustomNow { get; set; }
        //毛重
        public string input_weighweight { get; set; }
        //投入重量
        public string input_putinweight { get; set; }


        //下一站控件是否选中
        public bool checked_DestinationOrgNow { get; set; }
        //客服标志控件是否选中
        public bool checked_PersonNow { get; set; }
        //报关标志控件是否选中
        public bool checked_CustomNow { get; set; }
        //投入重量控件是否选中
        public bool checked_putinweight { get; set; }
        //是否自动获取原单位目的站
        public bool checked_getorderdestnationorg { get; set; }
        //是否使用语音播报
        public bool checked_voice { get; set; }






        //运单号
        public string input_scancode { get; set; }
        //错误消息提示(红色下面那个)
        public string errormsg { get; set; }
        //(扫描件数)  --已经经过此拍摄点的总量
        public float totalscancount { get; set; }
        //(在仓件数)  ---已经经过此拍摄点还没有离开的件数
        public float piecescountincar { get; set; }
        //(累计重量)
        public float totalweight { get; set; }


        //历史数据表
        public List<Historydata> tableData { get; set; }



    }

    /// <summary>
    /// This is one option entry for options_NextOrg, options_DestinationOrg and options_Person, and
    /// both of its parts are text.
    /// </summary>
    public class Keyvalue
    {
        public string key { get; set; }
        public string value { get; set; }

    }

    /// <summary>
    /// This is one row of tableData. Every field is a string, including the weights and scantime,
    /// so whoever fills a row decides how numbers and times are formatted.
    /// </summary>
    public class Historydata
    {
        /// <summary>
        /// index is text, so a string sort puts "10" before "2".
        /// </summary>
        public string index { get; set; }

        public string scancode { get; set; }
        public string carlabel { get; set; }
        public string nextorg { get; set; }  //截单值
        public string destnation { get; set; } //下一站
        public string state { get; set; }//件类型
        public string putinweight { get; set; } //投入重量
        public string weighweight { get; set; } //毛重
        public string person { get; set; } //客服标志
        public string custom { get; set; }//报关标志
        public string scantime { get; set; }//扫描时间
        public string panelline { get; set; } //面单线路
        public string message { get; set; } //备注
    }
}
