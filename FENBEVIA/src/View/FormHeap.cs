using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FENBEVIA.Protocol;

namespace FENBEVIA.View
{
    /// <summary>
    /// 堆管理：每个堆一个 UserControlHeap，新增堆
    /// </summary>
    public class FormHeap : Form
    {
        /// <summary>
        /// Set after heaps or their tags change; this class never clears it.
        /// </summary>
        public static bool IsChange;

        public static event RefreshdelegateDisplay RefreshDisplayEvent;

        public static void OnRefreshDisplayEvent()
        {
            RefreshDisplayEvent?.Invoke();
        }

        private readonly FlowLayoutPanel flp_Heap = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
        private readonly TextBox tb_Name = new TextBox { Width = 160 };
        private readonly NumericUpDown nud_MaxCount = new NumericUpDown { Maximum = 100000, Value = 1000 };
        private readonly Button bt_Add = new Button { Text = "新增堆" };

        public FormHeap()
        {
            Text = "堆管理";
            Width = 900;
            Height = 600;
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36 };
            top.Controls.Add(new Label { Text = "堆号：", AutoSize = true });
            top.Controls.Add(tb_Name);
            top.Controls.Add(new Label { Text = "容量：", AutoSize = true });
            top.Controls.Add(nud_MaxCount);
            top.Controls.Add(bt_Add);
            Controls.Add(flp_Heap);
            // Added after the Fill panel so it docks first and the Fill panel takes only the space
            // below it.
            Controls.Add(top);
            bt_Add.Click += bt_Add_Click;
            Load += (s, e) => LoadHeaps();
            RefreshDisplayEvent += LoadHeaps;
            // The event is static, so the handler must be removed, or a closed form stays
            // referenced and keeps reloading.
            FormClosed += (s, e) => RefreshDisplayEvent -= LoadHeaps;
        }

        private void LoadHeaps()
        {
            flp_Heap.Controls.Clear();
            // A null list from the database layer shows as no heaps.
            List<HeapInfo> list = DbBasic.InsBasic.GetListHeap() ?? new List<HeapInfo>();
            list.Sort(new HeapComparer());
            foreach (var heap in list)
            {
                // Runs one count query per heap on every reload.
                heap.u_Count = DbScan.InsScan.GetHeapCount(heap.u_name);
                flp_Heap.Controls.Add(new UserControlHeap { _heap = heap });
            }
        }

        private void bt_Add_Click(object sender, EventArgs e)
        {
            if (DbBasic.InsBasic.SaveHeap(tb_Name.Text.Trim(), (int)nud_MaxCount.Value, out string msg) > 0)
            {
                IsChange = true;
                LoadHeaps();
            }
            else
            {
                MessageBox.Show(msg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// 堆号排序：数字按数值，其它按字符
        /// </summary>
        public class HeapComparer : IComparer<HeapInfo>
        {
            public int Compare(HeapInfo x, HeapInfo y)
            {
                // Numeric names sort by value, so "9" comes before "10"; otherwise the order is
                // ordinal, so "A10" comes before "A9".
                if (long.TryParse(x.u_name, out long a) && long.TryParse(y.u_name, out long b))
                {
                    return a.CompareTo(b);
                }
                return string.CompareOrdinal(x.u_name, y.u_name);
            }
        }
    }
}
