/*
 * Runs extra-field handlers for a model when it is created, updated or deleted. GetExtras gathers
 * the extra fields from three sources in order: the mapper schema, the model itself when it
 * implements IDataExtra, and customer-defined columns for a RecordInfo's table. Each OnCreate,
 * OnUpdate or OnDelete overload passes every collected entry to a handler instance built from the
 * entry's Provider type name. Entries whose provider name does not resolve to an IExtraProvider
 * type are skipped silently.
 */
using System;
using System.Collections.Generic;
using Push.Core;
using Push.Data.Mapping;
using Push.Data.Query;

namespace Push.Data.Server {
  /// <summary>
  /// 扩展字段助手
  /// </summary>
  public static class ExtraHelper {
    #region 扩展字段

    /// <summary>
    /// 创建
    /// </summary>
    /// <param name="pa"></param>
    /// <param name="model"></param>
    public static void OnCreate(IMapParameter pa, object model) {
      // 扩展字段（映射器定义的）
      var extras = GetExtras(pa, model);
      foreach (var extra in extras) {
        var extraProvider = CreateProvider(extra.Provider);
        if (extraProvider != null) {
          extraProvider.OnCreate(model, extra.PropName, extra.PropValue, extra.DependValues);
        }
      }
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="pa"></param>
    /// <param name="model"></param>
    public static void OnUpdate(IMapParameter pa, object model) {
      // When the UpdateChanged state is Open, extras whose value did not change are skipped;
      // otherwise every extra runs on update whether changed or not.
      bool supportFeatrue = DbConfig.State.UpdateChanged == DbRunState.Open;

      // 扩展字段（映射器定义的）
      var extras = GetExtras(pa, model);
      foreach (var extra in extras) {
        if (supportFeatrue && !extra.IsChanged) continue;

        var extraProvider = CreateProvider(extra.Provider);
        if (extraProvider != null) {
          extraProvider.OnUpdate(model, extra.PropName, extra.PropValue, extra.DependValues);
        }
      }
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="pa"></param>
    /// <param name="model"></param>
    /// <param name="uptColumns"></param>
    public static void OnUpdate(IMapParameter pa, object model, params string[] uptColumns) {
      // 扩展字段（映射器定义的）
      var extras = GetExtras(pa, model);
      foreach (var extra in extras) {
        // Only extras named in uptColumns are run, and UpdateChanged is not consulted here, so a
        // listed extra runs even if unchanged.
        if (extra.PropName.In(uptColumns)) {
          var extraProvider = CreateProvider(extra.Provider);
          if (extraProvider != null) {
            extraProvider.OnUpdate(model, extra.PropName, extra.PropValue, extra.DependValues);
          }
        }
      }
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="pa"></param>
    /// <param name="model"></param>
    /// <param name="uptColumns"></param>
    public static void OnUpdate(IMapParameter pa, object model, params DbColumn[] uptColumns) {
      // 扩展字段（映射器定义的）
      var extras = GetExtras(pa, model);
      // Column objects are reduced to their names so the same name test as the string overload
      // applies.
      var listColumns = ToList(uptColumns);
      foreach (var extra in extras) {
        if (extra.PropName.In(listColumns)) {
          var extraProvider = CreateProvider(extra.Provider);
          if (extraProvider != null) {
            extraProvider.OnUpdate(model, extra.PropName, extra.PropValue, extra.DependValues);
          }
        }
      }
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="pa"></param>
    /// <param name="model"></param>
    public static void OnDelete(IMapParameter pa, object model) {
      // 扩展字段（映射器定义的）
      var extras = GetExtras(pa, model);
      foreach (var extra in extras) {
        var extraProvider = CreateProvider(extra.Provider);
        if (extraProvider != null) {
          extraProvider.OnDelete(model, extra.PropName, extra.PropValue, extra.DependValues);
        }
      }
    }

    /// <summary>
    /// 创建处理器
    /// </summary>
    /// <param name="provider"></param>
    /// <returns></returns>
    private static IExtraProvider CreateProvider(string provider) {
      // The provider name is resolved to a type through the registered IReflector. A name that
      // resolves to nothing, or to a type not implementing IExtraProvider, gives null, which
      // callers skip. A new instance is made on every call, so Activator needs a public
      // parameterless constructor on the type.
      var extraProviderType = AppRoot.Get<IReflector>().GetType(provider);
      if (extraProviderType != null && typeof(IExtraProvider).IsAssignableFrom(extraProviderType)) {
        return Activator.CreateInstance(extraProviderType) as IExtraProvider;
      }
      return null;
    }

    #endregion

    #region 内部函数

    /// <summary>
    /// 获取扩展字段的值
    /// </summary>
    /// <param name="pa"></param>
    /// <param name="model"></param>
    /// <returns></returns>
    private static List<ExtraSettings> GetExtras(IMapParameter pa, object model) {
      var result = new List<ExtraSettings>();

      // （一）映射器定义的
      foreach (var mapperExtra in pa.Schema.Extras) {
        // 实体类型判断,提供了依赖关系的支持
        var isValid = true;
        // For a RecordInfo, a mapper extra is kept only if the record holds the property and each
        // of its depend properties. Once one is missing, isValid stays false for the rest; other
        // model types keep every mapper extra.
        if (model is RecordInfo) {
          var newInfo = model as RecordInfo;
          isValid = newInfo.Exists(mapperExtra.PropName);
          if (mapperExtra.DependProperties.IsNotEmpty()) {
            mapperExtra.DependProperties.ForEach(prop => {
              if (isValid) isValid = newInfo.Exists(prop);
            });
          }
        }
        // 计算值
        if (isValid) {
          result.Add(new ExtraSettings {
            PropName = mapperExtra.PropName,
            PropValue = mapperExtra.GetValue(model),
            IsChanged = mapperExtra.IsChanged(model),
            Provider = mapperExtra.Provider,
            DependValues = mapperExtra.GetDependValues(model)
          });
        }
      }

      // （二）模型要求的
      if (model is IDataExtra) {
        var entityExtra = model as IDataExtra;
        if (entityExtra.Extras.IsNotEmpty()) {
          // Model-supplied extras are added as they are, with no presence or dependency check.
          result.AddRange(entityExtra.Extras);
        }
      }

      // （三）客户自定义的
      if (model is RecordInfo) {
        var info = model as RecordInfo;
        // Customer-defined extras are looked up by the table id computed from the record, and only
        // columns present in the record are taken; their DependValues is left unset.
        var tableId = InfoHelper.CalcTableID(info);

        if (CustExtraManager.HasExtras(tableId)) {
          var extraColumns = CustExtraManager.GetExtras(tableId);

          foreach (var extraColumn in extraColumns) {
            if (info.Exists(extraColumn.Name)) {
              result.Add(new ExtraSettings {
                PropName = extraColumn.Name,
                PropValue = info[extraColumn.Name],
                IsChanged = info.IsChanged(extraColumn.Name),
                Provider = extraColumn.Provider
              });
            }
          }
        }
      }

      // Entries are not de-duplicated: a name found in more than one source is returned, and later
      // handled, once per source.
      return result;
    }

    /// <summary>
    /// 将自定义数组转为列表
    /// </summary>
    /// <param name="uptColumns"></param>
    /// <returns></returns>
    private static string[] ToList(DbColumn[] uptColumns) {
      var listColumns = new List<string>();
      // Returns the column names as an array for the In test in OnUpdate.
      uptColumns.ForEach(c => listColumns.Add(c.Name));
      return listColumns.ToArray();
    }
    #endregion
  }

}
