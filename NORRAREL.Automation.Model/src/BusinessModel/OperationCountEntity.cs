/*
 * Counts one operation on a waybill, recording the device, op code and business type along with
 * three weights as doubles. Here opCode is a string, unlike the int and enum op codes in the other
 * models.
 */
namespace NORRAREL.Automation.Model.BusinessModel
{
    /// <summary>
    /// 操作计数
    /// </summary>
    public class OperationCountEntity
    {
        public string devType { get; set; }
        public string opCode { get; set; }
        public int bussinessType { get; set; }
        public string waybillNo { get; set; }
        public double weighWeight { get; set; }
        public double volumeWeight { get; set; }
        public double inputWeight { get; set; }
        public string extend1 { get; set; }
        public string extend2 { get; set; }
        public string extend3 { get; set; }
    }
}
