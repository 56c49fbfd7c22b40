/*
 * Efficiency figures and ranks, all plain ints, so a fractional average cannot be held here.
 */
namespace NORRAREL.Automation.Model.BusinessModel
{
   public class RankingListEntity
    {
        public int avgEfficiency { get; set; }
        public int lastHourAvgEfficiency { get; set; }
        public int avgEfficiencyRank { get; set; }
        public int frequencyRank { get; set; }
        public int wholeTopEfficiency { get; set; }
    }
}
