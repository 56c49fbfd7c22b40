/*
 * Pairs a printer name with a list of WMI PropertyData values.
 */
using System.Collections.Generic;
using System.Management;

namespace LannoZo
{
    public class Printer
    {
        public string printName { get; set; }

        public List<PropertyData> propertyDatas { get; set; }
    }
}
