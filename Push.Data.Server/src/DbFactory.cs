/*
 * Static entry point that turns entity types and objects into calls on MapDbFactory and turns the
 * returned DataRow or DataTable back into entities. Each method builds a MapParameter from the
 * entity type: the runtime type of the object for single-object writes, and typeof(TInfo)
 * otherwise. The shorter overloads only fold criteria and orders into a FindPa, or supply
 * FindOptions.Default, before calling a full form. Results are built either as RecordInfo
 * subclasses, from a RecordSchema filled by position, or as plain objects, by matching column
 * names to writable properties. The ByKey and ByCriterias overloads follow the same path but shape
 * the RecordSchema from those fields.
 */
using Push.Core;
using Push.Data.Mapping;
using Push.Data.Query;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Push.Utils;

namespace Push.Data.Server
{
    /// <summary>
    /// 数据库遍历器
    /// </summary>
    public static class DbFactory
    {
        #region 主要对 info 和 RecordTable<TInfo> 进行的 增 删 改 获取方法

        /// <summary>
        /// 创建对象
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static int Create(object info)
        {
            // info.GetType() is used, so a derived instance is mapped as its own type rather than
            // the declared one; a null info throws NullReferenceException here.
            MapParameter pa = new MapParameter(info.GetType());
            return MapDbFactory.Create(pa, info);
        }
        /// <summary>
        /// 更新对象
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static int Update(object info)
        {
            // Update, the column-limited Update overloads and Delete use the same runtime-type
            // mapping as Create.
            MapParameter pa = new MapParameter(info.GetType());
            return MapDbFactory.Update(pa, info);
        }
        /// <summary>
        /// 更新对象
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static int Update(object info, params string[] uptColumns)
        {
            MapParameter pa = new MapParameter(info.GetType());
            return MapDbFactory.Update(pa, info, uptColumns);
        }
        /// <summary>
        /// 更新对象
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static int Update(object info, params DbColumn[] uptColumns)
        {
            MapParameter pa = new MapParameter(info.GetType());
            return MapDbFactory.Update(pa, info, uptColumns);
        }
        /// <summary>
        /// 删除对象
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static int Delete(object info)
        {
            MapParameter pa = new MapParameter(info.GetType());
            return MapDbFactory.Delete(pa, info);
        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="recordTable"></param>
        /// <returns></returns>
        public static int Create<TInfo>(RecordTable<TInfo> recordTable) where TInfo : RecordInfo
        {
            // An empty table returns 0 without building a MapParameter or calling MapDbFactory.
            // The mapped type comes from TInfo, not from the rows.
            if (recordTable.IsNotEmpty())
            {
                MapParameter pa = new MapParameter(typeof(TInfo));
                return MapDbFactory.Create(pa, recordTable);
            }
            return 0;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="recordTable"></param>
        /// <param name="uptColumns"></param>
        /// <returns></returns>
        public static int Update<TInfo>(RecordTable<TInfo> recordTable, params string[] uptColumns) where TInfo : RecordInfo
        {
            // Follows the same empty rule as Create: with no rows the result is 0 and nothing is
            // called.
            if (recordTable.IsNotEmpty())
            {
                MapParameter pa = new MapParameter(typeof(TInfo));
                return MapDbFactory.Update(pa, recordTable, uptColumns);
            }
            return 0;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="recordTable"></param>
        /// <param name="uptColumns"></param>
        /// <returns></returns>
        public static int Update<TInfo>(RecordTable<TInfo> recordTable, params DbColumn[] uptColumns) where TInfo : RecordInfo
        {
            // This is the DbColumn form of the table update; it follows the same empty rule and
            // passes the columns along.
            if (recordTable.IsNotEmpty())
            {
                MapParameter pa = new MapParameter(typeof(TInfo));
                return MapDbFactory.Update(pa, recordTable, uptColumns);
            }
            return 0;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="recordTable"></param>
        /// <returns></returns>
        public static int Delete<TInfo>(RecordTable<TInfo> recordTable) where TInfo : RecordInfo
        {
            // Follows the same empty rule: an empty table returns 0 and nothing is deleted.
            if (recordTable.IsNotEmpty())
            {
                MapParameter pa = new MapParameter(typeof(TInfo));
                return MapDbFactory.Delete(pa, recordTable);
            }
            return 0;
        }
        #endregion

        #region Count Exists

        /// <summary>
        /// 通过项目总数,C#强类型写法不需要 key参数
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="findPa"></param>
        /// <returns></returns>
        public static int Count<TInfo>(FindOptions options, FindPa findPa)
        {
            // TInfo has no RecordInfo constraint here, so Count and Exists also work for plain
            // entity types.
            MapParameter pa = new MapParameter(typeof(TInfo));
            return MapDbFactory.Count(options, pa, findPa);
        }

        /// <summary>
        /// 判定是否存在,C#强类型写法不需要 key参数
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool Exists<TInfo>(FindOptions options, object key)
        {
            MapParameter pa = new MapParameter(typeof(TInfo));
            // The key may be a FindKey, a PrimaryKey or a single raw value; BuildFindKey turns
            // each of these into a FindKey.
            FindKey findKey = BuildFindKey(pa, key);
            return MapDbFactory.Exists(options, pa, findKey);
        }

        /// <summary>
        /// Count
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static int Count<TInfo>(params ICriterion[] criterias)
        {
            // The criteria are built into a FindPa and counted with FindOptions.Default.
            FindPa findPa = FindPa.Build(criterias);
            return Count<TInfo>(FindOptions.Default, findPa);
        }
        /// <summary>
        /// Exists
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool Exists<TInfo>(object key)
        {
            return Exists<TInfo>(FindOptions.Default, key);
        }
        #endregion

        #region 单值获取
        /// <summary>
        /// 创建查找主键
        /// </summary>
        /// <param name="pa"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static FindKey BuildFindKey(IMapParameter pa, object key)
        {
            // Tries the accepted key shapes in order: a FindKey is returned as it is, a PrimaryKey
            // is wrapped, and anything else is taken as the value of the only key column.
            FindKey findKey;
            findKey = key as FindKey;
            if (findKey != null)
            {
                return findKey;
            }
            PrimaryKey primaryKey;
            primaryKey = key as PrimaryKey;
            if (primaryKey != null)
            {
                return FindKey.Build(primaryKey);
            }

            // A raw value cannot fill a composite key, so a table with more than one key column
            // throws WarnException.
            if (pa.DbTable.DbKeys.Count > 1)
                throw new WarnException(1080007, R.G(108008001));

            // With exactly one key column, for example Id, a key of 5 becomes a PrimaryKey with Id
            // = 5. With no key columns the loop adds nothing, and an empty PrimaryKey is built.
            primaryKey = new PrimaryKey();
            foreach (var col in pa.DbTable.DbKeys)
            {
                primaryKey[col.Name] = key;
            }
            return FindKey.Build(primaryKey);
        }

        /// <summary>
        /// 通过字段映射查询主键C#强类型写法不需要 key参数
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static TInfo FindByPrimaryKey<TInfo>(FindOptions options, object key)
        {
            MapParameter pa = new MapParameter(typeof(TInfo));
            FindKey findKey = BuildFindKey(pa, key);
            // When the returned row is null, ToInfo returns default(TInfo), which is null for
            // reference types.
            DataRow dataRow = MapDbFactory.FindByPrimaryKey(options, pa, findKey);
            return ToInfo<TInfo>(dataRow, pa.Schema);
        }

        /// <summary>
        /// 通过条件查询第一个实体
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="findPa"></param>
        /// <returns></returns>
        public static TInfo FindFirst<TInfo>(FindOptions options, FindPa findPa)
        {
            MapParameter pa = new MapParameter(typeof(TInfo));
            // As with FindByPrimaryKey, a null row becomes default(TInfo).
            DataRow dataRow = MapDbFactory.FindFirst(options, pa, findPa);
            return ToInfo<TInfo>(dataRow, pa.Schema);
        }

        /// <summary>
        /// 通过条件查询第一个实体
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static TInfo FindFirst<TInfo>(FindOptions options, params ICriterion[] criterias)
        {
            // The criteria-only and ordered overloads below build a FindPa and call the FindPa
            // form, keeping the options they are given.
            FindPa findPa = FindPa.Build(criterias);
            return FindFirst<TInfo>(options, findPa);
        }

        /// <summary>
        /// 通过条件查询第一个实体
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="orders"></param>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static TInfo FindFirst<TInfo>(FindOptions options, Order[] orders, params ICriterion[] criterias)
        {
            FindPa findPa = FindPa.Build(orders, criterias);
            return FindFirst<TInfo>(options, findPa);
        }
        #endregion

        #region 列表获取

        /// <summary>
        /// 查询
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="findPa"></param>
        /// <returns></returns>
        public static RecordTable<TInfo> FindAll<TInfo>(FindOptions options, FindPa findPa) where TInfo : RecordInfo
        {
            MapParameter pa = new MapParameter(typeof(TInfo));
            // The rows go through ToTable, which always builds RecordInfo objects, as the
            // constraint on TInfo requires.
            DataTable dataRows = MapDbFactory.FindAll(options, pa, findPa);
            return ToTable<TInfo>(dataRows, pa.Schema);
        }

        /// <summary>
        /// 通过条件查询实体集合
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static RecordTable<TInfo> FindAll<TInfo>(FindOptions options, params ICriterion[] criterias) where TInfo : RecordInfo
        {
            FindPa findPa = FindPa.Build(criterias);
            return FindAll<TInfo>(options, findPa);
        }

        /// <summary>
        /// 通过条件查询实体集合
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="orders"></param>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static RecordTable<TInfo> FindAll<TInfo>(FindOptions options, Order[] orders, params ICriterion[] criterias) where TInfo : RecordInfo
        {
            FindPa findPa = FindPa.Build(orders, criterias);
            return FindAll<TInfo>(options, findPa);
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="topCount"></param>
        /// <param name="findPa"></param>
        /// <returns></returns>
        public static RecordTable<TInfo> FindAll<TInfo>(FindOptions options, int topCount, FindPa findPa) where TInfo : RecordInfo
        {
            MapParameter pa = new MapParameter(typeof(TInfo));
            // The topCount form passes the count to MapDbFactory.FindAll together with the same
            // FindPa; the conversion is the same as for the plain FindAll.
            DataTable dataRows = MapDbFactory.FindAll(options, pa, findPa, topCount);
            return ToTable<TInfo>(dataRows, pa.Schema);
        }

        /// <summary>
        /// 查询数组
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="findPa"></param>
        /// <returns></returns>
        public static List<TInfo> FindArray<TInfo>(FindOptions options, FindPa findPa)
        {
            MapParameter pa = new MapParameter(typeof(TInfo));
            // Unlike FindAll, the result is a plain List and TInfo need not derive from
            // RecordInfo; ToArray decides how each row is built.
            DataTable dataRows = MapDbFactory.FindAll(options, pa, findPa);
            return ToArray<TInfo>(dataRows, pa.Schema);
        }

        /// <summary>
        /// 查询数组
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="topCount"></param>
        /// <param name="findPa"></param>
        /// <returns></returns>
        public static List<TInfo> FindArray<TInfo>(FindOptions options, int topCount, FindPa findPa)
        {
            MapParameter pa = new MapParameter(typeof(TInfo));
            DataTable dataRows = MapDbFactory.FindAll(options, pa, findPa, topCount);
            return ToArray<TInfo>(dataRows, pa.Schema);
        }
        #endregion

        #region 简化的方法重构

        /// <summary>
        /// 通过主键查询并锁定(2个参数目前都是默认)
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public static TInfo FindForUpdate<TInfo>(object key)
        {
            // Uses FindOptions.ForUpdate(false, false) instead of the default options and
            // otherwise behaves like FindByPrimaryKey.
            return FindByPrimaryKey<TInfo>(FindOptions.ForUpdate(false, false), key);
        }
        /// <summary>
        /// 根据主键查询
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public static TInfo FindByPrimaryKey<TInfo>(object key)
        {
            // Passes FindOptions.Default; all the shortcuts in this region differ from the full
            // forms only by supplying default options.
            return FindByPrimaryKey<TInfo>(FindOptions.Default, key);
        }

        /// <summary>
        /// 通过条件查询第一个实体
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="orders"></param>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static TInfo FindFirst<TInfo>(Order[] orders, params ICriterion[] criterias)
        {
            FindPa findPa = FindPa.Build(orders, criterias);
            return FindFirst<TInfo>(FindOptions.Default, findPa);
        }

        /// <summary>
        /// 通过条件查询第一个实体
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static TInfo FindFirst<TInfo>(params ICriterion[] criterias)
        {
            FindPa findPa = FindPa.Build(criterias);
            return FindFirst<TInfo>(FindOptions.Default, findPa);
        }

        /// <summary>
        /// 通过条件查询实体集合
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static RecordTable<TInfo> FindAll<TInfo>(params ICriterion[] criterias) where TInfo : RecordInfo
        {
            FindPa findPa = FindPa.Build(criterias);
            return FindAll<TInfo>(FindOptions.Default, findPa);
        }

        /// <summary>
        /// 通过条件查询实体集合
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="orders"></param>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static RecordTable<TInfo> FindAll<TInfo>(Order[] orders, params ICriterion[] criterias) where TInfo : RecordInfo
        {
            FindPa findPa = FindPa.Build(orders, criterias);
            return FindAll<TInfo>(FindOptions.Default, findPa);
        }

        /// <summary>
        /// 通过条件查询实体集合
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="topCount"></param>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static RecordTable<TInfo> FindAll<TInfo>(int topCount, params ICriterion[] criterias) where TInfo : RecordInfo
        {
            FindPa findPa = FindPa.Build(criterias);
            // Goes to the topCount form of FindAll, so the criteria and the count both reach
            // MapDbFactory with default options.
            return FindAll<TInfo>(FindOptions.Default, topCount, findPa);
        }

        /// <summary>
        /// 通过条件查询实体集合
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="topCount"></param>
        /// <param name="orders"></param>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static RecordTable<TInfo> FindAll<TInfo>(int topCount, Order[] orders, params ICriterion[] criterias) where TInfo : RecordInfo
        {
            FindPa findPa = FindPa.Build(orders, criterias);
            return FindAll<TInfo>(FindOptions.Default, topCount, findPa);
        }

        /// <summary>
        /// 通过条件查询实体集合
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static List<TInfo> FindArray<TInfo>(params ICriterion[] criterias)
        {
            FindPa findPa = FindPa.Build(criterias);
            return FindArray<TInfo>(FindOptions.Default, findPa);
        }

        /// <summary>
        /// 通过条件查询实体集合
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="orders"></param>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static List<TInfo> FindArray<TInfo>(Order[] orders, params ICriterion[] criterias)
        {
            FindPa findPa = FindPa.Build(orders, criterias);
            return FindArray<TInfo>(FindOptions.Default, findPa);
        }

        /// <summary>
        /// 通过条件查询实体集合
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="topCount"></param>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static List<TInfo> FindArray<TInfo>(int topCount, params ICriterion[] criterias)
        {
            FindPa findPa = FindPa.Build(criterias);
            // The topCount shortcuts for lists likewise go to the topCount form of FindArray with
            // default options.
            return FindArray<TInfo>(FindOptions.Default, topCount, findPa);
        }

        /// <summary>
        /// 通过条件查询实体集合
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="topCount"></param>
        /// <param name="orders"></param>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static List<TInfo> FindArray<TInfo>(int topCount, Order[] orders, params ICriterion[] criterias)
        {
            FindPa findPa = FindPa.Build(orders, criterias);
            return FindArray<TInfo>(FindOptions.Default, topCount, findPa);
        } 
        #endregion

        #region 废弃

        /// <summary>
        /// 查找:只根据按位置映射查询主键
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="byKey"></param>
        /// <returns></returns>
        public static TInfo FindByPrimaryKey<TInfo>(FindOptions options, ByKey byKey)
        {
            MapParameter pa = new MapParameter(typeof(TInfo));
            // These forms pass the ByKey or ByCriterias to MapDbFactory and also use it as the
            // IByFields that shapes the RecordSchema, so record columns follow those fields rather
            // than the full mapping.
            DataRow dataRow = MapDbFactory.FindByPrimaryKey(options, pa, byKey);
            return ToInfo<TInfo>(dataRow, pa.Schema, byKey);
        }

        /// <summary>
        /// 查找符合条件的第一条:可以按字段和按位置映射查询
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="byCriterias"></param>
        /// <returns></returns>
        public static TInfo FindFirst<TInfo>(FindOptions options, ByCriterias byCriterias)
        {
            MapParameter pa = new MapParameter(typeof(TInfo));
            DataRow dataRow = MapDbFactory.FindFirst(options, pa, byCriterias);
            // byCriterias serves both as the query and as the field list for building the schema.
            return ToInfo<TInfo>(dataRow, pa.Schema, byCriterias);
        }

        /// <summary>
        /// 返回符合查找条件的所有记录集:可以按字段和按位置映射查询
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="byCriterias"></param>
        /// <returns></returns>
        public static RecordTable<TInfo> FindAll<TInfo>(FindOptions options, ByCriterias byCriterias) where TInfo : RecordInfo
        {
            MapParameter pa = new MapParameter(typeof(TInfo));
            DataTable dataRows = MapDbFactory.FindAll(options, pa, byCriterias);
            // The table form builds one schema from byCriterias and shares it across all rows.
            return ToTable<TInfo>(dataRows, pa.Schema, byCriterias);
        }

        /// <summary>
        /// 返回符合查找条件的所有记录集:可以按字段和按位置映射查询
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="byCriterias"></param>
        /// <param name="topCount"></param>
        /// <returns></returns>
        public static RecordTable<TInfo> FindAll<TInfo>(FindOptions options, ByCriterias byCriterias, int topCount) where TInfo : RecordInfo
        {
            MapParameter pa = new MapParameter(typeof(TInfo));
            DataTable dataRows = MapDbFactory.FindAll(options, pa, byCriterias, topCount);
            return ToTable<TInfo>(dataRows, pa.Schema, byCriterias);
        }

        /// <summary>
        /// 返回符合查找条件的所有记录集:可以按字段和按位置映射查询
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="byCriterias"></param>
        /// <returns></returns>
        public static List<TInfo> FindArray<TInfo>(FindOptions options, ByCriterias byCriterias)
        {
            MapParameter pa = new MapParameter(typeof(TInfo));
            DataTable dataRows = MapDbFactory.FindAll(options, pa, byCriterias);
            return ToArray<TInfo>(dataRows, pa.Schema, byCriterias);
        }

        /// <summary>
        /// 返回符合查找条件的所有记录集:可以按字段和按位置映射查询
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="options"></param>
        /// <param name="byCriterias"></param>
        /// <param name="topCount"></param>
        /// <returns></returns>
        public static List<TInfo> FindArray<TInfo>(FindOptions options, ByCriterias byCriterias, int topCount)
        {
            MapParameter pa = new MapParameter(typeof(TInfo));
            DataTable dataRows = MapDbFactory.FindAll(options, pa, byCriterias, topCount);
            return ToArray<TInfo>(dataRows, pa.Schema, byCriterias);
        }
        /// <summary>
        /// 简化的方法重构
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="byKey"></param>
        /// <returns></returns>
        public static TInfo FindForUpdate<TInfo>(ByKey byKey)
        {
            // Uses the same ForUpdate(false, false) options as the key-object FindForUpdate, but
            // for a ByKey.
            return FindByPrimaryKey<TInfo>(FindOptions.ForUpdate(false, false), byKey);
        }
        /// <summary>
        /// The default-option shortcuts for the ByKey and ByCriterias forms only forward to the
        /// option-taking forms.
        /// </summary>
        public static TInfo FindByPrimaryKey<TInfo>(ByKey byKey)
        {
            return FindByPrimaryKey<TInfo>(FindOptions.Default, byKey);
        }
        public static TInfo FindFirst<TInfo>(ByCriterias byCriterias)
        {
            return FindFirst<TInfo>(FindOptions.Default, byCriterias);
        }
        public static RecordTable<TInfo> FindAll<TInfo>(ByCriterias byCriterias) where TInfo : RecordInfo
        {
            return FindAll<TInfo>(FindOptions.Default, byCriterias);
        }
        public static RecordTable<TInfo> FindAll<TInfo>(ByCriterias byCriterias, int topCount) where TInfo : RecordInfo
        {
            return FindAll<TInfo>(FindOptions.Default, byCriterias, topCount);
        }
        public static List<TInfo> FindArray<TInfo>(ByCriterias byCriterias)
        {
            return FindArray<TInfo>(FindOptions.Default, byCriterias);
        }
        public static List<TInfo> FindArray<TInfo>(ByCriterias byCriterias, int topCount)
        {
            return FindArray<TInfo>(FindOptions.Default, byCriterias, topCount);
        }
        #endregion

        #region 数据结构转换

        /// <summary>
        /// 转换为info
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="dataRow"></param>
        /// <param name="mapSchema"></param>
        /// <returns></returns>
        private static TInfo ToInfo<TInfo>(DataRow dataRow, IMapSchema mapSchema)
        {
            if (dataRow != null)
            {
                var infoType = typeof(TInfo);
                // IsSubclassOf is false for RecordInfo itself, so a TInfo equal to RecordInfo is
                // built by CreateInfo like a plain type; only derived record types get a
                // RecordSchema.
                if (typeof(TInfo).IsSubclassOf(typeof(RecordInfo)))
                {
                    // The schema is built on each call, even for a single row.
                    RecordSchema schema = mapSchema.BuildRecordSchema();
                    return (TInfo)CreateRecordInfo(infoType, schema, dataRow);
                }
                else
                    return (TInfo)CreateInfo(infoType, dataRow);
            }
            return default(TInfo);
        }

        /// <summary>
        /// 转换为RecordTable
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="dataTable"></param>
        /// <param name="mapSchema"></param>
        /// <returns></returns>
        private static RecordTable<TInfo> ToTable<TInfo>(DataTable dataTable, IMapSchema mapSchema) where TInfo : RecordInfo
        {
            var infoType = typeof(TInfo);
            // One schema is built and shared by the table and every record in it. Rows are
            // converted in table order, and an empty DataTable gives an empty RecordTable.
            RecordSchema schema = mapSchema.BuildRecordSchema();
            RecordTable<TInfo> recordTable = new RecordTable<TInfo>(schema);
            foreach (DataRow dataRow in dataTable.Rows)
            {
                recordTable.Add((TInfo)CreateRecordInfo(infoType, schema, dataRow));
            }
            return recordTable;
        }

        /// <summary>
        /// 转换为Array
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="dataTable"></param>
        /// <param name="mapSchema"></param>
        /// <returns></returns>
        private static List<TInfo> ToArray<TInfo>(DataTable dataTable, IMapSchema mapSchema)
        {
            var infoType = typeof(TInfo);
            List<TInfo> recordArray = new List<TInfo>();
            // The type test and the schema are each done once before the loop, so all rows take
            // the same path.
            if (typeof(TInfo).IsSubclassOf(typeof(RecordInfo)))
            {
                RecordSchema schema = mapSchema.BuildRecordSchema();
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    recordArray.Add((TInfo)CreateRecordInfo(infoType, schema, dataRow));
                }
            }
            else
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    recordArray.Add((TInfo)CreateInfo(infoType, dataRow));
                }
            }
            return recordArray;
        }

        /// <summary>
        /// 转换为info
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="dataRow"></param>
        /// <param name="mapSchema"></param>
        /// <param name="byFields"></param>
        /// <returns></returns>
        private static TInfo ToInfo<TInfo>(DataRow dataRow, IMapSchema mapSchema, IByFields byFields)
        {
            if (dataRow != null)
            {
                var infoType = typeof(TInfo);
                if (typeof(TInfo).IsSubclassOf(typeof(RecordInfo)))
                {
                    // Differs from the plain ToInfo only in building the schema from byFields;
                    // plain types ignore byFields.
                    RecordSchema schema = mapSchema.BuildRecordSchema(byFields);
                    return (TInfo)CreateRecordInfo(infoType, schema, dataRow);
                }
                else
                    return (TInfo)CreateInfo(infoType, dataRow);
            }
            return default(TInfo);
        }

        /// <summary>
        /// 转换为RecordTable
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="dataTable"></param>
        /// <param name="mapSchema"></param>
        /// <param name="byFields"></param>
        /// <returns></returns>
        private static RecordTable<TInfo> ToTable<TInfo>(DataTable dataTable, IMapSchema mapSchema, IByFields byFields) where TInfo : RecordInfo
        {
            var infoType = typeof(TInfo);
            // The schema comes from byFields and is shared by the table and all its records.
            RecordSchema schema = mapSchema.BuildRecordSchema(byFields);
            RecordTable<TInfo> recordTable = new RecordTable<TInfo>(schema);
            foreach (DataRow dataRow in dataTable.Rows)
            {
                recordTable.Add((TInfo)CreateRecordInfo(infoType, schema, dataRow));
            }
            return recordTable;
        }

        /// <summary>
        /// 转换为Array
        /// </summary>
        /// <typeparam name="TInfo"></typeparam>
        /// <param name="dataTable"></param>
        /// <param name="mapSchema"></param>
        /// <param name="byFields"></param>
        /// <returns></returns>
        private static List<TInfo> ToArray<TInfo>(DataTable dataTable, IMapSchema mapSchema, IByFields byFields)
        {
            var infoType = typeof(TInfo);
            List<TInfo> recordArray = new List<TInfo>();
            // As in the plain ToArray, the path is chosen once; byFields matters only for record
            // types.
            if (typeof(TInfo).IsSubclassOf(typeof(RecordInfo)))
            {
                RecordSchema schema = mapSchema.BuildRecordSchema(byFields);
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    recordArray.Add((TInfo)CreateRecordInfo(infoType, schema, dataRow));
                }
            }
            else
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    recordArray.Add((TInfo)CreateInfo(infoType, dataRow));
                }
            }
            return recordArray;
        }

