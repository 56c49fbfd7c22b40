/*
 * Shared base for the query builders: it resolves mapped column names against a DbTable and turns
 * column/value pairs into query parameters. Lookups throw a WarnException naming the table and
 * column instead of returning null. NewValue appends a DbParameter to the shared Parameters
 * collection and returns a DbColumnValue that refers to it by column name, so the query and its
 * parameter list grow together. The three GetKeyValues overloads collect key values from a
 * PrimaryKey, from a mapped value array, or from the object itself through the map keys' getters.
 */
using System;
using System.Collections.Generic;
using Push.Data.Mapping;
using Push.Core;
using Push.Diagnostics;
using Push.Data.Query;

namespace Push.Data.Server
{
    public class BaseDbBuilder
    {
        /// <summary>
        /// The parameter collection is stored as given, so the caller's collection receives every
        /// parameter that NewValue adds.
        /// </summary>
        public BaseDbBuilder(IMapSchema schema, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            this.Schema = schema;
            this.Parameters = parameters;
            this.Fmt = fmt;
        }

        #region Public Properties
        public DbParameterCollection Parameters { get; }
        
        public ISqlFormatter Fmt { get; }

        public IMapSchema Schema { get; }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Searches only the table's key columns and throws NotExistDbColumn when the name is not
        /// found.
        /// </summary>
        protected DbKeyColumn GetDbKey(DbTable dbTable, string keyColName)
        {
            DbKeyColumn dbCol = dbTable.GetDbKey(keyColName);
            if (dbCol is null)
                throw new WarnException((int)EnumError.NotExistDbColumn, String.Format(R.G((int)EnumGlossay.TableColumnNotExist), dbTable.Name, keyColName));

            return dbCol;
        }

        /// <summary>
        /// Ordinary columns are tried first, then key columns, so a key column named by a mapped
        /// field still resolves. It throws only when neither lookup finds the name.
        /// </summary>
        protected DbColumn GetDbCol(DbTable dbTable, string colName)
        {
            DbColumn dbCol = dbTable.GetDbCol(colName);
            if( dbCol is null )
                dbCol = dbTable.GetDbKey(colName);
            if (dbCol is null)
                throw new WarnException((int)EnumError.NotExistDbColumn, String.Format(R.G((int)EnumGlossay.TableColumnNotExist), dbTable.Name, colName));

            return dbCol;
        }

        protected DbColumn GetDyCol(DbTable dbTable, string colName)
        {
            DbColumn dbCol = dbTable.GetDyCol(colName);
            if (dbCol is null)
                throw new WarnException((int)EnumError.NotExistDbColumn, String.Format(R.G((int)EnumGlossay.TableColumnNotExist), dbTable.Name, colName));

            return dbCol;
        }

        /// <summary>
        /// Every key column of the table must have an entry in primaryKey. Values are produced in
        /// the table's key order, and PrimaryKey entries that are not table keys are ignored.
        /// Example: keys (A, B) with primaryKey {B=2} leaves A unmatched, so it throws
        /// PrimaryKeyNotMatch listing "A". Parameters for keys matched before the throw are already
        /// in Parameters.
        /// </summary>
        protected DbColumnValue[] GetKeyValues(DbTable dbTable, PrimaryKey primaryKey)
        {
            List<string> keyNames = new List<string>();
            
            List<DbColumnValue> dbColValues = new List<DbColumnValue>();

            foreach (DbKeyColumn dbKey in dbTable.DbKeys)
            {
                int pindex = primaryKey.IndexOf(dbKey.Name);
                if (pindex != -1)
                {
                    dbColValues.Add(NewValue(dbKey, primaryKey[pindex].Value));
                }
                else
                    keyNames.Add(dbKey.Name);
            }

            if (keyNames.Count > 0)
                throw new WarnException((int)EnumError.PrimaryKeyNotMatch, String.Format(R.G((int)EnumGlossay.PrimaryKeyNotMatch), dbTable.Name, String.Join(", ", keyNames.ToArray()) ));

            return dbColValues.ToArray();
        }

