using System;
using System.ComponentModel;
using common;
using PostSharp.Aspects;

namespace Common
{
    /// <summary>
    /// Keeps the property it marks in the station settings under the key given (section: the class's
    /// name): a read gives the saved value (the property's own value while none is saved), a write
    /// sets the property and saves the file.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AutoSaveConfigAttribute : LocationInterceptionAspect
    {
        public string Key { get; set; }

        public AutoSaveConfigAttribute(string key)
        {
            Key = key;
        }

        public override void OnGetValue(LocationInterceptionArgs args)
        {
            string text = NorrarelSetting.Instance.Get(args.Location.PropertyInfo.DeclaringType.Name, Key, null);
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
            NorrarelSetting.Instance.Set(args.Location.PropertyInfo.DeclaringType.Name, Key,
                args.Value == null ? "" : TypeDescriptor.GetConverter(args.Location.LocationType).ConvertToInvariantString(args.Value));
            NorrarelSetting.Instance.Save();
        }
    }
}
