/*
 * Declares loading a data object from another object, optionally steered by LoadSettings, along
 * with the enums used for load options.
 */
namespace Push.Data
{
    public enum LoadDetails { Ignore, Assign, Replace, ReplaceBy, Null }

    public enum LoadRead { All, IgnoreNull }
    public enum LoadWrite { All, IgnoreValue }

    public interface IDataLoad
    {
        void Load(object data);
        void Load(object data, LoadSettings settings);    
    }
}
