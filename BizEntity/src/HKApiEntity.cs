using System;
using System.Xml.Serialization;

namespace BizEntity
{
    /// <summary>
    /// Root element name "Root" and the child element names must match the XML the scanner
    /// configuration is read from; renaming a property without its XmlElement breaks loading.
    /// </summary>
    [XmlRoot("Root")]
    public class HKApiEntity
    {
        /// <summary>
        /// 针扫快递单号输出
        /// </summary>
        [XmlElement("FastHandOutputType")]
        public FastHandOutputType FastHandOutputType { get; set;}
        /// <summary>
        /// 扫描枪快递单号输出
        /// </summary>
        [XmlElement("CrazeScanOutputType")]
        public CrazeScanOutputType CrazeScanOutputType { get; set;}
        /// <summary>
        /// 快递单号输出到指定IP
        /// </summary>
        [XmlElement("BarcodeconnectIP")]
        public BarcodeconnectIP BarcodeconnectIP { get; set;}
        /// <summary>
        /// 快递单号输出到指定端口
        /// </summary>
        [XmlElement("BarcodeconnectPort")]
        public BarcodeconnectPort BarcodeconnectPort { get; set;}
    }

    /// <summary>
    /// Empty subclasses exist only to give each element its own type name; all attributes come from
    /// HKBaseAttribute.
    /// </summary>
    public class FastHandOutputType:HKBaseAttribute
    {

    }

    public class CrazeScanOutputType : HKBaseAttribute
    {

    }

    public class BarcodeconnectIP : HKBaseAttribute
    {
        
    }

    public class BarcodeconnectPort : HKBaseAttribute
    {

    }

    /// <summary>
    /// MacAddr
    /// </summary>
   public class MacAddr
    {
    }
   /// <summary>
   /// Mac地址设备编码号
   /// </summary>
    public class DeviceNum:HKMacAttribute
   {

   }

   //设备相机编码号
   /// <summary>
   /// 设备相机编码号
   /// </summary>
   public class MacAddrHigh0 : HKMacAttribute
   {

   }
   /// <summary>
   /// 设备相机编码号
   /// </summary>
   public class MacAddrHigh1 : HKMacAttribute
   {

   }
   /// <summary>
   /// 设备相机编码号
   /// </summary>
   public class MacAddrHigh2 : HKMacAttribute
   {

   }
   /// <summary>
   /// 设备相机编码号
   /// </summary>
   public class MacAddrHigh3 : HKMacAttribute
   {

   }
   /// <summary>
   /// 设备相机编码号
   /// </summary>
   public class MacAddrHigh4 : HKMacAttribute
   {

   }
   //设备相机编码号
   /// <summary>
   /// 设备相机编码号
   /// </summary>
   public class MacAddrHigh5 : HKMacAttribute
   {

   }
   //设备相机编码号
   /// <summary>
   /// 设备相机编码号
   /// </summary>
   public class MacAddrHigh6 : HKMacAttribute
   {

   }
   //设备相机编码号
   /// <summary>
   /// 设备相机编码号
   /// </summary>
   public class MacAddrHigh7 : HKMacAttribute
   {

   }
    //设备相机编码号
   /// <summary>
   /// 设备相机编码号
   /// </summary>
    public class MacAddrHigh8 : HKMacAttribute
   {

    }

    //设备相机编码低
   /// <summary>
   /// 设备相机编码低
   /// </summary>
   public class MacAddrLow0 : HKMacAttribute
   {

   }
   /// <summary>
   /// 设备相机编码低
   /// </summary>
   public class MacAddrLow1 : HKMacAttribute
   {

   }
   /// <summary>
   /// 设备相机编码低
   /// </summary>
   public class MacAddrLow2 : HKMacAttribute
   {

   }
   /// <summary>
   /// 设备相机编码低
   /// </summary>
   public class MacAddrLow3 : HKMacAttribute
   {

   }
   /// <summary>
   /// 设备相机编码低
   /// </summary>
   public class MacAddrLow4 : HKMacAttribute
   {

   }
   /// <summary>
   /// 设备相机编码低
   /// </summary>
   public class MacAddrLow5 : HKMacAttribute
   {

   }
   /// <summary>
   /// 设备相机编码低
   /// </summary>
   public class MacAddrLow6 : HKMacAttribute
   {

   }
   //设备相机编码
   /// <summary>
   /// 设备相机编码低
   /// </summary>
   public class MacAddrLow7 : HKMacAttribute
   {

   }
    //设备相机编码
   /// <summary>
   /// 设备相机编码低
   /// </summary>
    public class MacAddrLow8 : HKMacAttribute
   {

    }

    /// <summary>
    /// Mac entries carry only a help text and a value, written as lowercase XML attributes "help"
    /// and "value".
    /// </summary>
    public class HKMacAttribute
    {
        [XmlAttribute(AttributeName = "help")]
        public string help { get; set; }

        [XmlAttribute(AttributeName = "value")]
        public string value { get; set; }
    }
    
    /// <summary>
    /// Every property is written as an XML attribute, and the attribute names are case-sensitive.
    /// When an attribute is missing from the XML, the initializers supply "RW", "true", "false" and
    /// "string".
    /// </summary>
    public class HKBaseAttribute
    {
        /// <summary>
        /// 参数的值类型
        /// </summary>
        [XmlAttribute(AttributeName="ValueType")]
        public string ValueType { get; set; }
        /// <summary>
        /// 显示模式，W为单个，C为全部
        /// </summary>
        [XmlAttribute(AttributeName = "AccessMode")]
        public string AccessMode { get; set; } = "RW";
        /// <summary>
        /// 是否显示到仪表属性列表中
        /// </summary>
        [XmlAttribute(AttributeName = "IsShow")]
        public string IsShow { get; set; } = "true";
        /// <summary>
        /// 该设置是否必填 该标志位用于测试采集工具，无需强制要求客户设置时需要设置为False
        /// </summary>
        [XmlAttribute(AttributeName = "IsForce")]
        public string IsForce { get; set; } =  "false";
        /// <summary>
        /// 属性变量标志
        /// </summary>
        [XmlAttribute(AttributeName="Value")]
         public string Value { get; set; }

        /// <summary>
        /// 结构名称
        /// </summary>
        [XmlAttribute(AttributeName = "StructName")]
        public string StructName { get; set; } = "string";

        /// <summary>
        /// 英文名
        /// </summary>
        [XmlAttribute(AttributeName = "EName")]
        public string EName { get; set; }

        /// <summary>
        /// 中文名
        /// </summary>
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }
    }
}
