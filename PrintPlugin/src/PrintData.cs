using System.Collections.Generic;
using System.Windows.Forms;

using SyraZo.Windows;

namespace PrintPlugin
{
    /// <summary>
    /// 报表打印数据源,子报表数据标记为Rel_$,子报表ChildData结构为“Dictionary<string, List<Dictionary<string, string>>>”
    /// 打印一般后台传值
    /// </summary>
    public class PrintData
    {
        /// <summary>
        /// 是否允许在打印预览界面编辑，Y，N
        /// </summary>
        public string CanPreviewEdit { get; set; } = "Y";

        /// <summary>
        /// 操作类型 print  preview saveas printpreview printdialog
        /// </summary>
        public string OpType { get; set; }

        /// <summary>
        /// 模板来源模式
        /// 0.模板文件 ，1.数据库模板，2默认模板，3.直接传入模板
        /// </summary>
        public int PntMode { get; set; } = 2;

        /// <summary>
        /// 直接传入模板模式使用
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// 模板文件名称不包含.frx
        /// </summary>
        public string FrxVal { get; set; }

        /// <summary>
        /// 直接传入模板模式使用
        /// </summary>
        public string FrxData { get; set; }

        /// <summary>
        /// 报表打印自定义参数关键词，用逗号分割 如：USERCODE,USERNAME
        /// </summary>
        public string RelationVal { get; set; }

        /// <summary>
        /// 水印
        /// </summary>
        public string Watermark { get; set; } = "N";

        /// <summary>
        /// 水印图片数据
        /// </summary>
        public byte[] WatermarkImage { get; set; }

        /// <summary>
        /// 记录ID
        /// </summary>
        public string TaskID { get; set; }

        /// <summary>
        /// 参数 模板列表FPXVAL,刷卡ID，授权码
        /// </summary>
        public string FpxVal { get; set; }

        /// <summary>
        /// 保存回调函数
        /// </summary>
        public string SaveCallback { get; set; }

        /// <summary>
        /// 打印回调函数
        /// </summary>
        public string PrintCallback { get; set; }
        /// <summary>
        /// 打印完成回调函数
        /// </summary>
        public string PrintSuccessCallback { get; set; }
    }
}
