/*
 * Stores currency, company, organization, accounting-system, ledger and address values and hands
 * them to queries as named "Sys_" parameters. Every stored property is written through the base
 * class's TryWrite, and LoadJsonObj wraps its bulk assignment in BeginWrite and EndWrite.
 * BuildParameters reads each property once per call. That includes four computed values: a fresh
 * Guid, today's date, the clock time as an int and the current DateTime, so two calls made moments
 * apart can differ in those entries. For JSON, the JsonConverter attribute points Newtonsoft at
 * CustJsonConverter, and the ICustJson members move data out through JsonVariables.Load and back
 * in through the setters. The name list in Parameters is kept in step with BuildParameters by
 * hand.
 */
using Newtonsoft.Json;
using Push.Data;
using Push.Data.Query;
using System;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// 系统变量
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(CustJsonConverter))]
    public class Variables : ReadOnlyData, ICustJson
    {
        #region Body

        /// <summary>
        /// Each stored property in this region has the same shape: a private field read directly by
        /// the getter and written only through TryWrite. TryWrite receives the assignment as a
        /// lambda, not the value, so the base class decides whether and when the field changes. A
        /// new property should follow this shape and also be added to BuildParameters, Parameters
        /// and LoadJsonObj if it has to reach queries or JSON.
        /// </summary>
        private string currId;//本位币
        public string CurrID
        {
            get { return currId; }
            set { TryWrite(() => currId = value); }
        }

        private string corpId;//公司
        public string CorpID
        {
            get { return corpId; }
            set { TryWrite(() => corpId = value); }
        }

        private string corpName;//公司
        public string CorpName
        {
            get { return corpName; }
            set { TryWrite(() => corpName = value); }
        }

        /// <summary>
        /// These four organization values are the last four entries of both Parameters and
        /// BuildParameters, in the same order.
        /// </summary>
        private string sOrgId;
        public string SOrgID
        {
            get { return sOrgId; }
            set { TryWrite(() => sOrgId = value); }
        }

        private string sOrgName;
        public string SOrgName
        {
            get { return sOrgName; }
            set { TryWrite(() => sOrgName = value); }
        }

        private string sOrgType;
        public string SOrgType
        {
            get { return sOrgType; }
            set { TryWrite(() => sOrgType = value); }
        }

        private string sLegalId;
        public string SLegalID
        {
            get { return sLegalId; }
            set { TryWrite(() => sLegalId = value); }
        }

        /// <summary>
        /// Not stored: every read creates a new Guid. The "N" format gives 32 hex digits with no
        /// hyphens or braces. Because there is no backing field, the value is never part of the
        /// serialized state, and each read yields a new value.
        /// </summary>
        public string Guid => System.Guid.NewGuid().ToString("N");

        /// <summary>
        /// DateTime.Today is the local date with the time set to midnight, so only the date part is
        /// carried. It is evaluated again on every read.
        /// </summary>
        public DateTime Date => DateTime.Today;

        /// <summary>
        /// Encodes the local clock time as hours times 100 plus minutes. At 14:05 this gives 14 *
        /// 100 + 5 = 1405, and at 00:07 it gives 7. The range is 0 to 2359, and seconds are
        /// dropped. BuildParameters sends it as VType.Int.
        /// </summary>
        public int Time => DateTime.Now.Hour * 100 + DateTime.Now.Minute;

        /// <summary>
        /// Full local date and time at the moment of reading. BuildParameters sends it as
        /// VType.Date, the same type used for the date-only Sys_Date.
        /// </summary>
        public DateTime DateTime => DateTime.Now;

        /// <summary>
        /// AbsID feeds two parameters: Sys_AbsID and Sys_Priod are both set from this property.
        /// </summary>
        private string absId;//会计体系
        public string AbsID
        {
            get { return absId; }
            set { TryWrite(() => absId = value); }
        }

        private string absYear;//会计年
        public string AbsYear
        {
            get { return absYear; }
            set { TryWrite(() => absYear = value); }
        }

        /// <summary>
        /// These dates are nullable and BuildParameters assigns them as they are, so an unset date
        /// reaches the parameter Value as null. The pair also feeds Sys_PriodBegin and
        /// Sys_PriodEnd, besides Sys_AbsSDate and Sys_AbsEDate.
        /// </summary>
        private DateTime? absSDate;//会计开始日期
        public DateTime? AbsSDate
        {
            get { return absSDate; }
            set { TryWrite(() => absSDate = value); }
        }

        private DateTime? absEDate;//会计结束日期
        public DateTime? AbsEDate
        {
            get { return absEDate; }
            set { TryWrite(() => absEDate = value); }
        }
        private string yearSAbsId;//会计体系期初
        public string YearSAbsID
        {
            get { return yearSAbsId; }
            set { TryWrite(() => yearSAbsId = value); }
        }

        private string yearEAbsId;//会计体系期末
        public string YearEAbsID
        {
            get { return yearEAbsId; }
            set { TryWrite(() => yearEAbsId = value); }
        }

        private DateTime? yearSDate;//会计体系开始日期
        public DateTime? YearSDate
        {
            get { return yearSDate; }
            set { TryWrite(() => yearSDate = value); }
        }

        private DateTime? yearEDate;//会计体系结束日期
        public DateTime? YearEDate
        {
            get { return yearEDate; }
            set { TryWrite(() => yearEDate = value); }
        }

        /// <summary>
        /// The plain Abs group, the GL group and the Cost group each have an ID, a year string and
        /// a nullable start and end date. The Stock, APAR, Pur, Sale, Batch, Part and MN groups
        /// further down have IDs only.
        /// </summary>
        private string glAbsId;//财务会计体系
        public string GLAbsID
        {
            get { return glAbsId; }
            set { TryWrite(() => glAbsId = value); }
        }

        /// <summary>
        /// GLAbsYear is sent twice: as Sys_GLAbsYear and again as Sys_FinancialYear.
        /// </summary>
        private string glAbsYear;//财务会计年
        public string GLAbsYear
        {
            get { return glAbsYear; }
            set { TryWrite(() => glAbsYear = value); }
        }

        private DateTime? glAbsSDate;//财务会计开始日期
        public DateTime? GLAbsSDate
        {
            get { return glAbsSDate; }
            set { TryWrite(() => glAbsSDate = value); }
        }

        private DateTime? glAbsEDate;//财务会计结束日期
        public DateTime? GLAbsEDate
        {
            get { return glAbsEDate; }
            set { TryWrite(() => glAbsEDate = value); }
        }

        private string costAbsId;//成本会计体系
        public string CostAbsID
        {
            get { return costAbsId; }
            set { TryWrite(() => costAbsId = value); }
        }

        private string costAbsYear;//成本会计年
        public string CostAbsYear
        {
            get { return costAbsYear; }
            set { TryWrite(() => costAbsYear = value); }
        }

        private DateTime? costAbsSDate;//成本会计开始日期
        public DateTime? CostAbsSDate
        {
            get { return costAbsSDate; }
            set { TryWrite(() => costAbsSDate = value); }
        }

        private DateTime? costAbsEDate;//成本会计结束日期
        public DateTime? CostAbsEDate
        {
            get { return costAbsEDate; }
            set { TryWrite(() => costAbsEDate = value); }
        }

        /// <summary>
        /// Each Fin-prefixed ID here has a non-Fin counterpart in this class, for example
        /// FinStockAbsID and StockAbsID. The two are sent as separate parameters, and nothing in
        /// this class links their values.
        /// </summary>
        private string finStockAbsId;
        public string FinStockAbsID
        {
            get { return finStockAbsId; }
            set { TryWrite(() => finStockAbsId = value); }
        }
        private string finAparAbsId;
        public string FinAPARAbsID
        {
            get { return finAparAbsId; }
            set { TryWrite(() => finAparAbsId = value); }
        }
        private string finCostAbsId;
        public string FinCostAbsID
        {
            get { return finCostAbsId; }
            set { TryWrite(() => finCostAbsId = value); }
        }
        private string finGLAbsId;
        public string FinGLAbsID
        {
            get { return finGLAbsId; }
            set { TryWrite(() => finGLAbsId = value); }
        }

        private string finAbsId;
        public string FinAbsID
        {
            get { return finAbsId; }
            set { TryWrite(() => finAbsId = value); }
        }

        private string finBookID;//账套任务ID
        public string FinBookID
        {
            get { return finBookID; }
            set { TryWrite(() => finBookID = value); }
        }

        private string finBookName;//账套任务名称
        public string FinBookName
        {
            get { return finBookName; }
            set { TryWrite(() => finBookName = value); }
        }

        private string finBookFName;//账套任务英文名称
        public string FinBookFName
        {
            get { return finBookFName; }
            set { TryWrite(() => finBookFName = value); }
        }

        private string finBeginAbsID;//账套初始分录
        public string FinBeginAbsID
        {
            get { return finBeginAbsID; }
            set { TryWrite(() => finBeginAbsID = value); }
        }

        private string finYear;//会计年
        public string FinYear
        {
            get { return finYear; }
            set { TryWrite(() => finYear = value); }
        }

        private string finAccSchemeID;//核算方案ID
        public string FinAccSchemeID
        {
            get { return finAccSchemeID; }
            set { TryWrite(() => finAccSchemeID = value); }
        }

        private string finPrpSchemeID;//基准方案ID
        public string FinPrpSchemeID
        {
            get { return finPrpSchemeID; }
            set { TryWrite(() => finPrpSchemeID = value); }
        }

        /// <summary>
        /// These five Fin IDs mirror PurAbsID, SaleAbsID, BatchAbsID, PartAbsID and MNAbsID in the
        /// same way. Each pair is stored and sent independently.
        /// </summary>
        private string finPurAbsId;//采购会计体系
        public string FinPurAbsID
        {
            get { return finPurAbsId; }
            set { TryWrite(() => finPurAbsId = value); }
        }

        private string finSaleAbsId;//销售会计体系
        public string FinSaleAbsID
        {
            get { return finSaleAbsId; }
            set { TryWrite(() => finSaleAbsId = value); }
        }

        private string finBatchAbsId;//批次会计体系
        public string FinBatchAbsID
        {
            get { return finBatchAbsId; }
            set { TryWrite(() => finBatchAbsId = value); }
        }

        private string finPartAbsId;//零件会计体系
        public string FinPartAbsID
        {
            get { return finPartAbsId; }
            set { TryWrite(() => finPartAbsId = value); }
        }

        private string finMNAbsId;//型号会计体系
        public string FinMNAbsID
        {
            get { return finMNAbsId; }
            set { TryWrite(() => finMNAbsId = value); }
        }

        private string stockAbsId;
        public string StockAbsID
        {
            get { return stockAbsId; }
            set { TryWrite(() => stockAbsId = value); }
        }
        private string aparAbsId;
        public string APARAbsID
        {
            get { return aparAbsId; }
            set { TryWrite(() => aparAbsId = value); }
        }
        private string purAbsId;
        public string PurAbsID
        {
            get { return purAbsId; }
            set { TryWrite(() => purAbsId = value); }
        }
        private string saleAbsId;
        public string SaleAbsID
        {
            get { return saleAbsId; }
            set { TryWrite(() => saleAbsId = value); }
        }
        private string batchAbsId;
        public string BatchAbsID
        {
            get { return batchAbsId; }
            set { TryWrite(() => batchAbsId = value); }
        }
        private string partAbsId;
        public string PartAbsID
        {
            get { return partAbsId; }
            set { TryWrite(() => partAbsId = value); }
        }
        private string mnAbsId;
        public string MNAbsID
        {
            get { return mnAbsId; }
            set { TryWrite(() => mnAbsId = value); }
        }

        private string compnyName;//法人名称
        public string CompnyName
        {
            get { return compnyName; }
            set { TryWrite(() => compnyName = value); }
        }

        private string compnySName;//法人简称
        public string CompnySName
        {
            get { return compnySName; }
            set { TryWrite(() => compnySName = value); }
        }

        private string addressBl;//单据地址
        public string AddressBl
        {
            get { return addressBl; }
            set { TryWrite(() => addressBl = value); }
        }

        private string addressSp;//送货地址
        public string AddressSp
        {
            get { return addressSp; }
            set { TryWrite(() => addressSp = value); }
        }

        private string licTradNum1;//统一社会代码
        public string LicTradNum1
        {
            get { return licTradNum1; }
            set { TryWrite(() => licTradNum1 = value); }
        }

        /// <summary>
        /// LocalDB and GroupDB are the only values BuildParameters passes as InsteadParameter
        /// rather than ValueParameter, with no VType. They are also the only ones left out of the
        /// Parameters name list.
        /// </summary>
        private string localDb;
        public string LocalDB
        {
            get { return localDb; }
            set { TryWrite(() => localDb = value); }
        }

        private string groupDb;
        public string GroupDB
        {
            get { return groupDb; }
            set { TryWrite(() => groupDb = value); }
        }

        private string docLcMode;//本位币方式
        public string DocLcMode
        {
            get { return docLcMode; }
            set { TryWrite(() => docLcMode = value); }
        }
        #endregion

        /// <summary>
        /// Builds a new array on each access, holding 61 names: the name of every ValueParameter in
        /// BuildParameters with an "@" prefix, in the same order. Sys_LocalDB and Sys_GroupDB have
        /// no entry here. Because the two lists are written out separately, a parameter added to
        /// one has to be added to the other by hand to keep the names matching.
        /// </summary>
        public static string[] Parameters => new[] {
                "@Sys_CurrID",
                "@Sys_CorpID",
                "@Sys_CorpName",
                "@Sys_Guid",
                "@Sys_Date",
                "@Sys_Time",
                "@Sys_DateTime",
                "@Sys_AbsID",
                "@Sys_AbsYear",
                "@Sys_AbsSDate",
                "@Sys_AbsEDate",
                "@Sys_YearSAbsID",
                "@Sys_YearEAbsID",
                "@Sys_YearSDate",
                "@Sys_YearEDate",
                "@Sys_GLAbsID",
                "@Sys_GLAbsYear",
                "@Sys_GLAbsSDate",
                "@Sys_GLAbsEDate",
                "@Sys_CostAbsID",
                "@Sys_CostAbsYear",
                "@Sys_CostAbsSDate",
                "@Sys_CostAbsEDate",
                "@Sys_StockAbsID",
                "@Sys_APARAbsID",
                "@Sys_PurAbsID",
                "@Sys_SaleAbsID",
                "@Sys_BatchAbsID",
                "@Sys_PartAbsID",
                "@Sys_MNAbsID",
                "@Sys_FinGLAbsID",
                "@Sys_FinCostAbsID",
                "@Sys_FinStockAbsID",
                "@Sys_FinAPARAbsID",
                "@Sys_FinPurAbsID",
                "@Sys_FinSaleAbsID",
                "@Sys_FinBatchAbsID",
                "@Sys_FinPartAbsID",
                "@Sys_FinMNAbsID",
                "@Sys_CompnyName",
                "@Sys_CompnySName",
                "@Sys_AddressBl",
                "@Sys_AddressSp",
                "@Sys_LicTradNum1",
                "@Sys_DocLcMode",
                "@Sys_Priod",
                "@Sys_PriodBegin",
                "@Sys_PriodEnd",
                "@Sys_FinancialYear",
                "@Sys_FinBookID",
                "@Sys_FinBookName",
                "@Sys_FinBookFName",
                "@Sys_FinPrpSchemeID",
                "@Sys_FinAccSchemeID",
                "@Sys_FinBeginAbsID",
                "@Sys_FinAbsID",
                "@Sys_FinYear",
                "@Sys_SOrgID",
                "@Sys_SOrgName",
                "@Sys_SOrgType",
                "@Sys_SLegalID",
            };

        /// <summary>
        /// Returns a new array of 63 parameters on each call, named without the "@" prefix that
        /// Parameters uses. String values are typed NVarChar, all dates Date, and Time Int. Four
        /// entries are aliases: Sys_Priod takes AbsID, Sys_PriodBegin and Sys_PriodEnd take
        /// AbsSDate and AbsEDate, and Sys_FinancialYear takes GLAbsYear. Guid, Date, Time and
        /// DateTime are evaluated while the array is built, so each call carries a new Guid and the
        /// current clock.
        /// </summary>
        public IParameter[] BuildParameters()
        {
            // The order here matches Parameters entry for entry, except for the two
            // InsteadParameter entries, which sit between Sys_DocLcMode and Sys_Priod.
            return new IParameter[] {
                new ValueParameter("Sys_CurrID", VType.NVarChar) { Value = CurrID },
                new ValueParameter("Sys_CorpID", VType.NVarChar) { Value = CorpID },
                new ValueParameter("Sys_CorpName", VType.NVarChar) { Value = CorpName },
                new ValueParameter("Sys_Guid",VType.NVarChar) { Value = Guid },
                new ValueParameter("Sys_Date", VType.Date ) { Value= Date},
                new ValueParameter("Sys_Time", VType.Int ) { Value= Time},
                new ValueParameter("Sys_DateTime", VType.Date ) { Value= DateTime},
                new ValueParameter("Sys_AbsID", VType.NVarChar) { Value = AbsID},
                new ValueParameter("Sys_AbsYear", VType.NVarChar) { Value = AbsYear},
                new ValueParameter("Sys_AbsSDate", VType.Date ) { Value= AbsSDate},
                new ValueParameter("Sys_AbsEDate", VType.Date ) { Value= AbsEDate},
                new ValueParameter("Sys_YearSAbsID", VType.NVarChar) { Value = YearSAbsID},
                new ValueParameter("Sys_YearEAbsID", VType.NVarChar) { Value = YearEAbsID},
                new ValueParameter("Sys_YearSDate", VType.Date ) { Value= YearSDate},
                new ValueParameter("Sys_YearEDate", VType.Date ) { Value= YearEDate},
                new ValueParameter("Sys_GLAbsID", VType.NVarChar) { Value = GLAbsID},
                new ValueParameter("Sys_GLAbsYear", VType.NVarChar) { Value = GLAbsYear},
                new ValueParameter("Sys_GLAbsSDate", VType.Date ) { Value= GLAbsSDate},
                new ValueParameter("Sys_GLAbsEDate", VType.Date ) { Value= GLAbsEDate},
                new ValueParameter("Sys_CostAbsID", VType.NVarChar) { Value = CostAbsID},
                new ValueParameter("Sys_CostAbsYear", VType.NVarChar) { Value = CostAbsYear},
                new ValueParameter("Sys_CostAbsSDate", VType.Date ) { Value= CostAbsSDate},
                new ValueParameter("Sys_CostAbsEDate", VType.Date ) { Value= CostAbsEDate},
                new ValueParameter("Sys_StockAbsID", VType.NVarChar) { Value = StockAbsID},
                new ValueParameter("Sys_APARAbsID", VType.NVarChar) { Value = APARAbsID},
                new ValueParameter("Sys_PurAbsID", VType.NVarChar) { Value = PurAbsID},
                new ValueParameter("Sys_SaleAbsID", VType.NVarChar) { Value = SaleAbsID},
                new ValueParameter("Sys_BatchAbsID", VType.NVarChar) { Value = BatchAbsID},
                new ValueParameter("Sys_PartAbsID", VType.NVarChar) { Value = PartAbsID},
                new ValueParameter("Sys_MNAbsID", VType.NVarChar) { Value = MNAbsID},
                new ValueParameter("Sys_FinGLAbsID", VType.NVarChar) { Value = FinGLAbsID},
                new ValueParameter("Sys_FinCostAbsID", VType.NVarChar) { Value = FinCostAbsID},
                new ValueParameter("Sys_FinStockAbsID", VType.NVarChar) { Value = FinStockAbsID},
                new ValueParameter("Sys_FinAPARAbsID", VType.NVarChar) { Value = FinAPARAbsID},
                new ValueParameter("Sys_FinPurAbsID", VType.NVarChar) { Value = FinPurAbsID},
                new ValueParameter("Sys_FinSaleAbsID", VType.NVarChar) { Value = FinSaleAbsID},
                new ValueParameter("Sys_FinBatchAbsID", VType.NVarChar) { Value = FinBatchAbsID},
                new ValueParameter("Sys_FinPartAbsID", VType.NVarChar) { Value = FinPartAbsID},
                new ValueParameter("Sys_FinMNAbsID", VType.NVarChar) { Value = FinMNAbsID},
                new ValueParameter("Sys_CompnyName", VType.NVarChar) { Value = CompnyName},
                new ValueParameter("Sys_CompnySName", VType.NVarChar) { Value = CompnySName},
                new ValueParameter("Sys_AddressBl", VType.NVarChar) { Value = AddressBl},
                new ValueParameter("Sys_AddressSp", VType.NVarChar) { Value = AddressSp},
                new ValueParameter("Sys_LicTradNum1", VType.NVarChar) { Value = LicTradNum1},
                new ValueParameter("Sys_DocLcMode", VType.NVarChar) { Value = DocLcMode },
                new InsteadParameter("Sys_LocalDB") { Value=LocalDB},
                new InsteadParameter("Sys_GroupDB") { Value=GroupDB },
                new ValueParameter("Sys_Priod", VType.NVarChar) { Value = AbsID },
                new ValueParameter("Sys_PriodBegin", VType.Date ) { Value= AbsSDate},
                new ValueParameter("Sys_PriodEnd", VType.Date ) { Value= AbsEDate},
                new ValueParameter("Sys_FinancialYear", VType.NVarChar) { Value = GLAbsYear },
                new ValueParameter("Sys_FinBookID", VType.NVarChar ) { Value= FinBookID},
                new ValueParameter("Sys_FinBookName", VType.NVarChar ) { Value= FinBookName},
                new ValueParameter("Sys_FinBookFName",VType.NVarChar ) { Value= FinBookFName},
                new ValueParameter("Sys_FinPrpSchemeID",VType.NVarChar ) { Value= FinPrpSchemeID},
                new ValueParameter("Sys_FinAccSchemeID",VType.NVarChar ) { Value= FinAccSchemeID},
                new ValueParameter("Sys_FinBeginAbsID",VType.NVarChar ) { Value= FinBeginAbsID},
                new ValueParameter("Sys_FinAbsID",VType.NVarChar ) { Value= FinAbsID},
                new ValueParameter("Sys_FinYear",VType.NVarChar ) { Value= FinYear},
                new ValueParameter("Sys_SOrgID", VType.NVarChar) { Value = SOrgID },
                new ValueParameter("Sys_SOrgName",VType.NVarChar) { Value = SOrgName },
                new ValueParameter("Sys_SOrgType",VType.NVarChar) { Value = SOrgType },
                new ValueParameter("Sys_SLegalID",VType.NVarChar) { Value = SLegalID },
            };
        }

        /// <summary>
        /// Names JsonVariables as the type that stands in for this class in JSON. It is the type
        /// ToJsonObj produces and the only type LoadJsonObj accepts.
        /// </summary>
        public Type JsonType => typeof(JsonVariables);

        /// <summary>
        /// Produces the serializable form by creating an empty JsonVariables and passing this
        /// instance to its Load method. The result is whatever JsonVariables holds after that call.
        /// </summary>
        public object ToJsonObj()
        {
            var var = new JsonVariables();
            var.Load(this);
            return var;
        }

        /// <summary>
        /// Reverse of ToJsonObj: copies the values of a JsonVariables back into this instance
        /// through the public setters, so each assignment goes through TryWrite like any other
        /// write.
        /// </summary>
        public void LoadJsonObj(object jsonObj)
        {
            // Any other object, null included, fails the type pattern and is ignored. No property
            // changes and no exception is raised.
            if (jsonObj is JsonVariables var)
            {
                // The try/finally makes EndWrite run after BeginWrite even if a setter throws
                // partway through. Nothing here undoes the assignments made before the failure.
                try
                {
                    // Called before the first setter, so every assignment below runs between
                    // BeginWrite and EndWrite.
                    BeginWrite();
                    // Values are copied as they are, nulls included. A JsonVariables with an unset
                    // value therefore assigns null to the matching property instead of skipping
                    // it.
                    CurrID = var.CurrID;
                    CorpID = var.CorpID;
                    CorpName = var.CorpName;

                    SOrgID = var.SOrgID;
                    SOrgName = var.SOrgName;
                    SOrgType = var.SOrgType;
                    SLegalID = var.SLegalID;

                    // The assignments do not follow the field order or the BuildParameters order.
                    // No setter shown here reads another property, so the order does not change
                    // the result.
                    AbsID = var.AbsID;
                    AbsYear = var.AbsYear;
                    AbsSDate = var.AbsSDate;
                    AbsEDate = var.AbsEDate;
                    YearSAbsID = var.YearSAbsID;
                    YearEAbsID = var.YearEAbsID;
                    YearSDate = var.YearSDate;
                    YearEDate = var.YearEDate;
                    GLAbsID = var.GLAbsID;
                    GLAbsYear = var.GLAbsYear;
                    GLAbsSDate = var.GLAbsSDate;
                    GLAbsEDate = var.GLAbsEDate;
                    FinBookID = var.FinBookID;
                    FinBookName = var.FinBookName;
                    FinBookFName = var.FinBookFName;
                    FinBeginAbsID = var.FinBeginAbsID;
                    FinYear = var.FinYear;
                    FinAccSchemeID = var.FinAccSchemeID;
                    FinPrpSchemeID = var.FinPrpSchemeID;
                    CostAbsID = var.CostAbsID;
                    CostAbsYear = var.CostAbsYear;
                    CostAbsSDate = var.CostAbsSDate;
                    CostAbsEDate = var.CostAbsEDate;
                    FinStockAbsID = var.FinStockAbsID;
                    FinAPARAbsID = var.FinAPARAbsID;
                    FinCostAbsID = var.FinCostAbsID;
                    FinGLAbsID = var.FinGLAbsID;
                    FinPurAbsID = var.FinPurAbsID;
                    FinSaleAbsID = var.FinSaleAbsID;
                    FinBatchAbsID = var.FinBatchAbsID;
                    FinPartAbsID = var.FinPartAbsID;
                    FinMNAbsID = var.FinMNAbsID;
                    StockAbsID = var.StockAbsID;
                    APARAbsID = var.APARAbsID;
                    PurAbsID = var.PurAbsID;
                    SaleAbsID = var.SaleAbsID;
                    BatchAbsID = var.BatchAbsID;
                    PartAbsID = var.PartAbsID;
                    MNAbsID = var.MNAbsID;
                    CompnyName = var.CompnyName;
                    CompnySName = var.CompnySName;
                    AddressBl = var.AddressBl;
                    AddressSp = var.AddressSp;
                    LicTradNum1 = var.LicTradNum1;
                    // LocalDB and GroupDB are restored here even though they travel as
                    // InsteadParameter entries and are absent from Parameters.
                    LocalDB = var.LocalDB;
                    GroupDB = var.GroupDB;
                    DocLcMode = var.DocLcMode;
                }
                finally
                {
                    // Closes the bracket opened by BeginWrite. It only runs when the argument was
                    // a JsonVariables, because the whole try block sits inside the type check.
                    EndWrite();
                }
            }
        }
    }

}
