using System;
using System.Linq;
using System.Windows.Forms;
using FENBEVIA.Protocol;
using MySql.Data.MySqlClient;

namespace FENBEVIA.View.Heap
{
    /// <summary>
    /// 分堆：把堆中一部分数据移到另一个堆
    /// </summary>
    public class FormHeapPart : Form
    {
        private readonly string _heapName;
        private readonly ComboBox cb_Heap = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        private readonly NumericUpDown nud_Count = new NumericUpDown();
        private readonly Button bt_Ok = new Button { Text = "确定" };

        public FormHeapPart(string heapName, long count)
        {
            _heapName = heapName;
            Text = "分堆：" + heapName;
            // The move count cannot exceed the heap's current count; its minimum stays 0, which
            // the OK handler rejects.
            nud_Count.Maximum = count;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            panel.Controls.Add(new Label { Text = "目标堆：", AutoSize = true });
            panel.Controls.Add(cb_Heap);
            panel.Controls.Add(new Label { Text = "数量：", AutoSize = true });
            panel.Controls.Add(nud_Count);
            panel.Controls.Add(bt_Ok);
            Controls.Add(panel);
            var heaps = DbBasic.InsBasic.GetListHeap();
            if (heaps != null)
            {
                // The source heap is left out so data is never moved onto itself.
                cb_Heap.Items.AddRange(heaps.Select(f => f.u_name).Where(f => f != heapName).ToArray<object>());
            }
            bt_Ok.Click += bt_Ok_Click;
        }

        private void bt_Ok_Click(object sender, EventArgs e)
        {
            if (cb_Heap.SelectedItem == null || nud_Count.Value <= 0)
            {
                return;
            }
            // LIMIT caps the number of rows moved; without ORDER BY, MySQL decides which tags
            // move.
            DbScan.InsScan.ExecuteNonquery("update tab_rfidscan set heapNumber=@to where heapNumber=@from AND del<>1 limit @count",
                new MySqlParameter("@to", cb_Heap.SelectedItem.ToString()), new MySqlParameter("@from", _heapName),
                new MySqlParameter("@count", (object)(int)nud_Count.Value));
            FormHeap.IsChange = true;
            // Reloads any open FormHeap lists.
            FormHeap.OnRefreshDisplayEvent();
            Close();
        }
    }
}
