/*
 * Holds only serverTime, stored as a long, with no logic.
 */
namespace NORRAREL.Automation.Model.HttpModel
{
    public class GenericResponse
    {        
        /// <summary>
        /// 返回时间错
        /// </summary>
        public long serverTime { get; set; }
    }
}
