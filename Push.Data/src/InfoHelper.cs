/*
 * Static helpers that work on RecordInfo instances: building the primary key and its text form,
 * resolving a table identifier, checking fields against their NotNull and check-expression rules,
 * evaluating calculated fields, and collecting a record tree into MacroData. A record that
 * implements ITableVariable supplies its own key names and table name. Other records fall back to
 * the reflected InfoSchema from InfoSchemaFactory, or to the TableAttribute or type name.
 * Validation and calculation both use ExecMacro, which fills field values into an expression
 * string before Calculator.Eval runs it. BuildMacro walks singles, multiples and VRecordInfo
 * details recursively, so one MacroData ends up with one table per distinct table identifier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Push.Utils;
using Push.Core;

namespace Push.Data
{
    /// <summary>
    /// RecordInfo常用方法集。
    /// </summary>
    public static class InfoHelper
    {
        /// <summary>
        /// 获得给定信息记录的主键。
        /// </summary>
        /// <param name="info">信息记录。</param>
        /// <returns>主键。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="info"/>为空。</exception>
        public static PrimaryKey GetPKeys(RecordInfo info)
        {
            if (info == null)
                Throw.ArguNull("info");

            // The two branches name entries differently: an ITableVariable record uses each DbKeys
            // entry both as the key name and as the field to read, while a reflected schema reads
            // the property Name and stores the value under DbColumn.
            PrimaryKey key = new PrimaryKey();
            if (info is ITableVariable)
            {
                (info as ITableVariable).DbKeys.ForEach(keyName => 
                {
                    RecordField field = info.Schema[keyName];
                    // The PrimaryKey indexer overwrites an existing entry whose key matches
                    // through IsEqual and otherwise appends one, so a repeated key name keeps only
                    // its last value.
                    key[keyName] = info[keyName];
                });
            }
            else
            {
                InfoSchema schema = InfoSchemaFactory.Get(info.GetType());
                foreach (InfoKeyProperty iKey in schema.Keys)
                {
                    // Example: a key property named OrderNo with DbColumn ORDER_NO gives
                    // key["ORDER_NO"] = info["OrderNo"].
                    key[iKey.DbColumn] = info[iKey.Name];
                }
            }

            return key;
        }

        /// <summary>
        /// 获得给定信息记录主键的描述形式。
        /// </summary>
        /// <param name="info">信息记录。</param>
        /// <returns>主键值的字符串数组，逗号分隔。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="info"/>为空。</exception>
        public static string GetKeyDesc(RecordInfo info)
        {
            if (info == null)
                Throw.ArguNull("info");

            // Values go through Convert.ToString, and null or empty results are dropped, so they
            // leave no empty slot in the joined text.
            List<string> listKeys = new List<string>();
            if (info is ITableVariable)
            {
                (info as ITableVariable).DbKeys.ForEach(keyName =>
                {
                    string key = Convert.ToString(info[keyName]);
                    if (key.IsNotEmpty())
                        listKeys.Add(key);
                });
            }
            else
            {
                InfoSchema schema = InfoSchemaFactory.Get(info.GetType());
                foreach (InfoKeyProperty iKey in schema.Keys)
                {
                    string key = Convert.ToString(info[iKey.Name]);
                    if (key.IsNotEmpty())
                        listKeys.Add(key);
                }
            }

            // Example: key values 5, null and "A" join to "5, A"; a record with no keys, or with
            // only empty key values, gives an empty string.
            string keyDesc = string.Join(", ", listKeys.ToArray());
            return keyDesc;
        }

        /// <summary>
        /// 计算表标识。
        /// </summary>
        /// <param name="infoType">信息类型。</param>
        /// <returns>表标识。</returns>
        public static string CalcTableID(Type infoType)
        {
        	// TableAttribute.Table takes precedence over the type's short Name; the two overloads
        	// below repeat this rule and must be kept in step with it.
        	if (infoType.IsDefined<TableAttribute>())
        	{
				TableAttribute tableAttr = infoType.GetAttribute<TableAttribute>();
        		return tableAttr.Table;
        	}

        	return infoType.Name;
        }

		/// <summary>
		/// 计算给定信息记录的表标识。
		/// </summary>
		/// <param name="info">信息记录。</param>
		/// <returns>表标识。</returns>
		public static string CalcTableID(RecordInfo info)
        {
        	// An ITableVariable record's DbTable wins over anything declared on its type, so two
        	// instances of one class can report different table identifiers.
        	if (info is ITableVariable)
        		return (info as ITableVariable).DbTable;

        	Type infoType = info.GetType();
        	if (infoType.IsDefined<TableAttribute>())
        	{
				TableAttribute tableAttr = infoType.GetAttribute<TableAttribute>();
        		return tableAttr.Table;
        	}

        	return infoType.Name;
        }

        /// <summary>
        /// 计算给定信息记录表的表标识。
        /// </summary>
        /// <param name="recordTable">信息记录表。</param>
        /// <returns>表标识。</returns>
        public static string CalcTableID(ICollection recordTable)
        {
        	if (recordTable is ITableVariable)
        		return (recordTable as ITableVariable).DbTable;

        	// The record type comes from the first generic argument of the collection's runtime
        	// type, so a collection that is neither ITableVariable nor generic makes the [0] index
        	// throw IndexOutOfRangeException.
        	Type infoType = recordTable.GetType().GetGenericArguments()[0];
        	if (infoType.IsDefined<TableAttribute>())
        	{
				TableAttribute tableAttr = infoType.GetAttribute<TableAttribute>();
        		return tableAttr.Table;
        	}

        	return infoType.Name;
        }

        /// <summary>
        /// 验证信息记录的数据完整性。
        /// </summary>
        /// <param name="info">信息记录。</param>
        /// <param name="errMsg">仅当<paramref name="info"/>的统一完整性验证失败时返回错误提示语，否则为空值。</param>
        /// <returns>验证成功返回true，否则返回false。</returns>
        public static bool Validate(RecordInfo info, out string errMsg)
        {
            // Both checks always run, even after the first one fails, so one call reports every
            // problem; errMsg holds text only from the checks that failed and is empty when both
            // pass.
            bool result = true;
            List<string> listErrMsg = new List<string>();
            string tempErr = string.Empty;
            if (!ValidateNotNull(info, out tempErr))
            {
                result = false;
                listErrMsg.Add(tempErr);
            }
            tempErr = string.Empty;
            if (!ValidateExpression(info, out tempErr))
            {
                result = false;
                listErrMsg.Add(tempErr);
            }

            errMsg = string.Join(string.Empty, listErrMsg);
            return result;
        }

        /// <summary>
        /// A field marked NotNull fails when its value, formatted with "{0}", is blank. A null
        /// value formats as an empty string, so null fails too. The descriptions of all failing
        /// fields are joined with ", " into one message built from the R.G(102022001) template.
        /// That message is also built when nothing fails, but Validate only uses it on failure.
        /// </summary>
        private static bool ValidateNotNull(RecordInfo info, out string errMsg)
        {
            bool validate = true;
            List<string> listErrMsg = new List<string>();
            for (int i = 0; i < info.Schema.Count; i++)
            {
                RecordField field = info.Schema[i];

                if (field.Properties.NotNull)
                {
                    if (string.Format("{0}", info[i]).IsBlank())
                    {
                        validate = false;
                        listErrMsg.Add(GetFieldDesc(field));
                    }
                }
            }
            errMsg = string.Format(R.G(102022001), string.Join(", ", listErrMsg));
            return validate;
        }

        /// <summary>
        /// ExprCheck selects the rule. "ID" or "Identify" applies a name pattern, "CheckID" and
        /// "CheckName" call the Record.Charsets checks, and any other text is evaluated as a
        /// boolean expression. Each failing field adds one message line.
        /// </summary>
        private static bool ValidateExpression(RecordInfo info, out string errMsg)
        {
            bool validate = true;
            List<string> listErrMsg = new List<string>();
            for (int i = 0; i < info.Schema.Count; i++)
            {
                RecordField field = info.Schema[i];

                if (field.Properties.ExprCheck.IsNotEmpty())
                {
                    string expr = field.Properties.ExprCheck;
                    if (expr.IsEqual("ID") || expr.IsEqual("Identify"))
                    {
                        // The value's text must match the pattern: a letter or underscore followed
                        // by letters, digits or any of _ $ @ #.
                        if (!string.Format("{0}", info[i]).IsMatch(@"[a-zA-Z_][a-zA-Z0-9_$@#]*"))
                        {
                            validate = false;
                            listErrMsg.Add(string.Format(R.G(102022002), GetFieldDesc(field)));
                        }
                    }
                    else if (expr.IsEqual("CheckID"))
                    {
                        string fixedText = string.Empty;
                        // The out text from the charset check is put into the message, so the user
                        // sees the text the check returned next to the field name.
                        if (!Record.Charsets.CheckID(string.Format("{0}", info[i]), out fixedText))
                        {
                            validate = false;
                            listErrMsg.Add(string.Format(R.G(102022004), GetFieldDesc(field), fixedText));
                        }
                    }
                    else if (expr.IsEqual("CheckName"))
                    {
                        string fixedText = string.Empty;
                        if (!Record.Charsets.CheckName(string.Format("{0}", info[i]), out fixedText))
                        {
                            validate = false;
                            listErrMsg.Add(string.Format(R.G(102022004), GetFieldDesc(field), fixedText));
                        }
                    }
                    else
                    {
                        // evalRet starts false, and every exception from macro expansion,
                        // evaluation or the (bool) cast is swallowed. An expression that cannot be
                        // evaluated, or that yields null or a non-bool, therefore counts as a
                        // failed check.
                        bool evalRet = false;
                        try
                        {
                            string exprItpr = ExecMacro(info, i, expr);
                            evalRet = (bool)Calculator.Eval(exprItpr);
                        }
                        catch(Exception) { }
                        if (!evalRet)
                        {
                            validate = false;

                            // ExprCheckMsg is expanded with the same macros as the check, so it
                            // can show current field values; without it the raw expression text is
                            // shown.
                            string sTemplate = field.Properties.ExprCheckMsg;
                            sTemplate = sTemplate.IsNotEmpty() ? ExecMacro(info, i, sTemplate) : expr;
                            listErrMsg.Add(string.Format(R.G(102022003), GetFieldDesc(field), sTemplate));
                        }
                    }
                }
            }

            errMsg = string.Join(Environment.NewLine, listErrMsg);
            return validate;
        }

        /// <summary>
        /// Description is preferred in messages, and Name is the fallback when Description is
        /// empty.
        /// </summary>
        private static string GetFieldDesc(RecordField field)
        {
            return field.Description.IsNotEmpty() ? field.Description : field.Name;
        }

        /// <summary>
        /// The reader's first delegate accepts the macro name "this" or any name the schema has.
        /// The second delegate returns the value of field index for "this" and the named field's
        /// value otherwise. Example: for field Price, a reference to "this" resolves to
        /// info[index], and a reference to Qty resolves to info["Qty"]. The interpreted string goes
        /// back to the caller for Calculator.Eval.
        /// </summary>
        private static string ExecMacro(RecordInfo info, int index, string exprCheck)
        {
            MacroData macroData = new MacroData();
            macroData.Values.Add(new MacroFuncReader(
                macro =>
                {
                    return macro.Name.IsEqual("this") || info.Schema.Exists(macro.Name);
                },
                macro =>
                {
                    return macro.Name.IsEqual("this") ? info[index] : info[macro.Name];
                }));
            return Push.Utils.Macro.InterpretToExpr(exprCheck, macroData);
        }

        /// <summary>
        /// 计算记录的通用计算值。
        /// </summary>
        /// <param name="info">信息记录。</param>
        public static void Calculate(RecordInfo info)
        {
            // Fields are computed in schema order, and each result is written back before the next
            // field runs. A later field's ExprCalc therefore sees values already recalculated,
            // while an earlier field sees the old values of later fields.
            for (int i = 0; i < info.Schema.Count; i++)
            {
                RecordField field = info.Schema[i];

                if (field.Properties.ExprCalc.IsNotEmpty())
                {
                    string expr = field.Properties.ExprCalc;
                    // Any failure leaves that field's value unchanged and is not reported, and the
                    // loop continues with the next field.
                    try
                    {
                        string exprItpr = ExecMacro(info, i, expr);
                        object v = Calculator.Eval(exprItpr);
                        // The result is converted to the field's VType, and the RecordInfo indexer
                        // converts it again on assignment, applying Properties.Digits for Decimal
                        // fields.
                        info[i] = VHelper.ToVal(field.Type, v);
                    }
                    catch (Exception) {}
                }
            }
        }

        /// <summary>
        /// 获得给定信息记录的宏数据集。
        /// </summary>
        /// <param name="info">信息记录。</param>
        /// <returns>宏数据集。</returns>
        public static MacroData BuildMacro(RecordInfo info)
        {
            MacroData macro = new MacroData();
            FillMacroData(macro, info);
            return macro;
        }
        /// <summary>
        /// 获得给定信息记录表的宏数据集。
        /// </summary>
        /// <param name="recordTable">信息记录表。</param>
        /// <returns>宏数据集。</returns>
        public static MacroData BuildMacro(ICollection recordTable)
        {
            MacroData macro = new MacroData();
            string tableId = InfoHelper.CalcTableID(recordTable);
            // A collection that implements IDataSchema has its table registered before the loop,
            // so the table exists even when the collection has no rows. Elements that are not
            // RecordInfo are skipped.
            if (recordTable is IDataSchema)
            {
                macro.Tables.Add(new MacroRecordTable(tableId, (recordTable as IDataSchema).Schema));
            }
            foreach (object info in recordTable)
            {
                if (info is RecordInfo)
                {
                    FillMacroData(macro, info as RecordInfo);
                }
            }
            return macro;
        }

        /// <summary>
        /// The record goes into the table matching its CalcTableID, and that table is created from
        /// the record's own Schema when it is missing. The method then recurses into Singles,
        /// Multiples and VRecordInfo Details, so every nested record lands in its own table.
        /// </summary>
        private static void FillMacroData(MacroData data, RecordInfo info)
        {
            string tableId = InfoHelper.CalcTableID(info);
            // Find returns the base table type, so the result is cast back to MacroRecordTable
            // before AddInfo can be called.
            MacroRecordTable table = (MacroRecordTable)data.Tables.Find(t => t.TableID.IsEqual(tableId));
            if (table == null)
            {
                table = new MacroRecordTable(tableId, info.Schema);
                data.Tables.Add(table);
            }
            table.AddInfo(info);

            info.Singles.ForEach(kv => 
            {
                FillMacroData(data, kv.Value as RecordInfo);
            });
            info.Multiples.ForEach(kv => 
            {
                ICollection infos = kv.Value as ICollection;
                string dTableId = InfoHelper.CalcTableID(infos);
                // The detail table is registered before its rows are visited, so an empty multiple
                // still appears in MacroData; this cast requires each multiple collection to
                // implement IDataSchema.
                if (!data.Tables.Exists(t => t.TableID.IsEqual(dTableId)))
                    data.Tables.Add(new MacroRecordTable(dTableId, (infos as Push.Data.IDataSchema).Schema));
                foreach (object dInfo in kv.Value as ICollection)
                {
                    FillMacroData(data, dInfo as RecordInfo);
                }
            });

            if (info is VRecordInfo)
            {
                (info as VRecordInfo).Details.ForEach(vTable => 
                {
                    // VRecordInfo detail tables are keyed by their DbTable. Each row is visited
                    // through FillMacroData, which also walks that row's own nested details.
                    if (!data.Tables.Exists(t => t.TableID.IsEqual(vTable.DbTable)))
                        data.Tables.Add(new MacroRecordTable(vTable.DbTable, vTable.Schema));
                    foreach (VRecordInfo vInfo in vTable)
                    {
                        FillMacroData(data, vInfo);
                    }
                });
            }
        }

        /// <summary>
        /// 检查对象类型是否为 <see cref="RecordInfo"/> 类及其子类。
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsRecord(Type type)
        {
            // This returns true for RecordInfo and for every type derived from it, including
            // VRecordInfo.
            return typeof(RecordInfo).IsAssignableFrom(type);
        }

        /// <summary>
        /// 检查对象类型是否为 <see cref="RecordTable{TRecord}"/> 类及其子类。
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsRecordTable(Type type)
        {
            // Only types whose generic definition is exactly RecordTable<> match. A non-generic
            // class derived from RecordTable<T> returns false, and so does a generic class derived
            // from it.
            return type.IsGenericType &&
                typeof(RecordTable<>) == type.GetGenericTypeDefinition();
        }
    }
}
