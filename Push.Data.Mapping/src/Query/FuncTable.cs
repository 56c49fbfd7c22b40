/*
 * Represents a table-valued function call used as a source table, rendered as the function SQL
 * followed by an optional alias. Its columns are not declared ahead: GetColumn creates a view
 * column with an empty track the first time a name is asked for and returns that same column on
 * later requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Push.Data.Query
{
    [Serializable]
    public class FuncTable : BaseTable
    {

        public FuncTable(string funcName, params object[] funcParams)
        {
            this.FuncName = funcName;
            this.FuncParams = funcParams;

            this.listColumns = new NamedCollection<ViewColumn>();
        }

        public string FuncName { get; }

        public object[] FuncParams { get; }

        /// <summary>
        /// Columns already created are rebuilt against the new instance, so they belong to the copy
        /// and not to the original.
        /// </summary>
        protected override BaseTable AsNew()
        {
            FuncTable newObj = new FuncTable(FuncName, FuncParams);
            foreach (var item in this.listColumns)
            {
                newObj.listColumns.Add(item.ToViewColumn(newObj));
            }
            return newObj;
        }

        public override System.Collections.ICollection Columns => this.listColumns;

        protected override BaseColumn GetColumn(string columnName)
        {
            int idx = this.listColumns.MappingIndex(columnName);
            if (idx == -1)
            {
                this.listColumns.Add(new ViewColumn(this, columnName, ColumnTrack.Empty));
                idx = this.listColumns.Count - 1;
            }
            return this.listColumns[idx];
        }

        public override bool Contains(string columnName)
        {
            return this.listColumns.Exists(columnName);
        }

        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            string sql = fmt.ToTableFunctionSql(parameters, FuncName, FuncParams);
            // The alias is looked up from the formatter's naming for this instance; a blank result
            // means no alias is written.
            string alias = fmt.Naming.GetAlias(this);
            if (!alias.IsBlank())
            {
                return fmt.Concat(sql, fmt.Separator.Table_Alias, fmt.IdFormat(alias));
            }
            return sql;
        }


        /// Private Members
        private NamedCollection<ViewColumn> listColumns;
    }
}
