using common;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;
using PostSharp.Extensibility;
using PostSharp.Serialization;
using System;

namespace Global
{
    /// <summary>
    /// Intercepts writes to public static properties, stores each new value in <see cref="GlobalDataToVue.GlobalData"/> and writes it to the debug output.
    /// </summary>
    [PSerializable]
    public class GlobalDataAspect : TypeLevelAspect
    {
        [OnLocationSetValueAdvice, MulticastPointcut(Targets =  MulticastTargets.Property,Attributes =  MulticastAttributes.Public | MulticastAttributes.Static)]
        public void OnValueSet(LocationInterceptionArgs args)
        {
            // Stored before the real setter runs, so the dictionary holds the new value even if
            // the setter throws.
            GlobalDataToVue.GlobalData[args.LocationName] = args.Value;
            MyDebug.WriteLine(string.Format("{0}::{1}----{2}", DateTime.Now,args.LocationName,args.Value));

            // Without this call the property itself would never change.
            args.ProceedSetValue();
        }

    }
}
