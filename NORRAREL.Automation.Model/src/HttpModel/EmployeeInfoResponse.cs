
/*
 * Wraps employee data in a busiData object that holds a string employee ID and name.
 */
namespace NORRAREL.Automation.Model.HttpModel
{
    public class EmployeeInfoResponse
    {
        /// <summary>
        /// busiData is a public field, not a property. Newtonsoft.Json still reads and writes
        /// public fields, and it stays null unless set.
        /// </summary>
        public EmployeeInfoBusiDataResponse busiData;
    }
    public class EmployeeInfoBusiDataResponse
    {
        public string employeeId { get; set; }

        public string employeeName { get; set; }
    }

}
