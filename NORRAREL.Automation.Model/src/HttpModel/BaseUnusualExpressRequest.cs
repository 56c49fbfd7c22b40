/*
 * Generic envelope that wraps a typed body in device, org, business type and user fields. The body
 * may be of any type.
 */
namespace NORRAREL.Automation.Model.HttpModel
{
   public class BaseUnusualExpressRequest<T>
    {
        public string devMac { get; set; }
        public string devType { get; set; }
        public string orgCode { get; set; }
        public int bussinessType { get; set; }
        public string userCode { get; set; }
        public string operationTableMac { get; set; }
        public T body { get; set; }
    }
}
