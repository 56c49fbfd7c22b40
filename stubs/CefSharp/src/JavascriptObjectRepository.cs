// Stand-in for CefSharp's JavascriptObjectRepository: keeps the objects bound for the page and calls them as the page would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using CefSharp.WinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CefSharp
{
    public class JavascriptObjectRepositorySettings
    {
        public bool LegacyBindingEnabled { get; set; }
    }

    public class BindingOptions
    {
        public static BindingOptions DefaultBinder => new BindingOptions();
    }

    public class JavascriptObjectRepository
    {
        private readonly Dictionary<string, object> objects = new Dictionary<string, object>();
        private readonly ChromiumWebBrowser browser;

        internal JavascriptObjectRepository(ChromiumWebBrowser browser)
        {
            this.browser = browser;
        }

        public JavascriptObjectRepositorySettings Settings { get; } = new JavascriptObjectRepositorySettings();

        public void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null)
        {
            if (!isAsync && !CefSharpSettings.WcfEnabled)
            {
                throw new NotSupportedException("To enable synchronous JS bindings set WcfEnabled true in CefSharpSettings before you create your ChromiumWebBrowser instances.");
            }
            if (objects.ContainsKey(name))
            {
                throw new ArgumentException("Object already bound with name: " + name, nameof(name));
            }
            objects.Add(name, objectToBind);
        }

        public bool IsBound(string name) => objects.ContainsKey(name);

        /// <summary>
        /// Calls a bound object's method the way the page does: <c>name.method(args)</c>, the method named in
        /// camel case (first letter lower case) and the arguments given as a JSON array. Arguments are bound as
        /// CefSharp's default binder does: to a parameter of type object, arrays arrive as object[], objects as
        /// Dictionary&lt;string,object&gt;, whole numbers as int and others as double; typed parameters (lists,
        /// arrays, classes, enums, numbers, strings) are converted to that type; for an IJavascriptCallback
        /// parameter the argument is the page function's name (a JSON string). Returns the method's result;
        /// an exception thrown by the method is rethrown as it is.
        /// </summary>
        public object Invoke(string objectName, string methodName, string jsonArguments = "[]")
        {
            object target;
            if (!objects.TryGetValue(objectName, out target))
            {
                throw new ArgumentException("No object bound with name: " + objectName, nameof(objectName));
            }
            var reader = new JsonTextReader(new StringReader(string.IsNullOrEmpty(jsonArguments) ? "[]" : jsonArguments))
            {
                DateParseHandling = DateParseHandling.None
            };
            var args = (JArray)JToken.ReadFrom(reader);
            var method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => !m.IsSpecialName && m.DeclaringType != typeof(object) && ToJavascriptName(m.Name) == methodName)
                .OrderBy(m => Fits(m, args.Count) ? 0 : 1)
                .FirstOrDefault();
            if (method == null)
            {
                throw new MissingMethodException(objectName, methodName);
            }

            var parameters = method.GetParameters();
            var values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                var parameter = parameters[i];
                if (i == parameters.Length - 1 && parameter.IsDefined(typeof(ParamArrayAttribute), false))
                {
                    var elementType = parameter.ParameterType.GetElementType();
                    var rest = Array.CreateInstance(elementType, Math.Max(0, args.Count - i));
                    for (int j = i; j < args.Count; j++)
                    {
                        rest.SetValue(Bind(args[j], elementType), j - i);
                    }
                    values[i] = rest;
                }
                else if (i < args.Count)
                {
                    values[i] = Bind(args[i], parameter.ParameterType);
                }
                else if (parameter.HasDefaultValue)
                {
                    values[i] = parameter.DefaultValue;
                }
                else
                {
                    throw new ArgumentException(string.Format("{0}.{1} takes {2} arguments, the page gave {3}", objectName, methodName, parameters.Length, args.Count));
                }
            }

            try
            {
                return method.Invoke(target, values);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        private static string ToJavascriptName(string name) => char.ToLowerInvariant(name[0]) + name.Substring(1);

        private static bool Fits(MethodInfo method, int count)
        {
            var parameters = method.GetParameters();
            if (parameters.Length > 0 && parameters[parameters.Length - 1].IsDefined(typeof(ParamArrayAttribute), false))
            {
                return count >= parameters.Length - 1;
            }
            return count <= parameters.Length && parameters.Skip(count).All(p => p.HasDefaultValue);
        }

        private object Bind(JToken token, Type type)
        {
            if (type.IsByRef)
            {
                type = type.GetElementType();
            }
            if (type == typeof(IJavascriptCallback))
            {
                return token.Type == JTokenType.Null ? null : new JavascriptCallback((string)token, browser);
            }
            var value = Plain(token);
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
            {
                return value is string text ? Enum.Parse(target, text, true) : Enum.ToObject(target, value);
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
            {
                return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            if (token is JArray items && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                // Each item is bound as a parameter of the list's item type (object: a page object arrives as a dictionary).
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(Bind(item, type.GetGenericArguments()[0]));
                return list;
            }
            return token.ToObject(type);
        }

        /// <summary>A JSON value as the page's value arrives in .NET when nothing asks for a type.</summary>
        private static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Array:
                    return token.Select(Plain).ToArray();
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JTokenType.Integer:
                    var number = (double)token;
                    return number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : number;
                case JTokenType.Float:
                    return (double)token;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
