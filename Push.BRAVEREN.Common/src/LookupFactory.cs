/*
 * Builds value/text lookup lists from database queries and defines serializable carrier types for
 * document references, document tracing, release results and release workflow settings, along with
 * a shared key-value store wrapper and print-field stamping. LookupFactory turns a table and
 * columns into a SelectQuery wrapped in a LookupBuilder; the Create and UnClosed overloads call
 * Generate on it. The hash-based overloads then add a localized display column.
 * ReleaseResult.ToActionKey stores the result in Memory under a fresh GUID key when release is
 * needed. PrintFields.FillPrnData raises print counters and stamps user, date and time into the
 * fields that exist on a record.
 */
using Push.Core;
using Push.Data;
using Push.Data.Mapping;
using Push.Data.Query;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SyraZo;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Static factory. Each Build or UnClosedBuild overload returns a LookupBuilder holding the
    /// query and the value (and optionally text) column names; each Create or UnClosed overload is
    /// the same call followed by Generate.
    /// </summary>
    public class LookupFactory
    {
        /// <summary>
        /// Uses the default hash key through Build(hashField), then replaces the text column with a
        /// localized one.
        /// </summary>
        public static Lookup Create(string hashField)
        {
            var lookup = Build(hashField).Generate();
            // Runs after Generate because it reads and rewrites the rows already loaded into
            // lookup.Data.
            HandleHashVNameDisplay(lookup);
            return lookup;
        }

        public static Lookup Create(string hashField, string hashKey)
        {
            var lookup = Build(hashField, hashKey).Generate();
            HandleHashVNameDisplay(lookup);
            return lookup;
        }

        /// <summary>
        /// Adds a string column named VDisplay, fills it for every row and points TextColumn at it,
        /// so the lookup shows localized names instead of the raw VName. Nothing happens when the
        /// lookup or its Data is null.
        /// </summary>
        private static void HandleHashVNameDisplay(Lookup lookup)
        {
            if (lookup.IsNotNull() && lookup.Data.IsNotNull())
            {
                // Work is done only when VDisplay is absent, so a second call on the same lookup
                // leaves both the column values and TextColumn as the first call set them.
                if (!(lookup.Data.Columns.Contains("VDisplay")))
                {
                    if (!(lookup.Data.Columns.Contains("VDisplay")))
                    {
                        lookup.Data.Columns.Add("VDisplay", typeof(String));
                    }
                    else
                    {
                        var c = lookup.Data.Columns["VDisplay"];
                    }

                    // Each row needs VName and VLang columns. Build selects both for this reason,
                    // and VHelper.ToString turns their cell values into strings before
                    // LocaleString picks the display text.
                    lookup.Data.ForEach(r => {
                        r["VDisplay"] = new LocaleString(VHelper.ToString(r["VName"]), VHelper.ToString(r["VLang"])).GetDisplay();
                    });
                    // Only the text column changes; the value column set by the builder (VID for
                    // the hash lookups) stays as it was.
                    lookup.TextColumn = "VDisplay";
                }
            }
        }

        /// <summary>builds a query which returns a VID and VName from the ABHshA table.</summary>
        public static LookupBuilder Build(string hashField)
        {
            // Both hash-based Create paths end here. Without an explicit key the query filters on
            // HashKey equal to "DF".
            return Build(hashField, "DF");
        }

        /// <summary>builds a query which returns a VID and VName from the ABHshA table.</summary>
        public static LookupBuilder Build(string hashField, string hashKey)
        {
            // The table is resolved by name from the shared DbModel, so the column indexers below
            // depend on its schema having these fields.
            var bsHshA = DbModel.GetTable("ABHshA");

            // Rows must match both HashField and HashKey. Sorting by LineNum keeps entries in
            // their stored line order. VLang is selected even though the builder does not name it,
            // because HandleHashVNameDisplay reads it.
            var query = new SelectQuery()
                .From(bsHshA)
                .Select(bsHshA["VID"], bsHshA["VName"], bsHshA["VLang"])
                .Where(bsHshA["HashField"] == hashField, bsHshA["HashKey"] == hashKey)
                .OrderBy(bsHshA["LineNum"]);

            // VID becomes the value column and VName the text column.
            return new LookupBuilder(query, bsHshA["VID"].Name, bsHshA["VName"].Name);
        }

        /// <summary>
        /// Same as the matching Create overload, but only rows whose IsClose column equals "N" are
        /// returned.
        /// </summary>
        public static Lookup UnClosed(DbTable table, DbColumn valueColumn, params Order[] orders)
        {
            return UnClosedBuild(table, valueColumn, orders).Generate();
        }

        public static Lookup UnClosed(DbTable table, DbColumn valueColumn, DbColumn textColumn, params Order[] orders)
        {
            return UnClosedBuild(table, valueColumn, textColumn, orders).Generate();
        }

        /// <summary>
        /// Only the value column is selected and passed to the builder; no separate text column
        /// name is given.
        /// </summary>
        public static LookupBuilder UnClosedBuild(DbTable table, DbColumn valueColumn, params Order[] orders)
        {
            // The IsClose filter is the only difference from the unfiltered Build overloads below.
            var query = new SelectQuery().From(table).Select(valueColumn)
                .Where(
                    table[SystemFields.IsClose] == "N"
                );
            // Ordering is added after the Where clause, using the caller's orders or else the
            // value column.
            AddOrderBy(query, valueColumn, orders);

            return new LookupBuilder(query, valueColumn.Name);
        }

        /// <summary>
        /// Two-column variant: selects value and text columns and passes both names, with the same
        /// IsClose filter.
        /// </summary>
        public static LookupBuilder UnClosedBuild(DbTable table, DbColumn valueColumn, DbColumn textColumn, params Order[] orders)
        {
            var query = new SelectQuery().From(table).Select(valueColumn, textColumn)
                .Where(
                    table[SystemFields.IsClose] == "N"
                );
            AddOrderBy(query, valueColumn, orders);

            return new LookupBuilder(query, valueColumn.Name, textColumn.Name);
        }

        /// <summary>
        /// Caller-supplied orders fully replace the default sort. Example: Build(t, c) with no
        /// orders sorts by c only; Build(t, c, o1) sorts by o1 only and not by c. When no orders
        /// are written at the call site, params supplies an empty array, which takes the default
        /// branch.
        /// </summary>
        private static void AddOrderBy(SelectQuery query, DbColumn valueColumn, params Order[] orders)
        {
            if (orders.IsNotEmpty())
            {
                query.OrderBy(orders);
            }
            else
            {
                query.OrderBy(valueColumn);
            }
        }

        /// <summary>
        /// Unfiltered lookup on any table: every row is returned, sorted as AddOrderBy decides.
        /// </summary>
        public static Lookup Create(DbTable table, DbColumn valueColumn, params Order[] orders)
        {
            return Build(table, valueColumn, orders).Generate();
        }

        public static Lookup Create(DbTable table, DbColumn valueColumn, DbColumn textColumn, params Order[] orders)
        {
            return Build(table, valueColumn, textColumn, orders).Generate();
        }

        /// <summary>
        /// Unfiltered builder selecting only the value column.
        /// </summary>
        public static LookupBuilder Build(DbTable table, DbColumn valueColumn, params Order[] orders)
        {
            var query = new SelectQuery().From(table).Select(valueColumn);
            AddOrderBy(query, valueColumn, orders);

            return new LookupBuilder(query, valueColumn.Name);
        }

        /// <summary>
        /// Unfiltered builder selecting value and text columns, with the text column name passed to
        /// LookupBuilder.
        /// </summary>
        public static LookupBuilder Build(DbTable table, DbColumn valueColumn, DbColumn textColumn, params Order[] orders)
        {
            var query = new SelectQuery().From(table).Select(valueColumn, textColumn);
            AddOrderBy(query, valueColumn, orders);

            return new LookupBuilder(query, valueColumn.Name, textColumn.Name);
        }
    }

    /// <summary>
    /// Immutable pointer to a document, optionally to one of its lines. Consumers should test
    /// HasLineNum rather than compare LineNum, because the header-only form stores -1.
    /// </summary>
    [Serializable]
    public class DocDIndex
    {
        public DocDIndex(int objType, int docEntry, string dispNum)
        {
            this.ObjType = objType;
            this.DocEntry = docEntry;
            this.DispNum = dispNum;
            // -1 marks "no line" together with HasLineNum false.
            this.LineNum = -1;
            this.HasLineNum = false;
        }

        public DocDIndex(int objType, int docEntry, string dispNum, int lineNum)
        {
            this.ObjType = objType;
            this.DocEntry = docEntry;
            this.DispNum = dispNum;
            this.LineNum = lineNum;
            this.HasLineNum = true;
        }

        public int ObjType { get; private set; }
        public int DocEntry { get; private set; }
        public string DispNum { get; private set; }
        public int LineNum { get; private set; }
        public bool HasLineNum { get; private set; }
    }

    /// <summary>
    /// Header-only document pointer: object type, entry and display number, with no line part.
    /// </summary>
    [Serializable]
    public class DocMIndex
    {
        public DocMIndex(int objType, int docEntry, string dispNum)
        {
            this.ObjType = objType;
            this.DocEntry = docEntry;
            this.DispNum = dispNum;
        }

        public int ObjType { get; private set; }
        public int DocEntry { get; private set; }
        public string DispNum { get; private set; }
    }

    /// <summary>
    /// One source-side reference of a document line. CompareTo gives a stable sort order, and
    /// DisplayLine gives a one-line text form.
    /// </summary>
    [Serializable]
    public class DocSourceInfo : IReferenceOverview, IComparable
    {
        public int LineNum { get; set; }
        public string BaseRef { get; set; }
        public int BaseType { get; set; }
        public DocInfoType BaseInfoType { get; set; }
        public int BaseEntry { get; set; }
        public int BaseDocKind { get; set; }
        public string BaseDispNum { get; set; }
        public int BaseLineNum { get; set; }

        public string BDataID { get; set; }
        public string BDataName { get; set; }
        public string BDataType { get; set; }
        public decimal Qty { get; set; }
        public decimal PriceFC { get; set; }
        public string FreeTxt { get; set; }


        /// <summary>
        /// Compares field by field and the first non-zero result decides: BaseInfoType, then
        /// LineNum, BaseType, BaseEntry, BaseLineNum. Example: equal info types with LineNum 2 and
        /// 5 return a negative value whatever the entries are. An argument that is not a
        /// DocSourceInfo makes item null, and reading its fields throws NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            var item = obj as DocSourceInfo;

            int value = this.BaseInfoType.CompareTo(item.BaseInfoType);
            if (value == 0)
                value = this.LineNum.CompareTo(item.LineNum);
            if (value == 0)
                value = this.BaseType.CompareTo(item.BaseType);
            if (value == 0)
                value = this.BaseEntry.CompareTo(item.BaseEntry);
            if (value == 0)
                value = this.BaseLineNum.CompareTo(item.BaseLineNum);

            return value;
        }

        /// <summary>
        /// Formats "BaseRef BDataID BDataName[Qty]" with at most six decimals and trailing zeros
        /// dropped. Example: "A1", "X", "Bolt", 2.500 gives "A1 X Bolt[2.5]". With LineNum 3 it
        /// becomes "3 - A1 X Bolt[2.5]". LineNum 0 or below adds no prefix.
        /// </summary>
        public string DisplayLine
        {
            get
            {
                var main = string.Format("{0} {1} {2}[{3:0.######}]", BaseRef, BDataID, BDataName, Qty);
                if (LineNum > 0)
                {
                    main = string.Format("{0} - {1}", LineNum, main);
                }
                return main;
            }
        }
    }

    /// <summary>
    /// Target-side counterpart of DocSourceInfo. It adds draft and release keys, which also take
    /// part in ordering.
    /// </summary>
    [Serializable]
    public class DocTargetInfo : IReferenceOverview, IComparable
    {
        public int LineNum { get; set; }
        public string TrgtRef { get; set; }
        public int TrgtType { get; set; }
        public DocInfoType TrgtInfoType { get; set; }
        public int TrgtEntry { get; set; }
        public int TrgtDocKind { get; set; }
        public string TrgtDispNum { get; set; }
        public int TrgtLineNum { get; set; }
        public int TrgtDraftKey { get; set; }
        public int TrgtReleaseKey { get; set; }

        public string BDataID { get; set; }
        public string BDataName { get; set; }
        public string BDataType { get; set; }
        public decimal Qty { get; set; }
        public decimal PriceFC { get; set; }
        public string FreeTxt { get; set; }


        /// <summary>
        /// Sort keys in order: TrgtInfoType, LineNum, TrgtType, TrgtEntry, TrgtDraftKey,
        /// TrgtReleaseKey, TrgtLineNum. The draft and release keys separate targets that share type
        /// and entry, before the target line number is compared.
        /// </summary>
        public int CompareTo(object obj)
        {
            var item = obj as DocTargetInfo;

            int value = this.TrgtInfoType.CompareTo(item.TrgtInfoType);
            if (value == 0)
                value = this.LineNum.CompareTo(item.LineNum);
            if (value == 0)
                value = this.TrgtType.CompareTo(item.TrgtType);
            if (value == 0)
                value = this.TrgtEntry.CompareTo(item.TrgtEntry);
            if (value == 0)
                value = this.TrgtDraftKey.CompareTo(item.TrgtDraftKey);
            if (value == 0)
                value = this.TrgtReleaseKey.CompareTo(item.TrgtReleaseKey);
            if (value == 0)
                value = this.TrgtLineNum.CompareTo(item.TrgtLineNum);

            return value;
        }

        /// <summary>
        /// Same layout as the source display line, with TrgtRef in place of BaseRef and the same
        /// LineNum prefix rule.
        /// </summary>
        public string DisplayLine
        {
            get
            {
                var main = string.Format("{0} {1} {2}[{3:0.######}]", TrgtRef, BDataID, BDataName, Qty);
                if (LineNum > 0)
                {
                    main = string.Format("{0} - {1}", LineNum, main);
                }
                return main;
            }
        }
    }

    /// <summary>
    /// One document in a trace: its identity and nullable date, plus arrays of the source and
    /// target entries linked to it. Both arrays are null until assigned.
    /// </summary>
    [Serializable]
    public class DocTracingInfo
    {
        public string ObjName { get; set; }
        public int ObjType { get; set; }
        public DocInfoType InfoType { get; set; }
        public int DocEntry { get; set; }
        public int DocKind { get; set; }
        public int DocNum { get; set; }
        public string DispNum { get; set; }
        public DateTime? DocDate { get; set; }

        public int LineNum { get; set; }

        public DocSourceTracingInfo[] Sources { get; set; }
        public DocTargetTracingInfo[] Targets { get; set; }
    }

    /// <summary>
    /// Source entry extended with a date and its own Sources array, so upstream links can be nested
    /// level by level.
    /// </summary>
    [Serializable]
    public class DocSourceTracingInfo : DocSourceInfo
    {
        public DateTime? DocDate { get; set; }

        /// <summary>
        /// Copies the listed base fields from info; DocDate and Sources start null and are filled
        /// by the caller.
        /// </summary>
        public DocSourceTracingInfo(DocSourceInfo info)
        {
            LineNum = info.LineNum;
            BaseRef = info.BaseRef;
            BaseType = info.BaseType;
            BaseInfoType = info.BaseInfoType;
            BaseEntry = info.BaseEntry;
            BaseDocKind = info.BaseDocKind;
            BaseDispNum = info.BaseDispNum;
            BaseLineNum = info.BaseLineNum;
            BDataID = info.BDataID;
            BDataName = info.BDataName;
            BDataType = info.BDataType;
            Qty = info.Qty;
            FreeTxt = info.FreeTxt;
        }

        public DocSourceTracingInfo[] Sources { get; set; }
    }

    /// <summary>
    /// Target entry extended with a date and its own Targets array for nesting downstream links.
    /// </summary>
    [Serializable]
    public class DocTargetTracingInfo : DocTargetInfo
    {
        public DateTime? DocDate { get; set; }

        /// <summary>
        /// Copies the listed base fields from info; DocDate and Targets start null.
        /// </summary>
        public DocTargetTracingInfo(DocTargetInfo info)
        {
            LineNum = info.LineNum;
            TrgtRef = info.TrgtRef;
            TrgtType = info.TrgtType;
            TrgtInfoType = info.TrgtInfoType;
            TrgtEntry = info.TrgtEntry;
            TrgtDocKind = info.TrgtDocKind;
            TrgtDispNum = info.TrgtDispNum;
            TrgtLineNum = info.TrgtLineNum;
            BDataID = info.BDataID;
            BDataName = info.BDataName;
            BDataType = info.BDataType;
            Qty = info.Qty;
            FreeTxt = info.FreeTxt;
        }

        public DocTargetTracingInfo[] Targets { get; set; }
    }

    /// <summary>
    /// Result row of a list search: the chosen value, its text, and any further column values keyed
    /// by name.
    /// </summary>
    public class ListFindData
    {
        public Object Value { get; set; }
        public Object Text { get; set; }

        public Dictionary<String, Object> Data { get; set; }
    }

    /// <summary>
    /// Describes a base document line to import from, with flags for whether quantity and price are
    /// carried over.
    /// </summary>
    [Serializable]
    public class ReferenceData
    {
        /// <summary>
        /// The parameterless form leaves ImportQuantity and ImportPrice false by bool default,
        /// unlike the other constructors, which set ImportPrice true.
        /// </summary>
        public ReferenceData() { }
        /// <summary>
        /// No quantity given: Quantity stays 0, ImportQuantity is false and ImportPrice is true.
        /// </summary>
        public ReferenceData(int baseType, int baseEntry, string baseDispNum, int baseLineNum)
        {
            BaseType = baseType;
            BaseEntry = baseEntry;
            BaseDispNum = baseDispNum;
            BaseLineNum = baseLineNum;
            ImportQuantity = false;
            ImportPrice = true;
        }
        /// <summary>
        /// A quantity is given, so both ImportQuantity and ImportPrice are true.
        /// </summary>
        public ReferenceData(int baseType, int baseEntry, string baseDispNum, int baseLineNum, decimal quantity)
        {
            BaseType = baseType;
            BaseEntry = baseEntry;
            BaseDispNum = baseDispNum;
            BaseLineNum = baseLineNum;
            Quantity = quantity;
            ImportQuantity = true;
            ImportPrice = true;
        }
        /// <summary>
        /// Same as the quantity form, but the caller decides ImportPrice.
        /// </summary>
        public ReferenceData(int baseType, int baseEntry, string baseDispNum, int baseLineNum, decimal quantity, bool importPrice)
        {
            BaseType = baseType;
            BaseEntry = baseEntry;
            BaseDispNum = baseDispNum;
            BaseLineNum = baseLineNum;
            Quantity = quantity;
            ImportQuantity = true;
            ImportPrice = importPrice;
        }

        public int BaseType { get; set; }
        public int BaseEntry { get; set; }
        public string BaseDispNum { get; set; }
        public int BaseLineNum { get; set; }
        public decimal Quantity { get; set; }
        public bool ImportQuantity { get; set; }
        public bool ImportPrice { get; set; }
        public string ExTxt { get; set; }
        public string ExTxt1 { get; set; }
        public string ExTxt2 { get; set; }

        /// <summary>
        /// Keeps only the header part of the reference.
        /// </summary>
        public DocMIndex ToMIndex()
        {
            return new DocMIndex(BaseType, BaseEntry, BaseDispNum);
        }

        public DocDIndex ToDIndex()
        {
            if (BaseLineNum > 0)
            {
                return new DocDIndex(BaseType, BaseEntry, BaseDispNum, BaseLineNum);
            } else
            {
                return new DocDIndex(BaseType, BaseEntry, BaseDispNum);
            }
        }
    }

    /// <summary>
    /// Quantity taken from one batch, identified by a type string and an integer key, plus three
    /// free-text extras.
    /// </summary>
    [Serializable]
    public class BatchReferenceData
    {
        public BatchReferenceData() { }
        public BatchReferenceData(string batchType, int batchKey, decimal quantity)
        {
            BatchType = batchType;
            BatchKey = batchKey;
            Quantity = quantity;
        }

        public string BatchType { get; set; }
        public int BatchKey { get; set; }
        public decimal Quantity { get; set; }
        public string ExTxt { get; set; }
        public string ExTxt1 { get; set; }
        public string ExTxt2 { get; set; }
    }

    /// <summary>
    /// Like DocDIndex but keyed by a string object UID instead of an integer type. It uses the same
    /// -1 / HasLineNum false convention for header-only references.
    /// </summary>
    [Serializable]
    public class VariableDIndex
    {
        public VariableDIndex(string objUid, int docEntry, string dispNum)
        {
            this.ObjUID = objUid;
            this.DocEntry = docEntry;
            this.DispNum = dispNum;
            this.LineNum = -1;
            this.HasLineNum = false;
        }

        public VariableDIndex(string objUid, int docEntry, string dispNum, int lineNum)
        {
            this.ObjUID = objUid;
            this.DocEntry = docEntry;
            this.DispNum = dispNum;
            this.LineNum = lineNum;
            this.HasLineNum = true;
        }

        public string ObjUID { get; private set; }
        public int DocEntry { get; private set; }
        public string DispNum { get; private set; }
        public int LineNum { get; private set; }
        public bool HasLineNum { get; private set; }
    }

    /// <summary>
    /// Header-only counterpart of VariableDIndex.
    /// </summary>
    [Serializable]
    public class VariableMIndex
    {
        public VariableMIndex(string objUid, int docEntry, string dispNum)
        {
            this.ObjUID = objUid;
            this.DocEntry = docEntry;
            this.DispNum = dispNum;
        }

        public string ObjUID { get; private set; }
        public int DocEntry { get; private set; }
        public string DispNum { get; private set; }
    }

    /// <summary>
    /// Outcome of a release check: whether release is needed, the data involved and, when it is,
    /// the operation, workflow and message. The private constructor means instances come only from
    /// NoNeed and Need.
    /// </summary>
    [Serializable]
    public class ReleaseResult
    {
        private ReleaseResult() { }

        /// <summary>
        /// The instance itself is excluded from serialization. instanceType keeps its
        /// assembly-qualified name so Instance can rebuild an object of that type later.
        /// </summary>
        [NonSerialized]
        private Object instance;
        private String instanceType;

        /// <summary>
        /// No instance or type name is recorded, so Instance returns null.
        /// </summary>
        public static ReleaseResult NoNeed(ISupportRelease data)
        {
            return new ReleaseResult { Data = data, NeedRelease = false };
        }
        /// <summary>
        /// instance must be non-null: its GetType call runs inside the initializer and would throw
        /// NullReferenceException on null.
        /// </summary>
        public static ReleaseResult Need(Object instance, ISupportRelease data, Object operation, ReleaseWorkflow workflow, string opMsg)
        {
            return new ReleaseResult
            {
                Data = data,
                Operation = operation,
                NeedRelease = true,
                Workflow = workflow,
                OpMsg = opMsg,
                instance = instance,
                instanceType = instance.GetType().AssemblyQualifiedName
            };
        }

        /// <summary>
        /// When the object has no instance but has a type name, for example after a round trip
        /// through serialization, it creates a new object of that type with its parameterless
        /// constructor and caches it. The new object carries none of the original's state, and a
        /// type without a public parameterless constructor makes Activator throw.
        /// </summary>
        public object Instance
        {
            get
            {
                if (instance == null && instanceType.IsNotEmpty())
                {
                    var type = LocalOS.Reflector.GetType(instanceType);
                    instance = Activator.CreateInstance(type);
                }
                return instance;
            }
        }
        public ISupportRelease Data { get; private set; }
        /// <summary>
        /// Not set by either factory; callers assign it afterwards.
        /// </summary>
        public object Draft { get; set; }
        public object Operation { get; private set; }
        public string OpMsg { get; private set; }
        public bool NeedRelease { get; private set; }
        public ReleaseWorkflow Workflow { get; private set; }

        /// <summary>
        /// Takes the record info from Data, preferring ISupportCusRelease.Info when Data implements
        /// it. When release is needed, the whole result is stored in Memory under a new GUID key
        /// for 30 minutes and the key goes into the returned ActionReleaseKey. Otherwise the key
        /// carries only the info.
        /// </summary>
        public ActionReleaseKey ToActionKey()
        {
            // as yields null when Data is not a RecordInfo, and that null is what is passed on
            // unless the custom-release branch replaces it.
            RecordInfo info = Data as RecordInfo;
            if (Data is ISupportCusRelease)
            {
                info = (Data as ISupportCusRelease).Info;
            }

            if (NeedRelease)
            {
                string key = System.Guid.NewGuid().ToString();
                // The last argument is the expiry in minutes passed to LocalOS.Memory.Set. A
                // reader must fetch the entry by this key within that time.
                Memory.Set(key, this, 30);
                return new ActionReleaseKey(info, key);
            }
            return new ActionReleaseKey(info);
        }
    }

    /// <summary>
    /// Typed wrapper over ReleaseResult. The factories build the inner result, and the members
    /// delegate to it, exposing Data as TInfo.
    /// </summary>
    [Serializable]
    public class ReleaseResult<TInfo> where TInfo : RecordInfo, ISupportRelease
    {
        private ReleaseResult(ReleaseResult inner)
        {
            Inner = inner;
        }

        public ReleaseResult Inner { get; private set; }

        public static ReleaseResult<TInfo> NoNeed(TInfo data)
        {
            return new ReleaseResult<TInfo>(ReleaseResult.NoNeed(data));
        }
        public static ReleaseResult<TInfo> Need(Object instance, TInfo data, Object operation, ReleaseWorkflow workflow, string opMsg)
        {
            return new ReleaseResult<TInfo>(ReleaseResult.Need(instance, data, operation, workflow, opMsg));
        }

        public TInfo Data
        {
            get
            {
                // The factories store a TInfo, so this cast returns it; it gives null only if
                // Inner.Data were something else.
                return Inner.Data as TInfo;
            }
        }

        public bool NeedRelease
        {
            get
            {
                return Inner.NeedRelease;
            }
        }

        public ActionReleaseKey ToActionKey()
        {
            return Inner.ToActionKey();
        }
    }
    
    /// <summary>
    /// Settings describing the approval workflow attached to a release: template identity, flow id,
    /// behaviour flags, the requesting object and operation, the applied profile and print layout,
    /// and mail and return options.
    /// </summary>
    [Serializable]
    public class ReleaseWorkflow
    {
        public string WtmID { get; set; }
        public string WtmName { get; set; }
        public string WtmLang { get; set; }
        public string WtmType { get; set; }
        public int? FlowVID { get; set; }
        public bool IsCustFlow { get; set; }
        public bool IsAutoRestore { get; set; }
        public bool IsEndNotify { get; set; }
        public bool IsEndNotifyReject { get; set; }
        public bool IsLmtCancel { get; set; }
        public bool IsKeepExec { get; set; }

        public bool IsGroup { get; set; }

        public string ReqObjSo { get; set; }
        public string ReqObjID { get; set; }
        public int? ReqObjMDK { get; set; }
        public string ReqObjKey { get; set; }
        public string ReqObjName { get; set; }
        public string OperationID { get; set; } //作業
        public string OperationName { get; set; }   //作業名稱
        public string ProfileID { get; set; }   //套用Paper



        public int? PrnID { get; set; } //套用包表


        public string TitleMacro { get; set; }  //主旨
        public string RequireNotes { get; set; }    //要求事項
        public bool CanReturnRequest { get; set; }  //可以退件
        public bool IsSendCancelMail { get; set; }  //發送簽核取消郵件
        public bool IsSendCCMail { get; set; }      //發送副本郵件

    }

    /// <summary>
    /// Static wrapper over LocalOS.Memory. In SaaS mode values are stored as Base64 text of
    /// SBinary-serialized bytes, so they must be serializable, and Get returns a deserialized copy
    /// rather than the stored object. Otherwise the object is stored as is. Set and Remove take a
    /// shared lock; Get and Contains do not.
    /// </summary>
    public static class Memory
    {
        readonly static Object lockObj = new object();
        public static void Set(string key, object value, int minutes)
        {
            lock (lockObj)
            {
                if (AppConfig.UseSaasMode)
                {
                    // Serialization happens inside the lock, so concurrent Set and Remove calls
                    // wait until the encoded value is written.
                    var b64 = Convert.ToBase64String(SBinary.Serialize(value));
                    LocalOS.Memory.Set(key, b64, minutes);
                }
                else
                {
                    LocalOS.Memory.Set(key, value, minutes);
                }
            }
        }

        /// <summary>
        /// In SaaS mode the stored value is cast to String. A non-string value placed under the key
        /// by other code would throw InvalidCastException. An empty string is treated as absent and
        /// gives null.
        /// </summary>
        public static object Get(string key)
        {
            if (AppConfig.UseSaasMode)
            {
                var b64String = (String)LocalOS.Memory.Get(key);
                if (b64String.IsNotEmpty())
                {
                    return SBinary.Deserialize(Convert.FromBase64String(b64String));
                }
                return null;
            }
            else
            {
                return LocalOS.Memory.Get(key);
            }
        }

        /// <summary>
        /// A null result becomes default(T), which is 0 for int and null for reference types.
        /// Otherwise the value is cast directly, so asking for the wrong type throws
        /// InvalidCastException.
        /// </summary>
        public static T Get<T>(string key)
        {
            var value = Get(key);
            if (value.IsNotNull())
            {
                return (T)value;
            }
            return default(T);
        }

        /// <summary>
        /// The existence check and the removal run under the same lock used by Set, so they happen
        /// together with respect to other Set and Remove calls.
        /// </summary>
        public static void Remove(string key)
        {
            lock (lockObj)
            {
                if (LocalOS.Memory.Contains(key))
                {
                    LocalOS.Memory.Remove(key);
                }
            }
        }

        public static bool Contains(string key)
        {
            return LocalOS.Memory.Contains(key);
        }
    }


    /// <summary>
    /// Names of the standard print-tracking fields, and routines that stamp print count, user and
    /// time into whichever of them a record has.
    /// </summary>
    public class PrintFields
    {
        public const string PrnCount = "PrnCount";
        public const string PrnDate = "PrnDate";
        public const string PrnTime = "PrnTime";
        public const string PrnUserSign = "PrnUserSign";
        public const string PrnUserName = "PrnUserName";

        /// <summary>
        /// Resolves the current user in a fixed order: main session, then the customer session if
        /// that service is registered, then each registered sub-session in GetSubs order. The first
        /// non-null session wins, and SessionUser.SYS is returned when none is active.
        /// </summary>
        private static SessionUser GetCurrentUser()
        {
            var session = AppRoot.Get<ISessionService>().CurrentOrNull;
            if (session != null)
            {
                return session.ToUser();
            }

            if (AppRoot.IsRegister<ICustSessionService>())
            {
                var custSession = AppRoot.Get<ICustSessionService>().CurrentOrNull;
                if (custSession != null)
                {
                    return custSession.ToUser();
                }
            }

            foreach (var subId in SubID.GetSubs())
            {
                if (AppRoot.IsRegister<ISubSessionService>(subId))
                {
                    var subService = AppRoot.Get<ISubSessionService>(subId);
                    var subSession = subService.CurrentOrNull;
                    if (subSession != null)
                    {
                        return subService.ToUser(subSession);
                    }
                }
            }

            return SessionUser.SYS;
        }

        /// <summary>
        /// Fills five groups in order: counts, user sign, user name, date, time. Within each group
        /// the standard field comes first, then the custom fields from custFillInfo. Only names
        /// present in info.Schema are written, others are skipped silently. Returns the written
        /// names in that same order.
        /// </summary>
        public static string[] FillPrnData(RecordInfo info, string userId, string userName, PrintCustFillInfo custFillInfo)
        {
            List<String> fields = new List<String>();
            if (info.Schema.Exists(PrnCount))
            {
                // A null or empty count is treated as 0. Example: null becomes 1 and 4 becomes 5.
                // A custom count list that repeats PrnCount raises it twice and lists it twice.
                var count = info[PrnCount].ToNInt() ?? 0;
                info[PrnCount] = (count + 1);
                fields.Add(PrnCount);
            }

            // Custom count fields get the same increment; each one that exists is added to the
            // returned list.
            custFillInfo.CountFields.ForEach(field =>
            {
                if (info.Schema.Exists(field))
                {
                    var count = info[field].ToNInt() ?? 0;
                    info[field] = (count + 1);
                    fields.Add(field);
                }
            });

            // userId goes into sign fields and userName into name fields, exactly as passed;
            // nothing here looks up the session user.
            if (info.Schema.Exists(PrnUserSign))
            {
                info[PrnUserSign] = userId;
                fields.Add(PrnUserSign);
            }

            custFillInfo.UserSignFields.ForEach(field =>
            {
                if (info.Schema.Exists(field))
                {
                    info[field] = userId;
                    fields.Add(field);
                }
            });

            if (info.Schema.Exists(PrnUserName))
            {
                info[PrnUserName] = userName;
                fields.Add(PrnUserName);
            }

            custFillInfo.UserNameFields.ForEach(field =>
            {
                if (info.Schema.Exists(field))
                {
                    info[field] = userName;
                    fields.Add(field);
                }
            });

            // Helper.NowDate is read once for each date field written.
            if (info.Schema.Exists(PrnDate))
            {
                info[PrnDate] = Helper.NowDate;
                fields.Add(PrnDate);
            }

            custFillInfo.DateFields.ForEach(field =>
            {
                if (info.Schema.Exists(field))
                {
                    info[field] = Helper.NowDate;
                    fields.Add(field);
                }
            });

            // Time fields are stamped with Helper.NowTime, separately from the date fields.
            if (info.Schema.Exists(PrnTime))
            {
                info[PrnTime] = Helper.NowTime;
                fields.Add(PrnTime);
            }

            custFillInfo.TimeFields.ForEach(field =>
            {
                if (info.Schema.Exists(field))
                {
                    info[field] = Helper.NowTime;
                    fields.Add(field);
                }
            });

            return fields.ToArray();
        }

        /// <summary>
        /// Same algorithm as the RecordInfo overload, but field existence is checked against
        /// dbTable columns instead of the record schema. info is cast to RecordInfo for each
        /// access, so a VRecordInfo that is not a RecordInfo at runtime throws InvalidCastException
        /// on the first field that exists.
        /// </summary>
        public static string[] FillPrnData(DbTable dbTable, VRecordInfo info, string userId, string userName, PrintCustFillInfo custFillInfo)
        {
            List<String> fields = new List<String>();
            if (dbTable.Contains(PrnCount))
            {
                // Uses the same counting rule as the other overload: a null count starts from 0,
                // so the first print stores 1.
                var count = ((RecordInfo)info)[PrnCount].ToNInt() ?? 0;
                ((RecordInfo)info)[PrnCount] = count + 1;
                fields.Add(PrnCount);
            }

            custFillInfo.CountFields.ForEach(field =>
            {
                if (dbTable.Contains(field))
                {
                    var count = ((RecordInfo)info)[field].ToNInt() ?? 0;
                    ((RecordInfo)info)[field] = count + 1;
                    fields.Add(field);
                }
            });

            if (dbTable.Contains(PrnUserSign))
            {
                ((RecordInfo)info)[PrnUserSign] = userId;
                fields.Add(PrnUserSign);
            }

            custFillInfo.UserSignFields.ForEach(field =>
            {
                if (dbTable.Contains(field))
                {
                    ((RecordInfo)info)[field] = userId;
                    fields.Add(field);
                }
            });

            if (dbTable.Contains(PrnUserName))
            {
                ((RecordInfo)info)[PrnUserName] = userName;
                fields.Add(PrnUserName);
            }

            custFillInfo.UserNameFields.ForEach(field =>
            {
                if (dbTable.Contains(field))
                {
                    ((RecordInfo)info)[field] = userName;
                    fields.Add(field);
                }
            });

            if (dbTable.Contains(PrnDate))
            {
                ((RecordInfo)info)[PrnDate] = Helper.NowDate;
                fields.Add(PrnDate);
            }

            custFillInfo.DateFields.ForEach(field =>
            {
                if (dbTable.Contains(field))
                {
                    ((RecordInfo)info)[field] = Helper.NowDate;
                    fields.Add(field);
                }
            });

            if (dbTable.Contains(PrnTime))
            {
                ((RecordInfo)info)[PrnTime] = Helper.NowTime;
                fields.Add(PrnTime);
            }

            custFillInfo.TimeFields.ForEach(field =>
            {
                if (dbTable.Contains(field))
                {
                    ((RecordInfo)info)[field] = Helper.NowTime;
                    fields.Add(field);
                }
            });

            // Only fields that exist in dbTable are listed, in group order: counts, sign, name,
            // date, time.
            return fields.ToArray();
        }


    }
}
