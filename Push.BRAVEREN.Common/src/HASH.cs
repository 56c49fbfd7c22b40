/*
 * Holds code tables as nested classes of constants, one class per domain such as warning levels,
 * partner types, document and line statuses, control types, menu kinds and print settings. Most
 * values are single letters or words equal to the member name, and PrintMode alone holds ints. The
 * same literal often recurs with different meanings, for example "S" in LevelWarn, CrdTypeID,
 * LinkParamType, RefType, PrintDataType and PrintReportType, so a value can only be read against
 * the class it came from. C# string equality is ordinal and case-sensitive, so "o" never matches a
 * stored "O".
 */
namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Members are referenced as HASH.DocStatus.Draft and so on. Inside HASH the nested DataType
    /// shadows the enum of the same name in this namespace, so an unqualified DataType there means
    /// the string class.
    /// </summary>
    public static class HASH
    {
        /// <summary>
        /// LevelWarn and the classes through YNType are plain nested classes, the later ones
        /// static; both expose const fields identically, and an instance of a plain one carries no
        /// state. Forbid is stored as S, not F.
        /// </summary>
        public class LevelWarn
        {
            /// <summary>
            /// 不提示
            /// </summary>
            public const string None = "N";

            /// <summary>
            /// 提示
            /// </summary>
            public const string Warning = "W";

            /// <summary>
            /// 禁止
            /// </summary>
            public const string Forbid = "S";
        }

        /// <summary>
        /// 往来方类型
        /// </summary>
        public class CrdTypeID
        {
            /// <summary>
            /// 供应商
            /// </summary>
            public const string Vender = "P";

            /// <summary>
            /// 客户
            /// </summary>
            public const string Client = "S";

            /// <summary>
            /// 部门
            /// </summary>
            public const string Department = "D";

            /// <summary>
            /// 工作中心
            /// </summary>
            public const string WorkCenter = "W";

            /// <summary>
            /// 机器
            /// </summary>
            public const string Machine = "M";

            /// <summary>
            /// 员工
            /// </summary>
            public const string Employee = "E";
        }

        /// <summary>
        /// JSON对象类型
        /// </summary>
        public class JType
        {
            /// <summary>
            /// 布尔
            /// </summary>
            public const string Boolean = "Boolean";

            /// <summary>
            /// 数字
            /// </summary>
            public const string Number = "Number";

            /// <summary>
            /// 字符
            /// </summary>
            public const string String = "String";

            /// <summary>
            /// 原始输出
            /// </summary>
            public const string Raw = "Raw";

            /// <summary>
            /// 空值
            /// </summary>
            public const string NULL = "NULL";

            /// <summary>
            /// 对象
            /// </summary>
            public const string Object = "Object";

            /// <summary>
            /// 列表
            /// </summary>
            public const string Array = "Array";

            /// <summary>
            /// KV输出
            /// </summary>
            public const string KV = "KV";

            /// <summary>
            /// 特殊的Wave导出格式
            /// </summary>
            public const string QUALATIA_Wave = "QUALATIA_Wave";
        }

        /// <summary>
        /// Boolean, Number, String and NULL hold the same literals as the JType members of those
        /// names, so values from either class compare equal; Auto, AttachOne and AttachMulti have
        /// no JType counterpart, and JType's Raw, Object, Array, KV and QUALATIA_Wave have none
        /// here.
        /// </summary>
        public class FieldJType
        {
            /// <summary>
            /// 自动
            /// </summary>
            public const string Auto = "Auto";

            public const string Boolean = "Boolean";

            public const string Number = "Number";

            public const string String = "String";

            /// <summary>
            /// AttachOne and AttachMulti share the Attach prefix, so only a full comparison
            /// separates them.
            /// </summary>
            public const string AttachOne = "AttachOne";

            public const string AttachMulti = "AttachMulti";

            /// <summary>
            /// NULL is the four-letter uppercase string, not a null reference; a null string never
            /// equals it.
            /// </summary>
            public const string NULL = "NULL";
        }

        /// <summary>
        /// JSON对象属性
        /// </summary>
        public class JProperty
        {
            /// <summary>
            /// Root, Details, Batchs and External are stored exactly as spelled, so any key built
            /// from them must match that spelling.
            /// </summary>
            public const string Root = "Root";

            public const string Details = "Details";

            public const string Batchs = "Batchs";

            public const string External = "External";
        }

        //EDI功能标记
        /// <summary>
        /// EDI导入方式
        /// </summary>
        public class EdiImportID
        {
            /// <summary>
            /// 插入
            /// </summary>
            public const string Insert = "Insert";
            /// <summary>
            /// 更新
            /// </summary>
            public const string Update = "Update";
            /// <summary>
            /// 保存到草稿
            /// </summary>
            public const string SaveToDraft = "SaveToDraft";
        }

        /// <summary>
        /// 单据源对象
        /// </summary>
        public class EdiObjSo
        {
            /// <summary>
            /// 对象
            /// </summary>
            public const string Object = "Object";

            /// <summary>
            /// EdiObjSo shares Object, DDStg, DGStg, DNStg and DPStg with ObjSource and DocKind
            /// with LinkObj; Cust occurs only here.
            /// </summary>
            public const string DDStg = "DDStg";

            public const string DGStg = "DGStg";

            public const string Cust = "Cust";

            public const string DocKind = "DocKind";

            public const string DPStg = "DPStg";

            public const string DNStg = "DNStg";
        }

        /// <summary>
        /// LinkObj has four values, Object, DGStg, DNStg and DocKind, each equal to the EdiObjSo
        /// member of the same name; it has no DDStg or DPStg.
        /// </summary>
        public class LinkObj
        {
            /// <summary>
            /// 对象
            /// </summary>
            public const string Object = "Object";

            public const string DGStg = "DGStg";

            public const string DNStg = "DNStg";

            public const string DocKind = "DocKind";
        }

        /// <summary>
        /// Macro is stored as A, FixVal as F and SysParam as S, whereas FillType.SysParam is the
        /// full word SysParam, so the two classes' values do not compare equal.
        /// </summary>
        public class LinkParamType
        {
            /// <summary>
            /// 字段宏
            /// </summary>
            public const string Macro = "A";

            /// <summary>
            /// 固定值
            /// </summary>
            public const string FixVal = "F";

            /// <summary>
            /// 系统参数
            /// </summary>
            public const string SysParam = "S";
        }

        /// <summary>
        /// Values equal their member names; DataTable here is the string "DataTable", not the
        /// System.Data type, and Excel equals ExportType.Excel.
        /// </summary>
        public class EdiTransID
        {
            /// <summary>
            /// Excel文件
            /// </summary>
            public const string Excel = "Excel";
            /// <summary>
            /// Txt文本文档
            /// </summary>
            public const string Txt = "Txt";
            /// <summary>
            /// csv文档
            /// </summary>
            public const string Csv = "Csv";

            /// <summary>
            /// 带时间的文本
            /// </summary>
            public const string TextTime = "TextTime";

            /// <summary>
            /// 内存表
            /// </summary>
            public const string DataTable = "DataTable";
        }

        /// <summary>
        /// 取整方式
        /// </summary>
        public class RoundType
        {
            /// <summary>
            /// 无
            /// </summary>
            public const string None = "N";
            /// <summary>
            /// 向上舍入
            /// </summary>
            public const string Up = "U";
            /// <summary>
            /// 向下舍入
            /// </summary>
            public const string Down = "D";
            /// <summary>
            /// 四舍五入
            /// </summary>
            public const string Round = "Y";
        }

        /// <summary>
        /// Y and N recur elsewhere: RoundType uses N for None and Y for Round, WddStatus Y for
        /// Approve and N for Reject, and LevelWarn N for None, so a YNType value compares equal to
        /// those.
        /// </summary>
        public class YNType
        {
            /// <summary>
            /// 是，对，Y
            /// </summary>
            public const string Yes = "Y";

            /// <summary>
            /// 否，不对，N
            /// </summary>
            public const string No = "N";
        }
        #region HASH Constants

        /// <summary>
        /// Values are lowercase, unlike most classes here, and several differ from the member name,
        /// e.g. BigDataCenter is "perform" and CustWiz is "execwiz"; comparisons must use these
        /// literals.
        /// </summary>
        public static class AccessType
        {
            public const string Home = "home"; //首页内容
            public const string View = "view"; //窗口界面
            public const string Query = "query"; //查询界面
            public const string Dashboard = "dashboard"; //汇总界面
            /// <summary>
            /// "dashboard" is a suffix of "personaldashboard", so an EndsWith or Contains test for
            /// Dashboard also matches PersonalDashboard.
            /// </summary>
            public const string PersonalDashboard = "personaldashboard"; //个人汇总
            public const string BigDataCenter = "perform"; //大数据中心

            public const string Wizard = "wizard"; //向导
            public const string CustWiz = "execwiz"; //定制的向导
            public const string WizPanel = "panelwiz"; //滚动向导
            /// <summary>
            /// "panelwiz" is a prefix of "panelwiztools", so a StartsWith test for WizPanel also
            /// accepts WizExcPanel.
            /// </summary>
            public const string WizExcPanel = "panelwiztools"; //滚动向导
            public const string EDI = "edi";
            public const string BarCode = "barcode"; //条形码生成

        }
        /// <summary>
        /// Api接口
        /// </summary>
        public static class ApiDirect
        {
            public const string I = "I"; //输入
            public const string O = "O"; //输出
            public const string A = "A"; //可输入输出
        }

        /// <summary>
        /// Values keep mixed case, "Api" and "Api2", while the member names are uppercase; "Api" is
        /// a prefix of "Api2", so StartsWith("Api") matches both.
        /// </summary>
        public static class ApiProtocol
        {
            public const string API = "Api";
            public const string API2 = "Api2";
        }
        /// <summary>
        /// 附件类型
        /// </summary>
        public static class AttType
        {
            /// <summary>
            /// 普通附件，T
            /// </summary>
            public const string T = "T";

            /// <summary>
            /// 固定附件，F
            /// </summary>
            public const string F = "F";
            /// <summary>
            /// I
            /// </summary>
            public const string I = "I";
            /// <summary>
            /// E
            /// </summary>
            public const string E = "E";

            /// <summary>
            /// L
            /// </summary>
            public const string L = "L";

            /// <summary>
            /// A
            /// </summary>
            public const string A = "A";
            /// <summary>
            /// F0
            /// </summary>
            public const string F0 = "F0";

            /// <summary>
            /// F1
            /// </summary>
            public const string F1 = "F1";

            /// <summary>
            /// F2
            /// </summary>
            public const string F2 = "F2";
        }

        /// <summary>
        /// Bill Code 前缀
        /// </summary>
        public static class BBCodePrefix
        {
            /// <summary>
            /// 单据特例，Header
            /// </summary>
            public const string H = "H";

            /// <summary>
            /// DD款式
            /// </summary>
            public const string D = "D";

            /// <summary>
            /// 款式定义面板款式列表
            /// </summary>
            public const string L = "L";

            /// <summary>
            /// DK款式
            /// </summary>
            public const string K = "K";

            /// <summary>
            /// Z路由
            /// </summary>
            public const string Z = "Z";

            /// <summary>
            /// ZH路由表头
            /// </summary>
            public const string ZH = "ZH";

            /// <summary>
            /// Quertiy OQJ
            /// </summary>
            public const string Q = "Q";

            /// <summary>
            /// 库存调整单表头
            /// </summary>
            public const string DD = "DD";

            /// <summary>
            /// 红冲表头
            /// </summary>
            public const string DH = "DH";

            /// <summary>
            /// 调价表头
            /// </summary>
            public const string DP = "DP";

            /// <summary>
            /// Several one-letter codes here, D, W and Z, are also the first letter of two-letter
            /// ones such as DD, WE and ZH, so prefixes must be compared exactly or longest first.
            /// </summary>
            public const string PH = "PH";

            /// <summary>
            /// 出库通知单
            /// </summary>
            public const string DB = "DB";

            /// <summary>
            /// 流程单表头
            /// </summary>
            public const string DT = "DT";

            /// <summary>
            /// 复查单
            /// </summary>
            public const string DC = "DC";

            /// <summary>
            /// 物料清单表头
            /// </summary>
            public const string M = "M";

            /// <summary>
            /// 工单表头
            /// </summary>
            public const string W = "W";

            /// <summary>
            /// 成品检验工单
            /// </summary>
            public const string CW = "CW";

            /// <summary>
            /// WP shares its first letter with W and WE.
            /// </summary>
            public const string WP = "WP";

            /// <summary>
            /// 汇报工单
            /// </summary>
            public const string WE = "WE";

            /// <summary>
            /// 不良品报废单
            /// </summary>
            public const string E = "E";

            /// <summary>
            /// 不良录入单
            /// </summary>
            public const string BC = "BC";

            /// <summary>
            /// 需求表头
            /// </summary>
            public const string ND = "ND";

            /// <summary>
            /// 需求表头行
            /// </summary>
            public const string RD = "RD";

            /// <summary>
            /// 发供货通知单
            /// </summary>
            public const string DN = "DN";
        }

        /// <summary>
        /// 业务流程任务类型
        /// </summary>
        public static class BizTaskType
        {
            /// <summary>
            /// 条件
            /// </summary>
            public const string Check = "Check";
            /// <summary>
            /// 插件
            /// </summary>
            public const string Plugin = "Plugin";
            /// <summary>
            /// 操作
            /// </summary>
            public const string Trigger = "Trigger";
            /// <summary>
            /// 本地事务
            /// </summary>
            public const string Trade = "Trade";
        }

        /// <summary>
        /// 发布内容类型
        /// </summary>
        public static class BodyType
        {
            /// <summary>
            /// JSON格式
            /// </summary>
            public const string J = "J";

            /// <summary>
            /// JSON格式，加密
            /// </summary>
            public const string P = "P";

            /// <summary>
            /// Form格式
            /// </summary>
            public const string U = "U";

            /// <summary>
            /// Form格式加密
            /// </summary>
            public const string O = "O";

            /// <summary>
            /// URL路径
            /// </summary>
            public const string R = "R";

            /// <summary>
            /// 目录
            /// </summary>
            public const string G = "G";
        }

        /// <summary>
        /// 图表类型
        /// </summary>
        public static class ChartType
        {
            /// <summary>
            /// Values are lowercase; "spline" contains "line", so a substring or suffix match for
            /// Line also hits Spline.
            /// </summary>
            public const string Line = "line";
            public const string Spline = "spline";
            public const string Column = "column";
            public const string Bar = "bar";
            public const string Pie = "pie";
            public const string Area = "area";
            public const string Scatter = "scatter";
        }

        /// <summary>
        /// 控件类型
        /// </summary>
        public static class CtrlType
        {
            /// <summary>
            /// Each value equals its member name.
            /// </summary>
            public const string Label = "Label";
            public const string SpanEdit = "SpanEdit";
            public const string TextBox = "TextBox";
            public const string NumericBox = "NumericBox";
            public const string RadioEdit = "RadioEdit";
            public const string CheckBox = "CheckBox";
            public const string DatePicker = "DatePicker";
            public const string TimeEdit = "TimeEdit";
            public const string DateTimePicker = "DateTimePicker";
            public const string ComboBox = "ComboBox";
            public const string LComboBox = "LComboBox";
            public const string PopupEdit = "PopupEdit";
            public const string TreeEdit = "TreeEdit";
            public const string UserEdit = "UserEdit";
            public const string HiddenEdit = "HiddenEdit";
            public const string MemoBox = "MemoBox";
            public const string PlaceHolder = "PlaceHolder";
            public const string AnnexEdit = "AnnexEdit";
            public const string MultiEdit = "MultiEdit";
            /// <summary>
            /// MultiEdit and MutiEdit are distinct literals, so a control stored with one never
            /// matches a test for the other.
            /// </summary>
            public const string MutiEdit = "MutiEdit";
            public const string UEdit = "UEdit";
            public const string GeoLocation = "GeoLocation";
            public const string ImageEdit = "ImageEdit";
            public const string FieldAttach = "FieldAttach"; //新附件
            public const string ApproveEdit = "ApproveEdit";
            public const string SignEdit = "SignEdit";
            public const string CalcEdit = "CalcEdit";
            public const string GridEdit = "GridEdit"; // 网格编辑框
        }

        /// <summary>
        /// Max and Min equal GatherType.Max and GatherType.Min, while Assign, Plus and Minus occur
        /// only here.
        /// </summary>
        public static class DDFieldAssign
        {
            public const string Assign = "Assign";
            public const string Plus = "Plus";
            public const string Minus = "Minus";
            public const string Max = "Max";
            public const string Min = "Min";
        }

        /// <summary>
        /// Values equal member names; None is the word "None", unlike the letter N used for None in
        /// RoundType and LevelWarn.
        /// </summary>
        public static class DDFillType
        {
            public const string Cyc = "Cyc";
            public const string Index = "Index";
            public const string Value = "Value";
            public const string Calc = "Calc";
            /// <summary>
            /// WSum, MSum, QSum and YSum all end in Sum, as do GatherType.Sum and NegSum, so
            /// EndsWith("Sum") cannot tell them apart.
            /// </summary>
            public const string WSum = "WSum";
            public const string MSum = "MSum";
            public const string QSum = "QSum";
            public const string YSum = "YSum";
            public const string Pre = "Pre";
            /// <summary>
            /// NWPre, NMPre, NQPre and NYPre end in Pre, which is itself a value, so
            /// EndsWith("Pre") matches five members.
            /// </summary>
            public const string NWPre = "NWPre";
            public const string NMPre = "NMPre";
            public const string NQPre = "NQPre";
            public const string NYPre = "NYPre";
            public const string None = "None";
        }

        public static class DDLinkFailType
        {
            public const string Append = "Append";
            public const string Ignore = "Ignore";
            public const string Bak = "Bak";
        }

        /// <summary>
        /// Each value equals its member name.
        /// </summary>
        public static class DDTimeCyc
        {
            public const string Day = "Day";
            public const string Week = "Week";
            public const string Abs = "Abs";
            public const string Quarter = "Quarter";
            public const string Year = "Year";
        }

        /// <summary>
        /// 数据类型名称
        /// </summary>
        public static class DataType
        {
            /// <summary>
            /// 整数 时间数据
            /// </summary>
            public const string Int_Time = "Int_Time";

            /// <summary>
            /// 整数 数量数据
            /// </summary>
            public const string Int_Number = "Int_Number";

            /// <summary>
            /// 小数 数量小数
            /// </summary>
            public const string Decimal_Quantity = "Decimal_Quantity";

            /// <summary>
            /// 小数 价格小数
            /// </summary>
            public const string Decimal_Price = "Decimal_Price";

            /// <summary>
            /// 小数 金额小数
            /// </summary>
            public const string Decimal_Money = "Decimal_Money";

            /// <summary>
            /// 小数 平均值小数,折算率
            /// </summary>
            public const string Decimal_Rate = "Decimal_Rate";

            /// <summary>
            /// Order is irrelevant for string constants, so Decimal_Percent sitting before
            /// Decimal_Duration, the reverse of the enum, changes nothing; the literal matches the
            /// enum member name.
            /// </summary>
            public const string Decimal_Percent = "Decimal_Percent";

            /// <summary>
            /// 时长时间数据
            /// </summary>
            public const string Decimal_Duration = "Decimal_Duration";

            /// <summary>
            /// 日期时间 日期类型
            /// </summary>
            public const string DateTime_Date = "DateTime_Date";

            /// <summary>
            /// 日期时间 日期时间
            /// </summary>
            public const string DateTime_DateTime = "DateTime_DateTime";

            /// <summary>
            /// 字符型 布尔型
            /// </summary>
            public const string String_Bool = "String_Bool";
            /// <summary>
            /// These match enum names, but there is no String_FilePath string, nor strings for the
            /// enum's Empty, Clob_Image, Clob_Inv and Clob_SAInv, so ToString() on those enum
            /// values yields a string absent from this class.
            /// </summary>
            public const string String_Phone = "String_Phone";
            public const string String_EMail = "String_EMail";
            public const string String_Url = "String_Url";

            /// <summary>
            /// 特殊类型 文件大小
            /// </summary>
            public const string Long_FileSize = "Long_FileSize";

            /// <summary>
            /// 特殊类型 物理时间戳
            /// </summary>
            public const string Long_DateTimeStamp = "Long_DateTimeStamp";

            /// <summary>
            /// 长文本类型 附件（结构化文本）
            /// </summary>
            public const string Clob_Attach = "Clob_Attach";

            /// <summary>
            /// 长文本类型 Html
            /// </summary>
            public const string Clob_Html = "Clob_Html";

            /// <summary>
            /// 长文本类型 MarkDown
            /// </summary>
            public const string Clob_MarkDown = "Clob_MarkDown";
        }

        /// <summary>
        /// 单据状态
        /// </summary>
        public static class DocStatus
        {
            /// <summary>
            /// Normal O and Close C equal LineStatus.Normal and LineStatus.Close, and Draft D
            /// equals DraftType.D and ReleaseType.SaveToDraft.
            /// </summary>
            public const string Draft = "D";
            public const string Normal = "O";
            /// <summary>
            /// InApprove is stored as L and Cancel as A, so codes do not follow member initials.
            /// </summary>
            public const string InApprove = "L";
            public const string Close = "C";
            public const string Cancel = "A";
            public const string Invalidate = "X";
            public const string Plan = "P";
            public const string Target = "T";
        }

        /// <summary>
        /// 草稿类型
        /// </summary>
        public static class DraftType
        {
            /// <summary>
            /// D, M and T also occur in MenuType or ObjKind under other names, and N equals
            /// YNType.No.
            /// </summary>
            public const string D = "D";
            public const string M = "M";
            public const string T = "T";
            public const string N = "N";
        }

        /// <summary>
        /// 导出类型
        /// </summary>
        public static class ExportType
        {
            /// <summary>
            /// MSSQL and MYSQL hold the same literals as SqlSyntax.MSSQL and SqlSyntax.MYSQL.
            /// </summary>
            public const string MSSQL = "MSSQL";
            public const string MYSQL = "MYSQL";
            public const string Excel = "Excel";
        }

        /// <summary>
        /// 字段类型——数据库类型
        /// </summary>
        public static class FieldType
        {
            /// <summary>
            /// Apart from NumericNullable, AutoKey and LineNum, the values spell SQL Server column
            /// type names.
            /// </summary>
            public const string Int = "Int";
            public const string BigInt = "BigInt";
            public const string Numeric = "Numeric";
            /// <summary>
            /// NumericNullable begins with Numeric, so StartsWith("Numeric") covers both numeric
            /// field types.
            /// </summary>
            public const string NumericNullable = "NumericNullable";
            public const string DateTime = "DateTime";
            public const string Char = "Char";
            public const string NVarChar = "NVarChar";
            public const string NText = "NText";
            public const string Image = "Image";
            //特殊的数据类型
            public const string AutoKey = "AutoKey";
            public const string LineNum = "LineNum";
        }

        /// <summary>
        /// 取值来源
        /// </summary>
        public static class FillType
        {
            public const string Field = "Field";
            /// <summary>
            /// Value has the same literal as FuncType.Value and DDFillType.Value.
            /// </summary>
            public const string Value = "Value";
            public const string SysParam = "SysParam";
        }

        /// <summary>
        /// 计算字段类型
        /// </summary>
        public static class FuncType
        {
            public const string Value = "Value";
            public const string Table = "Table";
        }

        /// <summary>
        /// 聚合函数方式
        /// </summary>
        public static class GatherType
        {
            /// <summary>
            /// Each value is the member name spelled out, e.g. NegCount is "NegCount".
            /// </summary>
            public const string Sum = "Sum";
            public const string Count = "Count";
            public const string NegSum = "NegSum";
            public const string NegCount = "NegCount";
            public const string Min = "Min";
            public const string Max = "Max";
            public const string First = "First";
            public const string Last = "Last";
            public const string Expr = "Expr";
        }

        /// <summary>
        /// 关键字生成规则
        /// </summary>
        public static class KeyRule
        {
            /// <summary>
            /// Both rules are stored as full words.
            /// </summary>
            public const string Identity = "Identity";
            public const string Customer = "Customer";
        }

        /// <summary>
        /// 行状态
        /// </summary>
        public static class LineStatus
        {
            public const string Normal = "O";
            public const string Close = "C";
            /// <summary>
            /// XLine is X, the same letter DocStatus uses for Invalidate.
            /// </summary>
            public const string XLine = "X";
        }

        /// <summary>
        /// 设备状态
        /// </summary>
        public static class MESWrkStatus
        {
            /// <summary>
            /// 维护，维修
            /// </summary>
            public const string Repair = "R";
            /// <summary>
            /// 故障
            /// </summary>
            public const string Fault = "M";

            /// <summary>
            /// 正常
            /// </summary>
            public const string Normal = "O";
        }

        /// <summary>
        /// 菜单类型
        /// </summary>
        public static class MenuType
        {
            /// <summary>
            /// 文件夹
            /// </summary>
            public const string F = "F";
            /// <summary>
            /// 单据，业务对象
            /// </summary>
            public const string Object = "Object";
            /// <summary>
            /// 多功能卡
            /// </summary>
            public const string MDK = "MDK";
            /// <summary>
            /// 单原表查询
            /// </summary>
            public const string Q = "Q";
            /// <summary>
            /// 联合查询
            /// </summary>
            public const string GroupQ = "GroupQ";
            /// <summary>
            /// 单独字段统计
            /// </summary>
            public const string Z = "Z";
            /// <summary>
            /// 交叉查询
            /// </summary>
            public const string GroupZ = "GroupZ";
            /// <summary>
            /// 单独字段统计
            /// </summary>
            public const string Z4 = "Z4";
            /// <summary>
            /// 交叉查询
            /// </summary>
            public const string GroupZ4 = "GroupZ4";
            /// <summary>
            /// 实时公式
            /// </summary>
            public const string M = "M";

            /// <summary>
            /// 手工库存调整
            /// </summary>
            public const string DD = "DD";

            /// <summary>
            /// 手工库存调拨
            /// </summary>
            public const string DP = "DP";
        }

        /// <summary>
        /// KV数据输出
        /// </summary>
        public static class ObjKind
        {
            /// <summary>
            /// 寄售方式
            /// </summary>
            public const string C = "C";
            /// <summary>
            /// 文档
            /// </summary>
            public const string D = "D";
            /// <summary>
            /// 实时公式，原为M
            /// </summary>
            public const string M = "M";
            /// <summary>
            /// 基础资料
            /// </summary>
            public const string B = "B";
            /// <summary>
            /// 配置类
            /// </summary>
            public const string T = "T";

            /// <summary>
            /// 综合类
            /// </summary>
            public const string O = "O";
        }

        /// <summary>
        /// 源对象类型
        /// </summary>
        public static class ObjSource
        {
            /// <summary>
            /// Adds SYS and BPDGStg to the Object, DDStg, DGStg, DPStg and DNStg literals, so any
            /// EdiObjSo value other than Cust or DocKind equals one of these.
            /// </summary>
            public const string Object = "Object";

            public const string DDStg = "DDStg";

            public const string DGStg = "DGStg";

            public const string DPStg = "DPStg";

            /// <summary>
            /// SYS is all uppercase, unlike the other values here.
            /// </summary>
            public const string SYS = "SYS";

            public const string DNStg = "DNStg";

            /// <summary>
            /// 比价的中间表
            /// </summary>
            public const string BPDGStg = "BPDGStg";
        }

        /// <summary>
        /// 参数组，参数化查询参数来源
        /// </summary>
        public static class ObjectFrom
        {
            /// <summary>
            /// AAObj is a prefix of AAObjV, so StartsWith("AAObj") also accepts AAObjV.
            /// </summary>
            public const string AAObj = "AAObj";
            public const string AAObjV = "AAObjV";
            public const string DGObj = "DGObj";
        }

        /// <summary>
        /// KV对象参数和ContextParam的匹配方式
        /// </summary>
        public static class ParamTypology
        {
            /// <summary>
            /// 系统赋值
            /// </summary>
            public const string Normal = "Normal";

            /// <summary>
            /// 返回 ContextParam 自身
            /// </summary>
            public const string Multi = "Multi";

            /// <summary>
            /// Param 值优先参数赋值
            /// </summary>
            public const string Instead = "Instead";
        }

        /// <summary>
        /// 打印报表数据来源
        /// </summary>
        public static class PrintDataType
        {
            /// <summary>
            /// Each source is one letter; InputBySQL is S, not a letter shared with Input.
            /// </summary>
            public const string Query = "Q";
            public const string Input = "I";
            public const string InputBySQL = "S";
            public const string TempTable = "T";
        }

        //IReportWork3.P_DesignBy
        //IReportType.P_DesignBy
        //IPrint.R_DesignBy
        //QReport.ExtInfo.rInfo.DesignBy, AAObj.ExtInfo.DesignBy
        /// <summary>
        /// 报表模板来源，根据第三方模板设计器和类型来确定
        /// </summary>
        public static class PrintDesignBy
        {
            /// <summary>
            /// 原生的模板设计器
            /// </summary>
            public const string Dev = "D";

            /// <summary>
            /// FastReport.NET的报表设计器
            /// </summary>
            public const string FastReport = "F";

            /// <summary>
            /// 润乾的报表设计器
            /// </summary>
            public const string RM = "R";
        }

        /// <summary>
        /// 打印执行类型，版本①中 IPrint.R_ExcType中
        /// </summary>
        public static class PrintExecType
        {
            /// <summary>
            /// C
            /// </summary>
            public const string Print = "C";
            /// <summary>
            /// P
            /// </summary>
            public const string Preview = "P";
            /// <summary>
            /// B
            /// </summary>
            public const string BatchPrint = "B";
            /// <summary>
            /// L
            /// </summary>
            public const string LabelPrint = "L";
            /// <summary>
            /// S
            /// </summary>
            public const string SpotPrint = "S";
        }

        //IReportType.P_Version
        public static class PrintMode
        {
            /// <summary>
            /// The only numeric constants in HASH; they compare as ints, so a string such as "1"
            /// must be parsed before testing against them.
            /// </summary>
            public const int Frx = 1;
            public const int Fpx = 2;
        }

        //版本①中 IReportType.R_Type
        /// <summary>
        /// 打印报表类型
        /// </summary>
        public static class PrintReportType
        {
            /// <summary>
            /// B 单据
            /// </summary>
            public const string Business = "B";
            /// <summary>
            /// Q 查询
            /// </summary>
            public const string Query = "Q";
            /// <summary>
            /// C 定制
            /// </summary>
            public const string CustBusiness = "C";
            /// <summary>
            /// S 智能报表
            /// </summary>
            public const string BI = "S";
            /// <summary>
            /// NewCustBusiness is D while CustBusiness is C, so the two custom kinds remain
            /// separate codes.
            /// </summary>
            public const string NewCustBusiness = "D";
        }

        public static class RefType
        {
            /// <summary>
            /// Split is P, since S is taken by Single.
            /// </summary>
            public const string Single = "S";
            public const string MDetail = "M";
            public const string Split = "P";
        }

        /// <summary>
        /// 发布类型
        /// </summary>
        public static class ReleaseType
        {
            /// <summary>
            /// One-letter codes, whereas EdiImportID.SaveToDraft is the full word SaveToDraft, so
            /// values from the two classes cannot be compared directly.
            /// </summary>
            public const string SaveToRelase = "R";
            public const string SaveToDraft = "D";
            public const string SaveToCancel = "C";
        }

        public static class SqlSyntax
        {
            /// <summary>
            /// MDX and ADO have no ExportType counterpart.
            /// </summary>
            public const string MDX = "MDX";
            public const string MSSQL = "MSSQL";
            public const string MYSQL = "MYSQL";
            public const string ADO = "ADO";
        }

        public static class StatusType
        {
            /// <summary>
            /// Values equal member names; Draft and Release here are words, whereas DocStatus.Draft
            /// is D and ReleaseType uses R and D.
            /// </summary>
            public const string Add = "Add";
            public const string Edit = "Edit";
            public const string Draft = "Draft";
            public const string Browse = "Browse";
            public const string Release = "Release";
            public const string History = "History";
            public const string All = "All";
        }

        public static class UserType
        {
            public const string Normal = "N"; //普通账户
            public const string Limit = "L"; //有限账户
        }

        public static class VType
        {
            /// <summary>
            /// Int and DateTime match FieldType.Int and FieldType.DateTime, and String matches
            /// JType.String and FieldJType.String, as identical literals.
            /// </summary>
            public const string Int = "Int";
            public const string Long = "Long";
            public const string Decimal = "Decimal";
            public const string DateTime = "DateTime";

            public const string String = "String";
        }

        public static class WddStatus
        {
            /// <summary>
            /// Approve Y and Reject N share YNType's letters, and Completed C equals
            /// DocStatus.Close; UnRelease is a hyphen, the only code in HASH that is neither a
            /// letter nor a digit.
            /// </summary>
            public const string Approve = "Y";
            public const string Reject = "N";
            public const string Suspend = "W";
            public const string Cancelled = "D";
            public const string Completed = "C";
            public const string UnRelease = "-";
        }

        #endregion HASH Constants
    }
}
