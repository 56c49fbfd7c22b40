/*
 * Declares a mapped property with a provider name, dependent property names, and a check of
 * whether its value changed.
 */
namespace Push.Data.Server
{
    public interface IMapExtra
    {
        string PropName { get; }

        string Provider { get; }

        string[] DependProperties { get; }

        object GetValue(object info);

        bool IsChanged(object info);

        object[] GetDependValues(object info);
    }
}
