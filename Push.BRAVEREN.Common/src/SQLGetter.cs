/*
 * Plain data holders for the Combo and Expand SQL getters. They hold call descriptions with a
 * service, method and argument map, the SQL those calls return, a check result with a parser error
 * code, and resolved fields and parameters with display settings. Only SQLResolvedField has logic:
 * its FieldVType is derived from FieldType and falls back to a value set by SetFieldVType for
 * types outside the mapping.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Push.Data;
using Push.Data.Query;

namespace Push.BRAVEREN.Common
{
    public class ComboSQLGetterApi
    {
        public string Service { get; set; }
        public string Method { get; set; }
        /// <summary>
        /// Argument values stay untyped objects keyed by name.
        /// </summary>
        public Dictionary<string, object> Args { get; set; }
    }

    public class ComboSQLGetterResult
    {
        public string ValueField { get; set; }
        public string TextField { get; set; }
        public string SqlString { get; set; }
        public string SqlSyntax { get; set; }
        public string CORP { get; set; }
    }

    public class ExpandSQLGetterApi
    {
        public string Service { get; set; }
        public string Method { get; set; }
        public Dictionary<string, object> Args { get; set; }
    }

    public class ExpandSQLGetterResult
    {
        public string Sql { get; set; }
        public string SqlSyntax { get; set; }
        public string CORP { get; set; }
    }

    /// <summary>
    /// Carries a SqlParserErrorCode with its message, IsWarn and IsInfo flags, and the SQL strings
    /// listed in ErrSqls.
    /// </summary>
    public class SQLCheckResult
    {
        public SqlParserErrorCode ErrCode { get; set; }
        public string ErrMsg { get; set; }
        public bool IsWarn { get; set; }
        public bool IsInfo { get; set; }
        public string[] ErrSqls { get; set; }
    }

    public class SQLResolvedField
    {
        public string FieldName { get; set; }
        public string FieldDesc { get; set; }
        public string FieldLang { get; set; }
        /// <summary>
        /// Serialized by enum name rather than number through StringEnumConverter; null stays null.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public DType? FieldType { get; set; }
        public int? Size { get; set; }
        public string DataType { get; set; }
        public string HashField { get; set; }
        private VType? fieldVType;
        /// <summary>
        /// FieldVType has no setter, so this is the only way to store the fallback value.
        /// </summary>
        public void SetFieldVType(VType? t)
        {
            fieldVType = t;
        }
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public VType? FieldVType
        {
            get
            {
                // A null FieldType matches none of these comparisons and falls through to the
                // stored fallback.
                if (this.FieldType == DType.None || this.FieldType == DType.String || this.FieldType == DType.Char)
                {
                    return VType.String;
                }
                if (this.FieldType == DType.Bool)
                {
                    return VType.Bool;
                }
                if (this.FieldType == DType.DateTime || this.FieldType == DType.Date)
                {
                    return VType.DateTime;
                }
                if (this.FieldType == DType.Int)
                {
                    return VType.Int;
                }
                if (this.FieldType == DType.Decimal || this.FieldType == DType.DecimalExt)
                {
                    return VType.Decimal;
                }
                // Example: FieldType Money gives Float even after SetFieldVType(VType.Decimal).
                // The stored value only shows for a DType not listed here or for a null FieldType.
                if (this.FieldType == DType.Float || this.FieldType == DType.Double || this.FieldType == DType.Money || this.FieldType == DType.Currency || this.FieldType == DType.Price || this.FieldType == DType.Qty)
                {
                    return VType.Float;
                }
                return fieldVType;
            }
        }
        public string ColHeader { get; set; }
        public string ColLang { get; set; }
        public int? ColWidth { get; set; }
        public string Align { get; set; }
        public string FooterType { get; set; }
        public string CellWidget { get; set; }
    }

    public class SQLResolvedParam
    {
        public string Paname { get; set; }
        public string PaDesc { get; set; }
        public string PaLang { get; set; }
        public string PaTypology { get; set; }
        /// <summary>
        /// Written by enum name through StringEnumConverter.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public VType? PaVType { get; set; }
        public string DataType { get; set; }
        public string HashField { get; set; }
        public string CtrlLabel { get; set; }
        public string CtrlLabelLang { get; set; }
        public string EmptyText { get; set; }
        public string EmptyTextLang { get; set; }
        public string CtrlType { get; set; }
        public string CtrlSetting { get; set; }
        public string DefaultValue { get; set; }
    }
}
