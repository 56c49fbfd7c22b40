using PostSharp.Aspects;
using System;
using System.ComponentModel;

namespace common
{
    /// <summary>
    /// Binds the property it marks to the station settings: section = the class's name, key = the
    /// property's name. A read gives the file's value (the property's own value when the file has
    /// none); a write sets both, and NorrarelSetting.Instance.Save() puts it in the file.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class NorrarelSettingAttribute : LocationInterceptionAspect
    {
        public override void OnGetValue(LocationInterceptionArgs args)
        {
            string text = NorrarelSetting.Instance.Get(args.Location.PropertyInfo.DeclaringType.Name, args.LocationName, null);
            if (text == null)
            {
                args.ProceedGetValue();
                return;
            }
            args.Value = TypeDescriptor.GetConverter(args.Location.LocationType).ConvertFromInvariantString(text);
        }

        public override void OnSetValue(LocationInterceptionArgs args)
        {
            args.ProceedSetValue();
            NorrarelSetting.Instance.Set(args.Location.PropertyInfo.DeclaringType.Name, args.LocationName,
                args.Value == null ? "" : TypeDescriptor.GetConverter(args.Location.LocationType).ConvertToInvariantString(args.Value));
        }
    }

    /// <summary>
    /// Binds every property of the class it marks to the station settings, as NorrarelSetting
    /// does, and saves the file after each write.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class Norrarel_AutoSaveSetting : NorrarelSettingAttribute
    {
        public override void OnSetValue(LocationInterceptionArgs args)
        {
            base.OnSetValue(args);
            NorrarelSetting.Instance.Save();
        }
    }
}
