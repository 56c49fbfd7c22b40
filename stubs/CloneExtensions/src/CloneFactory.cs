// Stand-in for the CloneExtensions package: CloneFactory.GetClone, a deep copy of an object graph. Public settable
// properties and public fields are copied, reference-type values cloned in turn, collection and dictionary items
// cloned into the new collection, arrays element by element; an object met twice is cloned once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace CloneExtensions
{
    public static class CloneFactory
    {
        public static T GetClone<T>(this T source)
        {
            return (T)Clone(source, new Dictionary<object, object>(ReferenceComparer.Instance));
        }

        private static object Clone(object source, Dictionary<object, object> done)
        {
            if (source == null) return null;
            var type = source.GetType();
            if (type.IsValueType || type == typeof(string) || typeof(Delegate).IsAssignableFrom(type) || typeof(Type).IsAssignableFrom(type))
                return source;
            object copy;
            if (done.TryGetValue(source, out copy)) return copy;

            var array = source as Array;
            if (array != null)
            {
                var lengths = Enumerable.Range(0, array.Rank).Select(array.GetLength).ToArray();
                var newArray = Array.CreateInstance(type.GetElementType(), lengths);
                done[source] = newArray;
                if (array.Rank == 1)
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Clone(array.GetValue(i), done), i);
                else
                    Array.Copy(array, newArray, array.Length);
                return newArray;
            }

            copy = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : FormatterServices.GetUninitializedObject(type);
            done[source] = copy;

            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsInitOnly))
                field.SetValue(copy, Clone(field.GetValue(source), done));
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetSetMethod() != null))
                property.SetValue(copy, Clone(property.GetValue(source), done));

            var dictionary = source as IDictionary;
            if (dictionary != null)
            {
                var target = (IDictionary)copy;
                target.Clear();
                foreach (DictionaryEntry entry in dictionary) target[Clone(entry.Key, done)] = Clone(entry.Value, done);
                return copy;
            }
            var collection = type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));
            if (collection != null)
            {
                collection.GetMethod("Clear").Invoke(copy, null);
                var add = collection.GetMethod("Add");
                foreach (var item in (IEnumerable)source) add.Invoke(copy, new[] { Clone(item, done) });
            }
            else
            {
                var list = source as IList;
                if (list != null && !((IList)copy).IsFixedSize)
                {
                    ((IList)copy).Clear();
                    foreach (var item in list) ((IList)copy).Add(Clone(item, done));
                }
            }
            return copy;
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