        #endregion

        #region 数据结构转换

        private static object CreateInfo(Type infoType, DataRow dataRow)
        {
            // infoType needs a public parameterless constructor, otherwise
            // Activator.CreateInstance throws.
            object info = Activator.CreateInstance(infoType);
            // The property map is built on each call, that is once per row. Columns without a
            // matching property and properties that cannot be written are skipped.
            var infoProperties = infoType.GetProperties().AsMap(p => p.Name);
            foreach (DataColumn column in dataRow.Table.Columns)
            {
                if (infoProperties.ContainsKey(column.ColumnName))
                {
                    var property = infoProperties[column.ColumnName];
                    if (property.CanWrite)
                    {
                        var value = dataRow[column];
                        // DBNull is stored as null. Other values are set as they come from the
                        // row, so the column value must be assignable to the property type or
                        // SetValue throws.
                        if (value != DBNull.Value)
                        {
                            property.SetValue(info, value);
                        }
                        else
                            property.SetValue(info, null);
                    }
                }
            }
            // When the object uses a timestamp, the row must contain a DateTimeStamp column,
            // because the DataRow indexer throws ArgumentException for a missing column; the value
            // is converted with ToLong.
            if (TimeStampManager.UseTimeStamp(info))
            {
                var timeStamp = dataRow["DateTimeStamp"];
                (info as ITimeStamp).TimeStamp = timeStamp.ToLong();
            }
            // This runs after all properties and the timestamp are set, so the accepted state
            // includes them.
            if (info is IDataChanged) (info as IDataChanged).AcceptChanges();
            return info;
        }

