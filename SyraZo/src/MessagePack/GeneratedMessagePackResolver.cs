/*
 * Implements MessagePack's IFormatterResolver as one shared instance that looks up each type's
 * formatter once and caches it in a generic static class. The lookup helper returns null for every
 * type, so GetFormatter gives null for any T.
 */
namespace MessagePack {
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantUsingDirective")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    internal class GeneratedMessagePackResolver : global::MessagePack.IFormatterResolver {
        /// <summary>
        /// The constructor is private, so Instance is the only object of this class.
        /// </summary>
        GeneratedMessagePackResolver() {
        }

        public global::MessagePack.Formatters.IMessagePackFormatter<T> GetFormatter<T>() {
            return FormatterCache<T>.Formatter;
        }

        public static readonly global::MessagePack.IFormatterResolver Instance = new GeneratedMessagePackResolver();

        static class FormatterCache<T> {
            internal static readonly global::MessagePack.Formatters.IMessagePackFormatter<T> Formatter;

            /// <summary>
            /// Runs once per closed type T, so later GetFormatter&lt;T&gt; calls only read the
            /// cached field; when the helper gives null, the field keeps its default null.
            /// </summary>
            static FormatterCache() {
                var f = GeneratedMessagePackResolverGetFormatterHelper.GetFormatter(typeof(T));
                if (f != null) {
                    Formatter = (global::MessagePack.Formatters.IMessagePackFormatter<T>)f;
                }
            }
        }

        static class GeneratedMessagePackResolverGetFormatterHelper {
            internal static object GetFormatter(global::System.Type t) {
                return null;
            }
        }
    }
}
