/*
 * Extension and static helpers over reflection. The IsDefined and GetAttribute extensions check
 * for an attribute, including inherited ones, on members and parameters and treat a null target as
 * not defined. GetClassMethod and GetTypeID build short identifiers from the last namespace
 * segment and the type name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Push.Utils
{
    /// <summary>反射帮助</summary>
    public static class Reflections
    {
        /// <summary>公共实例变量 </summary>
        public const BindingFlags Public_Instance = BindingFlags.Public | BindingFlags.Instance;

        /// <summary>判断成员是否已定义</summary>
        /// <typeparam name="TA">特性类型</typeparam>
        /// <param name="member">成员</param>
        /// <returns>返回成员是否已定义</returns>
        public static bool IsDefined<TA>(this MemberInfo member) where TA : Attribute
        {
            if (member is not null)
            {
                // Passes inherit true, so an attribute declared on a base member also counts.
                return member.IsDefined(typeof(TA), true);
            }

            return false;
        }

        /// <summary>判断成员是否已定义</summary>
        /// <typeparam name="TA">特性类型</typeparam>
        /// <param name="parameter">成员</param>
        /// <returns>返回成员是否已定义</returns>
        public static bool IsDefined<TA>(this ParameterInfo parameter) where TA : Attribute
        {
            if (parameter != null)
            {
                return parameter.IsDefined(typeof(TA), true);
            }

            return false;
        }

        /// <summary>获取特性</summary>
        /// <typeparam name="TA">特性类型</typeparam>
        /// <param name="member">成员</param>
        /// <returns>返回成员的特性</returns>
        public static TA? GetAttribute<TA>(this MemberInfo member) where TA : Attribute
        {
            if (member is not null && member.IsDefined(typeof(TA), true))
            {
                // When several attributes of the type are present, only the first one
                // GetCustomAttributes returns is used.
                return (TA)member.GetCustomAttributes(typeof(TA), true)[0];
            }

            return null;
        }

        /// <summary>获取特性</summary>
        /// <typeparam name="TA">特性类型</typeparam>
        /// <param name="parameter">成员</param>
        /// <returns>返回成员的特性</returns>
        public static TA? GetAttribute<TA>(this ParameterInfo parameter) where TA : Attribute
        {
            if (parameter != null && parameter.IsDefined(typeof(TA), true))
            {
                return (TA)parameter.GetCustomAttributes(typeof(TA), true)[0];
            }

            return null;
        }

        /// <summary>获取方法的类型名、方法名</summary>
        /// <param name="method">方法</param>
        /// <returns>返回字符串</returns>
        public static string GetClassMethod(MethodBase method)
        {
            var type = method.ReflectedType;

            // Keeps only the last namespace segment: for namespace Push.Utils it is "Utils", and a
            // namespace with no dot is used whole.
            var point = type!.Namespace.LastIndexOf('.');
            var ns = point >= 0 ? type.Namespace.Substring(point + 1) : type.Namespace;

            // For method DoGet on HttpClient in namespace Push.Utils, the result is
            // "Utils.HttpClient.DoGet". ReflectedType is the type the MethodBase was obtained
            // through.
            return string.Format("{0}.{1}.{2}", ns, type.Name, method.Name);
        }

        /// <summary>获取类型的标识</summary>
        /// <param name="type">类型</param>
        /// <returns>返回字符串</returns>
        public static string GetTypeID(Type type)
        {
            var point = type.Namespace.LastIndexOf('.');
            var ns = point >= 0 ? type.Namespace.Substring(point + 1) : type.Namespace;

            // The type HttpClient in namespace Push.Utils gives "Utils.HttpClient"; for a nested
            // type, only its own Name is used.
            return string.Format("{0}.{1}", ns, type.Name);
        }
    }
}
