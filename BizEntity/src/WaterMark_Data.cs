/*
 * Plain struct of five public strings, copied by value on assignment.
 */
namespace BizEntity
{
    public struct WaterMark_Data
    {
        public string DataType;
        public string OrgCode;
        public string OrgCodeName;
        public string OpCode;
        public string OpCodeName;
    }
}
