using System.Windows.Forms;
using BizEntity;
using MvvmExtension;

namespace CommonUserControl
{
    /// <summary>
    /// The operator's panel: position, time on shift and efficiency ranks, bound to OperationInfoViewModel.
    /// </summary>
    public class OperationInfoControl : UserControl
    {
        /// <summary>
        /// Shared instance: every OperationInfoControl shows the same values, and SetRank updates
        /// them all.
        /// </summary>
        private readonly OperationInfoViewModel vm = OperationInfoViewModel.GetInstance();

        public OperationInfoControl()
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            // Each name is both the label name and the bound view-model property, so a new entry
            // needs a property of the same name.
            foreach (var name in new[] { "Position", "TimeTotal", "Rank", "Total", "AvgEfficiencyRank", "LastHourAvgEfficiency", "WholeTopEfficiency" })
            {
                var label = new Label { Name = name, AutoSize = true };
                label.OneWayBinding("Text", vm, name);
                panel.Controls.Add(label);
            }
            Controls.Add(panel);
        }

        /// <summary>
        /// Only the rank figures are set here; Position and TimeTotal are left as they are.
        /// </summary>
        public void SetRank(RankInfo rankInfo)
        {
            vm.Rank = rankInfo.rank;
            vm.Total = rankInfo.sumTotal;
            vm.AvgEfficiencyRank = rankInfo.avgEfficiencyRank;
            vm.LastHourAvgEfficiency = rankInfo.lastHourAvgEfficiency;
            vm.WholeTopEfficiency = rankInfo.wholeTopEfficiency;
        }
    }
}