        /// <summary>
        /// The names of all table keys accepted by keyMatch are collected as required, then each is
        /// struck off once a mapped value is found for it. Schema keys absent from recordSchema are
        /// skipped and so remain reported as missing. Example: keyMatch accepts A and B, and the
        /// record maps only A, so it throws PrimaryKeyNotFull listing "B".
        /// </summary>
        protected DbColumnValue[] GetKeyValues(DbTable mTable, Predicate<DbKeyColumn> keyMatch, RecordSchema recordSchema, object[] mapValues )
        {
            List<string> keyNames = new List<string>();

            foreach(DbKeyColumn dbKey in mTable.DbKeys)
            {
                if (IsKeyMatch(keyMatch, dbKey))
                {
                    keyNames.Add(dbKey.Name);
                }
            }       
            
            List<DbColumnValue> dbColValues = new List<DbColumnValue>();

            foreach (IMapKey mKey in this.Schema.Keys)
            {
                int mkindex = recordSchema.MappingIndex(mKey.MapName);
                if (mkindex != -1)
                {
                    // Throws if the schema key names a column that is not a key of the table.
                    DbKeyColumn dbKey = GetDbKey(mTable, mKey.DbColumn);

                    if( IsKeyMatch(keyMatch, dbKey ) ) 
                    {
                        dbColValues.Add(NewValue(dbKey, mapValues[mkindex]));
                        keyNames.Remove(dbKey.Name);
                    }
                }
            }

            if (keyNames.Count > 0)
                throw new WarnException((int)EnumError.PrimaryKeyNotFull, String.Format(R.G((int)EnumGlossay.PrimaryKeyNotFull), mTable.Name, String.Join(", ", keyNames.ToArray())));

            return dbColValues.ToArray();
        }

        /// <summary>
        /// Uses the same required-then-strike scheme, but every schema key is read from info
        /// through GetValue, so no key is skipped for being unmapped.
        /// </summary>
        protected DbColumnValue[] GetKeyValues(DbTable mTable, Predicate<DbKeyColumn> keyMatch, object info)
        {
            List<string> keyNames = new List<string>();

            foreach (DbKeyColumn dbKey in mTable.DbKeys)
            {
                if (IsKeyMatch(keyMatch, dbKey))
                {
                    keyNames.Add(dbKey.Name);
                }
            }       
            
            List<DbColumnValue> dbColValues = new List<DbColumnValue>();

            foreach (IMapKey mKey in this.Schema.Keys)
            {
                DbKeyColumn dbKey = GetDbKey(mTable, mKey.DbColumn);

                if (IsKeyMatch(keyMatch, dbKey))
                {
                    dbColValues.Add(NewValue(dbKey, mKey.GetValue(info)));
                    keyNames.Remove(dbKey.Name);
                }
            }

            if (keyNames.Count > 0)
                throw new WarnException((int)EnumError.PrimaryKeyNotFull, String.Format(R.G((int)EnumGlossay.PrimaryKeyNotFull), mTable.Name, String.Join(", ", keyNames.ToArray())));

            return dbColValues.ToArray();
        }


        protected bool IsKeyMatch( Predicate<DbKeyColumn> keyMatch, DbKeyColumn dbKeyCol)
        {
            // A null predicate makes every key column match.
            return keyMatch == null || keyMatch(dbKeyCol);
        }

        protected DbColumnValue NewValue(DbColumn column, object value)
        {
            // The parameter's name is the formatter's rendering of the column name, and the
            // returned value refers to it through an ExternParameter carrying the plain column
            // name.
            DbParameter parameter = new DbParameter(Fmt.ParameterFormat(column.Name), column.Type, column.Size, value);
            ExternParameter xParameter = new ExternParameter(column.Name);

            Parameters.Add(parameter);
            return new DbColumnValue(column, xParameter);
        }

        #endregion
    }
}
