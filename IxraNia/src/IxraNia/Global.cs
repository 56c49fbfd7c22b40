/*
 * Plain models: IPAddressModel keeps an address as four separate bytes, and CarFrameCnt holds
 * single and double frame counts as ushort values.
 */
using IxraNia;
using Tools;
using PritaRel;

namespace IxraNia
{
    public class IPAddressModel
    {
        public byte Ip1 { get; set; }
        public byte Ip2 { get; set; }
        public byte Ip3 { get; set; }
        public byte Ip4 { get; set; }
    }
    public class CarFrameCnt
    {
        public ushort SingleFrms { get; set; }
        public ushort DoubleFrms { get; set; }
    }
}