        private static object CreateRecordInfo(Type infoType, RecordSchema schema, DataRow dataRow)
        {
            // The type must have a constructor taking a RecordSchema. Every caller in this class
            // passes RecordInfo or a subtype, so the as-cast does not yield null for a type that
            // was created.
            RecordInfo record = Activator.CreateInstance(infoType, schema) as RecordInfo;
            // Values are taken by position from ItemArray, so Mapping receives them in the row's
            // column order, not by name.
            var dataValues = dataRow.ItemArray;

            //将DBNull 转换成空的
            object[] mappingValues = new object[dataValues.Length];
            // DBNull becomes null; for example, a row [1, DBNull, "a"] is mapped as [1, null,
            // "a"].
            for (int i = 0; i < dataValues.Length; i++)
            {
                if (dataValues[i] != DBNull.Value)
                {
                    mappingValues[i] = dataValues[i];
                }
                else
                    mappingValues[i] = null;
            }

            record.Mapping(mappingValues);
            // Follows the same DateTimeStamp rule as CreateInfo and is applied after Mapping.
            if (TimeStampManager.UseTimeStamp(record))
            {
                var timeStamp = dataRow["DateTimeStamp"];
                (record as ITimeStamp).TimeStamp = timeStamp.ToLong();
            }
            // AcceptChanges runs for each record, after its values and timestamp are in place.
            record.AcceptChanges();
            return record;
        }
        #endregion
    }
}
