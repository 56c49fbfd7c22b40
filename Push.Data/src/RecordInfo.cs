/*
 * Holds one data record as an object array whose positions line up with the RecordSchema fields,
 * plus nested Singles and Multiples detail sets. Writes through the indexers convert values to the
 * field's type, and AcceptChanges copies the current values into a baseline that IsChanged and
 * GetOrigValue compare against. Clone, Load and RebuildSelf copy values field by field. Load and
 * RebuildSelf match fields by name and VType, and they copy reflected custom properties only
 * between records of the same type other than VRecordInfo. Validate and Calculate call InfoHelper
 * and then pass down to the details, with counters marking that a call is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Push.Utils;
using Push.Core;

namespace Push.Data
{
    /// <summary>
    /// 数据的记录信息。
    /// </summary>
    [Serializable]
    public class RecordInfo : IDataSchema, IDataClone, IDataLoad, IDataIntegrity, IDataChanged, IDataMapping
    {
        /// <summary>
        /// The array reference never changes, and its length is fixed at construction by the
        /// schema's default values; Mapping(object[]) copies into it instead of replacing it.
        /// </summary>
        private readonly object[] listVals;
        /// <summary>
        /// This stays null until AcceptChanges, or until RebuildSelf copies from a source that has
        /// a baseline. While it is null there is no baseline, IsChanged reports every field as
        /// changed, and GetOrigValue throws.
        /// </summary>
        private object[] listOrigVals;
        /// <summary>
        /// These are counters rather than flags, and they change in try/finally. A nested Validate
        /// or Calculate on the same record therefore keeps the state non-zero until the outermost
        /// call returns, even when a call throws.
        /// </summary>
        private int inValidate = 0;
        private int inCalculate = 0;

        /// <summary>
        /// 初始化<see cref="RecordInfo"/>类的新实例。
        /// </summary>
        /// <param name="schema">信息的结构。</param>
        /// <exception cref="ArgumentNullException"><paramref name="schema"/>为空引用。</exception>
        public RecordInfo(RecordSchema schema)
        {
            if (schema == null)
                Throw.ArguNull("schema");

            Schema = schema;
            Singles = new RecordSingles();
            Multiples = new RecordMultiples();
            // Values start from schema.CopyDefValues(), and a new record has no baseline and empty
            // detail sets.
            listVals = schema.CopyDefValues();
        }

        #region 字段属性

        /// <summary>
        /// 获得或设置结构。
        /// </summary>
        [NonStringSerializedAttribute]
        public RecordSchema Schema
        {
            get;
            private set;
        }

        /// <summary>
        /// 获得单一细节集。
        /// </summary>
        [NonStringSerializedAttribute]
        public RecordSingles Singles
        {
            get;
            private set;
        }

        /// <summary>
        /// 获得多个细节集。
        /// </summary>
        [NonStringSerializedAttribute]
        public RecordMultiples Multiples
        {
            get;
            private set;
        }

        #endregion

        #region 成员

        /// <summary>
        /// 获得或设置指定下标的记录列值。
        /// </summary>
        /// <param name="index">下标。</param>
        /// <returns>字段值。</returns>
        /// <exception cref="IndexOutOfRangeException">索引或键超出集合的界限。</exception>
        /// <exception cref="CastException">当设置时类型不能转换。</exception>
        [NonStringSerializedAttribute]
        public object this[int index]
        {
            // The getter returns the stored value with no conversion, and an index outside the
            // schema throws IndexOutOfRangeException.
            get { return listVals[index]; }
            set
            {
                RecordField field = Schema[index];
                // Decimal fields go through ToNDecimal with the field's Digits, and every other
                // type goes through ToVal. A write records nothing; changes are found only later
                // by comparing with the baseline.
                if (field.Type != VType.Decimal)
                    listVals[index] = VHelper.ToVal(field.Type, value);
                else
                    listVals[index] = VHelper.ToNDecimal(value, field.Properties.Digits);
            }
        }

        /// <summary>
        /// 获得或设置指定字段名的值。
        /// </summary>
        /// <param name="propName">字段名。</param>
        /// <returns>字段值。</returns>
        /// <exception cref="NotSupportedException">字段名不存在。</exception>
        [NonStringSerializedAttribute]
        public object this[string propName]
        {
            get
            {
                // An unknown name throws through Throw.NotMapping instead of returning null. A
                // known name goes through the int indexer, so setting by name gets the same type
                // conversion.
                int idx = Schema.MappingIndex(propName);
                if (idx == -1)
                    Throw.NotMapping(propName);

                return this[idx];
            }
            set
            {
                int idx = Schema.MappingIndex(propName);
                if (idx == -1)
                    Throw.NotMapping(propName);

                this[idx] = value;
            }
        }

        /// <summary>
        /// 判断指定字段是否存在。
        /// </summary>
        /// <param name="propName"></param>
        /// <returns></returns>
        public bool Exists(string propName)
        {
            return Schema.MappingIndex(propName) != -1;
        }

        /// <summary>
        /// 获取指定字段信息。
        /// </summary>
        /// <param name="propName">字段名。</param>
        /// <returns>字段信息。</returns>
        /// <exception cref="NotSupportedException">字段名不存在。</exception>
        public RecordField GetField(string propName)
        {
            int idx = Schema.MappingIndex(propName);
            if (idx == -1)
                Throw.NotMapping(propName);

            return Schema[idx];
        }

        #endregion

        #region 方法

        /// <summary>
        /// 将当前值标记为原始值。
        /// </summary>
        public void AcceptChanges()
        {
            // The baseline is a shallow copy, so a mutable reference value is shared with the
            // current array and changing it in place does not show up in IsChanged.
            listOrigVals = new object[listVals.Length];
            Array.Copy(listVals, 0, listOrigVals, 0, listVals.Length);
        }

        /// <summary>
        /// 检查属性值是否被修改过。
        /// </summary>
        /// <param name="propName">属性名。</param>
        /// <returns>如修改返回<see langword="true"/>，否则返回<see langword="false"/>。</returns>
        /// <exception cref="NotSupportedException"><paramref name="propName"/>不存在。</exception>
        public bool IsChanged(string propName)
        {
            int idx = Schema.MappingIndex(propName);
            if (idx == -1)
                Throw.NotMapping(propName);

            if (listOrigVals.IsNotEmpty())
            {
            	RecordField field = Schema[idx];
                // The current value is wrapped as an IValue of the field's type and compared with
                // IsEqual, so the comparison uses the value's typed equality rather than reference
                // identity.
                IValue v = VHelper.NewVal(field.Type, listVals[idx]);
                return !v.IsEqual(listOrigVals[idx]);
            }
            return true;
        }

        /// <summary>
        /// 获取指定属性的原始值。
        /// </summary>
        /// <param name="propName">属性名。</param>
        /// <returns>原始值。</returns>
        /// <exception cref="NotSupportedException"><paramref name="propName"/>不存在。</exception>
        /// <exception cref="WarnException">属性无原始值可获取。</exception>
        public object GetOrigValue(string propName)
        {
            int idx = Schema.MappingIndex(propName);
            if (idx == -1)
                Throw.NotMapping(propName);
            if (listOrigVals.IsEmpty())
            {
                throw new WarnException(1020005, string.Format(R.G(102023002), propName));
            }

            return listOrigVals[idx];
        }

        /// <summary>
        /// 试着读取指定属性的原始值。
        /// </summary>
        /// <param name="propName">属性名。</param>
        /// <param name="origValue">属性原始值。</param>
        /// <returns>读取成功返回<see langword="true"/>，否则返回<see langword="false"/>。</returns>
        public bool TryGetOrigValue(string propName, out object origValue)
        {
            // Unlike GetOrigValue, an unknown name or a missing baseline returns false instead of
            // throwing.
            origValue = null;

            int idx = Schema.MappingIndex(propName);
            if (idx != -1 && listOrigVals.IsNotEmpty())
            {
                origValue = listOrigVals[idx];
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获得记录列值的副本。
        /// </summary>
        /// <returns>记录列值的副本。</returns>
        public object[] Mapping()
        {
            // The copy is shallow: the array is new, but reference-type values are shared with the
            // record.
            object[] copy = new object[listVals.Length];
            Array.Copy(listVals, 0, copy, 0, listVals.Length);
            return copy;
        }

        /// <summary>
        /// 用副本值重载当前值。
        /// </summary>
        /// <param name="listValues">副本值。</param>
        /// <exception cref="ArgumentNullException"><paramref name="listValues"/>为空。</exception>
        /// <exception cref="ArgumentOutOfRangeException">副本值数不正确。</exception>
        public void Mapping(object[] listValues)
        {
            // Exactly listVals.Length items are copied. A null array throws ArgumentNullException,
            // a shorter array throws ArgumentException, and the extra items of a longer array are
            // ignored. The baseline is not touched.
            Array.Copy(listValues, 0, listVals, 0, listVals.Length);
        }

        #endregion

        #region IClone Implementation

        /// <summary>
        /// 获得自已。
        /// </summary>
        /// <returns>自已。</returns>
        public object Self()
        {
            // Self leaves UseDD off, so every field value is copied including NotClone fields.
            // ApplyDetails is off, so the copy keeps the empty detail sets its constructor made.
            return Clone(new CloneSettings { UseDD = false, ApplyDetails = false });
        }

        /// <summary>
        /// 获得当前实例的一个新实例。
        /// </summary>
        /// <returns>一个新实例。</returns>
        public object Clone()
        {
            return Clone(CloneSettings.Default);
        }

        /// <summary>
        /// 拷贝当前实例的一个新实例。
        /// </summary>
        /// <returns>当前实例的一个新实例。</returns>
        public object Copy()
        {
            return Clone(CloneSettings.All);
        }

        /// <summary>
        /// 根据克隆设置获得当前实例的一个新实例。
        /// </summary>
        /// <param name="settings">克隆设置。</param>
        /// <returns>当前实例的一个新实例。</returns>
        public object Clone(CloneSettings settings)
        {
            // NewClone passes the same Schema instance to the clone. By default it uses
            // Activator.CreateInstance(GetType(), Schema), so a derived type without a constructor
            // taking a RecordSchema must override NewClone.
            RecordInfo clone = NewClone() as RecordInfo;
            for (int i = 0; i < Schema.Count; i++)
            {
                RecordField field = Schema[i];

                // With UseDD set, fields marked NotClone keep the clone's default value, and all
                // other values are copied by reference.
                if (!settings.UseDD || !field.Properties.NotClone)
                    clone.listVals[i] = listVals[i];
            }

            if (settings.CopyCustProps)
            {
                // Only the exact type VRecordInfo is excluded. Properties that cannot be both read
                // and written, and properties that hold a record or a RecordTable, are skipped, so
                // nested objects are not shared with the clone.
                if (GetType() != typeof(VRecordInfo))
                {
                    InfoSchema infoSchema = InfoSchemaFactory.Get(GetType());
                    infoSchema.Custs.ForEach(cust =>
                    {
                        Type valueType = cust.Property.PropertyType;
                        if (cust.Property.CanRead && cust.Property.CanWrite &&
                            !InfoHelper.IsRecord(valueType) && !InfoHelper.IsRecordTable(valueType))
                        {
                            object val = cust.Property.GetValue(this);
                            cust.Property.SetValue(clone, val, null);
                        }
                    });
                }
            }

            // Details的克隆
            if (settings.ApplyDetails)
            {
                // CloneDetails replaces the clone's Singles and Multiples with clones made using
                // the same settings.
                CloneDetails(clone, settings);
            }

            return clone;
        }

        /// <summary>
        /// 在被派生类重写时，负责创建克隆对象。
        /// </summary>
        /// <returns>克隆对象。</returns>
        protected virtual object NewClone()
        {
            return Activator.CreateInstance(GetType(), Schema);
        }

        /// <summary>
        /// 在被派生类重写时，负责创建克隆对象的细节部分。
        /// </summary>
        /// <param name="clone"></param>
        /// <param name="settings"></param>
        protected virtual void CloneDetails(object clone, CloneSettings settings)
        {
            RecordInfo newClone = clone as RecordInfo;
            newClone.Singles = (RecordSingles) Singles.Clone(settings);
            newClone.Multiples = (RecordMultiples) Multiples.Clone(settings);
        }
        #endregion

        #region IDataLoad Implementation

        /// <summary>
        /// 加载数据项。
        /// </summary>
        /// <param name="data">待加载的数据项。</param>
        public void Load(object data)
        {
            Load(data, LoadSettings.Default);
        }

        /// <summary>
        /// 根据加载设置加载数据项。
        /// </summary>
        /// <param name="data">待加载的数据项。</param>
        /// <param name="settings">加载设置。</param>
        public void Load(object data, LoadSettings settings)
        {
            // data is expected to be a RecordInfo; any other object becomes null, and the first
            // use of loadInfo then throws NullReferenceException.
            RecordInfo loadInfo = data as RecordInfo;

            // The table filter uses this record's table identifier, not the source's, and field
            // filtering uses this record's field names.
            string tableId = InfoHelper.CalcTableID(this);
            if (settings.IsValidTable(tableId))
            {
                for (int i = 0; i < Schema.Count; i++)
                {
                    RecordField field = Schema[i];

                    if (settings.IsValid(tableId, field.Name))
                    {
                        int iLoad = loadInfo.Schema.MappingIndex(field.Name);
                        // Only fields present in the source under the same name with the same
                        // VType are loaded, and all other fields keep their values. The value is
                        // written straight to the array because the types already match.
                        if (iLoad != -1 && field.Type == loadInfo.Schema[iLoad].Type)
                        {
                            object val = this[i];
                            object loadVal = loadInfo[iLoad];

                            // Example with Read=IgnoreNull and Write=IgnoreValue: a source value
                            // that formats empty is never read, and a source "B" is written only
                            // when the target's current value formats empty. With Read=All and
                            // Write=All every matched field is overwritten.
                            if (settings.Read == LoadRead.All ||
                                (settings.Read == LoadRead.IgnoreNull && string.Format("{0}", loadVal).IsNotEmpty()))
                            {
                                if (settings.Write == LoadWrite.All ||
                                    (settings.Write == LoadWrite.IgnoreValue && string.Format("{0}", val).IsEmpty()))
                                    listVals[i] = loadVal;
                            }
                        }
                    }
                }

                Type infoType = loadInfo.GetType();
                // Custom properties are copied only when both records have the same runtime type
                // and that type is not VRecordInfo. They pass the same Read and Write tests as the
                // fields.
                if (GetType() == infoType && infoType != typeof(VRecordInfo))
                {
                    InfoSchema infoSchema = InfoSchemaFactory.Get(infoType);
                    infoSchema.Custs.ForEach(cust =>
                    {
                        Type valueType = cust.Property.PropertyType;
                        if (cust.Property.CanRead && cust.Property.CanWrite &&
                            !InfoHelper.IsRecord(valueType) && !InfoHelper.IsRecordTable(valueType))
                        {
                            object val = cust.Property.GetValue(this);
                            object loadVal = cust.Property.GetValue(loadInfo);

                            if (settings.Read == LoadRead.All ||
                                (settings.Read == LoadRead.IgnoreNull && string.Format("{0}", loadVal).IsNotEmpty()))
                            {
                                if (settings.Write == LoadWrite.All ||
                                    (settings.Write == LoadWrite.IgnoreValue && string.Format("{0}", val).IsEmpty()))
                                    cust.Property.SetValue(this, loadVal, null);
                            }
                        }
                    });
                }
            }

            // Details are loaded whenever settings.Details is non-zero, even when the table filter
            // skipped this record's own fields.
            if (settings.Details != 0)
            {
                LoadDetails(data, settings);
            }
        }

        /// <summary>
        /// 负责加载数据项细节。
        /// </summary>
        /// <param name="data">待加载的数据项。</param>
        /// <param name="settings">加载设置。</param>
        protected virtual void LoadDetails(object data, LoadSettings settings)
        {
            RecordInfo loadInfo = data as RecordInfo;
            Singles.Load(loadInfo.Singles, settings);
            Multiples.Load(loadInfo.Multiples, settings);
        }
        #endregion

        /// <summary>
        /// 重建数据项（自身相关，如 Io）。
		/// 为了 IO 不会主动重置数据，而是依靠原始数据重建。
        /// </summary>
        /// <param name="data">待重建的对象。</param>
        public void RebuildSelf(object data)
        {
            RecordInfo loadInfo = data as RecordInfo;

            string tableId = InfoHelper.CalcTableID(this);
            // When the source has a baseline, this record's baseline is first reset to its own
            // current values, and then the matched fields take the source's original values.
            // Unmatched fields therefore look unchanged. When the source has no baseline, this
            // record's existing baseline is kept.
            if (loadInfo.listOrigVals != null)
            {
                listOrigVals = new object[listVals.Length];
                Array.Copy(listVals, 0, listOrigVals, 0, listVals.Length);
            }
            
            // 仅属性名相同且类型相同才做投射
            for (int i = 0; i < Schema.Count; i++)
            {
                RecordField field = Schema[i];
                int iLoad = loadInfo.Schema.MappingIndex(field.Name);
                // Unlike Load, there are no read, write or table settings here: every field that
                // matches by name and VType is overwritten.
                if (iLoad != -1 && field.Type == loadInfo.Schema[iLoad].Type)
                {
                    listVals[i] = loadInfo.listVals[iLoad];
                    if (loadInfo.listOrigVals != null)
                        listOrigVals[i] = loadInfo.listOrigVals[iLoad];
                }
            }
            // Custom properties are overwritten unconditionally, even when the source value is
            // null.
            Type infoType = loadInfo.GetType();
            if (GetType() == infoType && infoType != typeof(VRecordInfo))
            {
                InfoSchema infoSchema = InfoSchemaFactory.Get(infoType);
                infoSchema.Custs.ForEach(cust =>
                {
                    Type valueType = cust.Property.PropertyType;
                    if (cust.Property.CanRead && cust.Property.CanWrite &&
                        !InfoHelper.IsRecord(valueType) && !InfoHelper.IsRecordTable(valueType))
                    {
                        object val = cust.Property.GetValue(loadInfo);
                        cust.Property.SetValue(this, val, null);
                    }
                });
            }
        }

        #region IValidation Implementation

        /// <summary>
        /// 验证信息是否完整。
        /// </summary>
        /// <exception cref="WarnException">验证失败。</exception>
        public void Validate()
        {
            string errMsg = string.Empty;
            if (!Validate(out errMsg))
            {
                // The exception carries the full joined message from ValidateContent, which can
                // cover this record and its details.
                throw new WarnException(1020004, errMsg);
            }
        }

        /// <summary>
        /// 获得所处的数据验证状态。
        /// </summary>
        /// <returns>验证状态。</returns>
        protected bool InValidate()
        {
            return inValidate != 0;
        }

        /// <summary>
        /// 验证信息的完整性。
        /// </summary>
        /// <param name="errMsg">验证失败的提示语。</param>
        /// <returns>验证成功返回<see langword="true"/>，否则返回<see langword="false"/>。</returns>
        public bool Validate(out string errMsg)
        {
            try
            {
                ++inValidate;
                return ValidateContent(out errMsg);
            }
            finally
            {
                --inValidate;
            }
        }

        /// <summary>
        /// 在被派生类重载时，负责验证对象的完整性。
        /// </summary>
        /// <param name="errMsg">验证失败的提示语。</param>
        /// <returns>验证成功返回<see langword="true"/>，否则返回<see langword="false"/>。</returns>
        protected virtual bool ValidateContent(out string errMsg)
        {
            bool result = true;
            List<string> listErrMsg = new List<string>();
            string tempErr = string.Empty;

            // All three checks run even after a failure. The record's own errors are headed by a
            // line built from R.G(102021001) and this record's ToString, and the details' messages
            // follow on separate lines.
            if (!InfoHelper.Validate(this, out tempErr))
            {
                result = false;
                listErrMsg.Add(string.Format(R.G(102021001), this) + Environment.NewLine + tempErr);
            }
            if (!Singles.Validate(out tempErr))
            {
                result = false;
                listErrMsg.Add(tempErr);
            }
            if (!Multiples.Validate(out tempErr))
            {
                result = false;
                listErrMsg.Add(tempErr);
            }

            errMsg = string.Join(Environment.NewLine, listErrMsg);
            return result;
        }
        #endregion

        #region ICalculation Implementation

        /// <summary>
        /// 获得所处的数据计算状态。
        /// </summary>
        /// <returns>验证状态。</returns>
        protected bool InCalculate()
        {
            return inCalculate != 0;
        }

        /// <summary>
        /// 计算对象。
        /// </summary>
        public void Calculate()
        {
            try
            {
                ++inCalculate;
                CalculateContent();
            }
            finally
            {
                --inCalculate;
            }
        }

        /// <summary>
        /// 在被派生类重载时，负责计算数据对象。
        /// </summary>
        protected virtual void CalculateContent()
        {
            // The record's own calculated fields run before Singles and Multiples, so detail
            // expressions see parent values that are already recalculated.
            InfoHelper.Calculate(this);
            Singles.Calculate();
            Multiples.Calculate();
        }
        #endregion

        /// <summary>
        /// 扩展的不带类型的数据，用于自由扩展，JsonAll进行序列化。
        /// </summary>
        [JsonExtensionData]
        [NonStringSerialized]
        public Dictionary<string, object> ExData { get; set; }

        /// <summary>
        /// 获取主键值的字符串形式。
        /// </summary>
        /// <returns>主键值的字符串形式。</returns>
        [NonStringSerialized]
        public string KeyTitle
        {
            get
            {
                // This is rebuilt on every access, so it always reflects the current key values.
                return BuildKeyTitle();
            }
        }

        /// <summary>
        /// 获取主键值。
        /// </summary>
        [NonStringSerialized]
        public PrimaryKey PrimaryKey
        {
            get
            {
                // Each access builds a new PrimaryKey, so changing the returned object does not
                // change the record.
                return BuildPrimaryKey();
            }
        }

        /// <summary>
        /// 在被派生类重载的情况下获得 <see cref="KeyTitle"/> 的值。
        /// </summary>
        /// <returns></returns>
        protected virtual string BuildKeyTitle()
        {
            return InfoHelper.GetKeyDesc(this);
        }

        /// <summary>
        /// 在被派生类重载的情况下获得 <see cref="PrimaryKey"/> 的值。
        /// </summary>
        /// <returns></returns>
        protected virtual PrimaryKey BuildPrimaryKey()
        {
            return InfoHelper.GetPKeys(this);
        }

        /// <summary>
        /// 返回表示当前对象的字符串。
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A non-empty Schema.Description is used as the format with KeyTitle as its argument.
            // When it is empty, the runtime type's short name takes its place as the format.
            string desc = Schema.Description;
            if (desc.IsEmpty())
            {
                return Fmt.Format(GetType().Name, KeyTitle);
            }
            return Fmt.Format(desc, KeyTitle);
        }
    }
}
