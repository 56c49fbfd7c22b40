/*
 * A plain get/set copy of the values of a Variables object, filled by Load, so they can be handled
 * as a simple property bag. Most values are strings; the date bounds are nullable DateTime, so an
 * unset date stays null rather than becoming DateTime.MinValue. Load is the file's only logic: it
 * assigns every property from the same-named member of the source, in declaration order.
 */
using System;

namespace Push.BRAVEREN.Common
{
    public class JsonVariables
    {
        /// <summary>
        /// Defaults to null, like every string property here, until Load assigns it.
        /// </summary>
        public string CurrID
        {
            get;
            set;
        }
        public string CorpID
        {
            get;
            set;
        }
        public string CorpName
        {
            get;
            set;
        }
        /// <summary>
        /// The SOrg* strings and SLegalID are copied one by one; none is derived from another.
        /// </summary>
        public string SOrgID
        {
            get;
            set;
        }
        public string SOrgName
        {
            get;
            set;
        }
        public string SOrgType
        {
            get;
            set;
        }
        public string SLegalID
        {
            get;
            set;
        }
        /// <summary>
        /// AbsID through AbsEDate pair an ID and a year with two dates; nothing here checks how the
        /// two dates relate.
        /// </summary>
        public string AbsID
        {
            get;
            set;
        }
        public string AbsYear
        {
            get;
            set;
        }
        public DateTime? AbsSDate
        {
            get;
            set;
        }
        public DateTime? AbsEDate
        {
            get;
            set;
        }
        /// <summary>
        /// The two Year*AbsID strings and the two Year*Date values are independent copies; Load
        /// does not cross-check the IDs against the dates.
        /// </summary>
        public string YearSAbsID
        {
            get;
            set;
        }
        public string YearEAbsID
        {
            get;
            set;
        }
        public DateTime? YearSDate
        {
            get;
            set;
        }
        public DateTime? YearEDate
        {
            get;
            set;
        }
        /// <summary>
        /// The GLAbs* group has the same four-member shape as the Abs* group: an ID, a year and two
        /// nullable dates.
        /// </summary>
        public string GLAbsID
        {
            get;
            set;
        }
        public string GLAbsYear
        {
            get;
            set;
        }
        public DateTime? GLAbsSDate
        {
            get;
            set;
        }
        public DateTime? GLAbsEDate
        {
            get;
            set;
        }
        /// <summary>
        /// FinBookID, FinBookName and FinBookFName are three separate strings; Load copies each as
        /// is, with no fallback from one to another.
        /// </summary>
        public string FinBookID
        {
            get;
            set;
        }
        public string FinBookName
        {
            get;
            set;
        }
        public string FinBookFName
        {
            get;
            set;
        }
        public string FinBeginAbsID
        {
            get;
            set;
        }
        public string FinYear
        {
            get;
            set;
        }
        public string FinAccSchemeID
        {
            get;
            set;
        }
        public string FinPrpSchemeID
        {
            get;
            set;
        }
        /// <summary>
        /// Same four-member shape as the Abs* and GLAbs* groups.
        /// </summary>
        public string CostAbsID
        {
            get;
            set;
        }
        public string CostAbsYear
        {
            get;
            set;
        }
        public DateTime? CostAbsSDate
        {
            get;
            set;
        }
        public DateTime? CostAbsEDate
        {
            get;
            set;
        }
        /// <summary>
        /// Seven of the nine Fin*AbsID strings have an unprefixed twin starting at StockAbsID; Load
        /// fills each from its own source member, never from its twin.
        /// </summary>
        public string FinStockAbsID
        {
            get;
            set;
        }
        public string FinAPARAbsID
        {
            get;
            set;
        }
        public string FinCostAbsID
        {
            get;
            set;
        }
        public string FinGLAbsID
        {
            get;
            set;
        }
        public string FinPurAbsID
        {
            get;
            set;
        }
        public string FinSaleAbsID
        {
            get;
            set;
        }
        public string FinBatchAbsID
        {
            get;
            set;
        }
        public string FinPartAbsID
        {
            get;
            set;
        }
        public string FinMNAbsID
        {
            get;
            set;
        }
        public string StockAbsID
        {
            get;
            set;
        }
        public string APARAbsID
        {
            get;
            set;
        }
        public string PurAbsID
        {
            get;
            set;
        }
        public string SaleAbsID
        {
            get;
            set;
        }
        public string BatchAbsID
        {
            get;
            set;
        }
        public string PartAbsID
        {
            get;
            set;
        }
        public string MNAbsID
        {
            get;
            set;
        }
        /// <summary>
        /// Spelled as the Variables members that Load reads from; renaming either side means
        /// editing the matching Load line.
        /// </summary>
        public string CompnyName
        {
            get;
            set;
        }
        public string CompnySName
        {
            get;
            set;
        }
        public string AddressBl
        {
            get;
            set;
        }
        public string AddressSp
        {
            get;
            set;
        }
        public string LicTradNum1
        {
            get;
            set;
        }
        /// <summary>
        /// LocalDB and GroupDB are plain strings copied as is; nothing here opens or checks them.
        /// </summary>
        public string LocalDB
        {
            get;
            set;
        }
        public string GroupDB
        {
            get;
            set;
        }
        /// <summary>
        /// Last property; Load copies it last, keeping Load's order equal to the declaration order.
        /// </summary>
        public string DocLcMode
        {
            get;
            set;
        }
        /// <summary>
        /// Takes a snapshot: strings are immutable and the dates are value types, so later changes
        /// to v do not show here. Each line must name the same member on both sides, and a null v
        /// makes the first access throw NullReferenceException.
        /// </summary>
        public void Load(Variables v)
        {
            CurrID = v.CurrID;
            CorpID = v.CorpID;
            CorpName = v.CorpName;
            SOrgID = v.SOrgID;
            SOrgName = v.SOrgName;
            SOrgType = v.SOrgType;
            SLegalID = v.SLegalID;
            AbsID = v.AbsID;
            AbsYear = v.AbsYear;
            AbsSDate = v.AbsSDate;
            AbsEDate = v.AbsEDate;
            YearSAbsID = v.YearSAbsID;
            YearEAbsID = v.YearEAbsID;
            YearSDate = v.YearSDate;
            YearEDate = v.YearEDate;
            GLAbsID = v.GLAbsID;
            GLAbsYear = v.GLAbsYear;
            GLAbsSDate = v.GLAbsSDate;
            GLAbsEDate = v.GLAbsEDate;
            FinBookID = v.FinBookID;
            FinBookName = v.FinBookName;
            FinBookFName = v.FinBookFName;
            FinBeginAbsID = v.FinBeginAbsID;
            FinYear = v.FinYear;
            FinAccSchemeID = v.FinAccSchemeID;
            FinPrpSchemeID = v.FinPrpSchemeID;
            CostAbsID = v.CostAbsID;
            CostAbsYear = v.CostAbsYear;
            CostAbsSDate = v.CostAbsSDate;
            CostAbsEDate = v.CostAbsEDate;
            FinStockAbsID = v.FinStockAbsID;
            FinAPARAbsID = v.FinAPARAbsID;
            FinCostAbsID = v.FinCostAbsID;
            FinGLAbsID = v.FinGLAbsID;
            FinPurAbsID = v.FinPurAbsID;
            FinSaleAbsID = v.FinSaleAbsID;
            FinBatchAbsID = v.FinBatchAbsID;
            FinPartAbsID = v.FinPartAbsID;
            FinMNAbsID = v.FinMNAbsID;
            StockAbsID = v.StockAbsID;
            APARAbsID = v.APARAbsID;
            PurAbsID = v.PurAbsID;
            SaleAbsID = v.SaleAbsID;
            BatchAbsID = v.BatchAbsID;
            PartAbsID = v.PartAbsID;
            MNAbsID = v.MNAbsID;
            CompnyName = v.CompnyName;
            CompnySName = v.CompnySName;
            AddressBl = v.AddressBl;
            AddressSp = v.AddressSp;
            LicTradNum1 = v.LicTradNum1;
            LocalDB = v.LocalDB;
            GroupDB = v.GroupDB;
            DocLcMode = v.DocLcMode;
        }
    }
}
