/*
 * Reflection-based copying and property access for arbitrary objects. DeepCopy walks arrays,
 * non-array lists and other objects recursively, recording every copy in a map keyed by reference
 * so that shared or cyclic references come out as one copy; Copy follows the same shape without
 * the map. Null, strings and value types pass through unchanged in both. Only public, readable and
 * writable, non-indexed instance properties are copied, not fields, and every non-array type met
 * must have a public parameterless constructor for Activator.CreateInstance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Push.BRAVEREN.Common
{
    public static class ObjectExternsions
    {
        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <typeparam name="T">实例类型</typeparam>
        /// <param name="obj">实例</param>
        /// <returns></returns>
        public static T DeepCopy<T>(this T obj)
        {
            // A fresh map per call keeps copies made by separate calls apart.
            return DeepCopy(obj, new Dictionary<object, object>(new ReferenceComparer()));
        }

        /// <summary>
        /// Compares by identity and uses the runtime identity hash, so two distinct objects that
        /// override Equals to be equal still get separate copies.
        /// </summary>
        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
        }

        private static T DeepCopy<T>(T obj, Dictionary<object, object> copies)
        {
            // Boxed structs come back as they are, so objects reachable through a struct's
            // properties are shared, not copied.
            if (obj == null || obj is string || obj.GetType().IsValueType)
            {
                return obj;
            }
            object existing;
            // A hit means this object is already being or has been copied, which stops infinite
            // recursion on cycles.
            if (copies.TryGetValue(obj, out existing))
            {
                return (T)existing;
            }
            // 类型
            Type objType = obj.GetType();
            // 转换IList
            IList objList = obj as IList;
            if (objList != null)
            {
                // 类型是否Array
                Array objArray = obj as Array;
                // objArray类型
                if (objArray != null)
                {
                    // 复制
                    Array newArray = objArray.Clone() as Array;
                    // Registered before the elements are copied, so an element pointing back at
                    // the array resolves to the new array.
                    copies[obj] = newArray;
                    // 遍历
                    for (int i = 0; i < objArray.Length; i++)
                    {
                        // Clone already gave a same-length array of the same element type; each
                        // slot is then overwritten with its deep copy.
                        newArray.SetValue(value: DeepCopy(objArray.GetValue(index: i), copies), index: i);
                    }
                    return (T)(object)newArray;
                }
                // 不是objArray类型,创建实例
                IList newList = Activator.CreateInstance(type: objType) as IList;
                // Non-array lists are rebuilt by Add on a new instance, so only their items are
                // carried over, not other properties of the list type.
                copies[obj] = newList;
                for (int i = 0; i < objList.Count; i++)
                {
                    // 递归
                    newList.Add(value: DeepCopy(objList[index: i], copies));
                }
                return (T)(object)newList;
            }

            // 其它类型
            // 创建实例
            object objCopy = Activator.CreateInstance(type: objType);
            // Registered before the properties are visited, for the same cycle reason as the
            // collections.
            copies[obj] = objCopy;
                // 反射属性
            objType.GetProperties(bindingAttr: BindingFlags.Public | BindingFlags.Instance).ForEach((prop) =>
                       {
                           // Properties with index parameters, such as an Item indexer, are
                           // skipped because GetValue would need an index for them.
                           if (prop.CanWrite && prop.CanRead && prop.GetIndexParameters().Length == 0)
                           {
                               // 赋值
                               prop.SetValue(obj: objCopy, value: DeepCopy(prop.GetValue(obj: obj), copies));
                           }
                       });
            return (T)objCopy;
        }
        /// <summary>
        /// 浅拷贝
        /// </summary>
        /// <typeparam name="T">实例类型</typeparam>
        /// <param name="obj">实例</param>
        /// <returns></returns>
        public static T Copy<T>(this T obj)
        {
            // Copy keeps no reference map: lists and arrays are rebuilt with each element passed
            // through Copy once more, while other objects get their property values assigned
            // without copying them.
            if (obj == null || obj is string || obj.GetType().IsValueType)
            {
                return obj;
            }
            // 类型
            Type objType = obj.GetType();
            // 转换IList
            IList objList = obj as IList;
            if (objList != null)
            {
                // 类型是否Array
                Array objArray = obj as Array;
                // objArray类型
                if (objArray != null)
                {
                    // 复制
                    Array newArray = objArray.Clone() as Array;
                    // 遍历
                    for (int i = 0; i < objArray.Length; i++)
                    {
                        // Each element is itself shallow-copied, so the new array holds new
                        // element objects whose own properties still reference the originals.
                        newArray.SetValue(value: objArray.GetValue(index: i).Copy(), index: i);
                    }
                    return (T)(object)newArray;
                }
                // 不是objArray类型,创建实例
                IList newList = Activator.CreateInstance(type: objType) as IList;
                for (int i = 0; i < objList.Count; i++)
                {
                    // 递归
                    newList.Add(value: objList[index: i].Copy());
                }
                return (T)(object)newList;
            }

            // 其它类型
            // 创建实例
            object objCopy = Activator.CreateInstance(type: objType);
            // 反射属性
            objType.GetProperties(bindingAttr: BindingFlags.Public | BindingFlags.Instance).ForEach((prop) =>
            {
                // Same property filter as DeepCopy, but values are assigned directly, so the copy
                // and the original share any referenced objects.
                if (prop.CanWrite && prop.CanRead && prop.GetIndexParameters().Length == 0)
                {
                    // 赋值
                    prop.SetValue(obj: objCopy, value: prop.GetValue(obj: obj));
                }
            });
            return (T)objCopy;
        }
        /// <summary>
        /// 反射获取实例属性值
        /// </summary>
        /// <typeparam name="T">实例类型</typeparam>
        /// <param name="obj">实例</param>
        /// <param name="propName">属性名称</param>
        /// <returns></returns>
        public static object GetPropValue<T>(this T obj, string propName)
        {
            if (obj == null)
            {
                return null;
            }
            // GetProperty matches the exact, case-sensitive public name; the null returned for a
            // missing or write-only property looks the same as a property whose value is null.
            PropertyInfo prop = obj.GetType().GetProperty(name: propName);
            if (prop == null)
            {
                return null;
            }
            if (!prop.CanRead)
            {
                return null;
            }
            return prop.GetValue(obj: obj);
        }
        /// <summary>
        /// 反射设置实例属性值
        /// </summary>
        /// <typeparam name="T">实例类型</typeparam>
        /// <param name="obj">实例</param>
        /// <param name="propName">属性名称</param>
        /// <param name="value">属性值</param>
        public static void SetPropValue<T>(this T obj, string propName, object value)
        {
            if (obj != null)
            {
                // 反射匹配属性
                PropertyInfo prop = obj.GetType().GetProperty(name: propName);
                // A missing or read-only property is skipped without error, while a value of the
                // wrong type makes SetValue throw.
                if (prop != null && prop.CanWrite)
                {
                    // 反射设置属性值
                    prop.SetValue(obj: obj, value: value);
                }
            }
        }

    }
}
