/*
 * Holds a query number and its content type, both plain strings and without logic.
 */
namespace NORRAREL.Automation.Model.HttpModel
{
   public class ExpContentResponse
    {
        public string queryNo { get; set; }
        public string expContentType { get; set; }
    }
}
