using System;
using System.Windows.Forms;
using FENBEVIA.Protocol;
using MySql.Data.MySqlClient;

namespace FENBEVIA.View.Heap
{
    /// <summary>
    /// 修改堆：堆号与容量
    /// </summary>
    public class FormUserSet : Form
    {
        private readonly int _id;
        private readonly TextBox tb_Name = new TextBox { Width = 160 };
        private readonly NumericUpDown nud_MaxCount = new NumericUpDown { Maximum = 100000 };
        private readonly Button bt_Save = new Button { Text = "保存" };

        public FormUserSet(string name, int maxCount, int id)
        {
            _id = id;
            Text = "修改堆";
            tb_Name.Text = name;
            // Setting Value above Maximum throws, so a larger capacity is clamped to 100000, and
            // saving then stores the clamped value.
            nud_MaxCount.Value = Math.Min(maxCount, (int)nud_MaxCount.Maximum);
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            panel.Controls.Add(new Label { Text = "堆号：", AutoSize = true });
            panel.Controls.Add(tb_Name);
            panel.Controls.Add(new Label { Text = "容量：", AutoSize = true });
            panel.Controls.Add(nud_MaxCount);
            panel.Controls.Add(bt_Save);
            Controls.Add(panel);
            bt_Save.Click += bt_Save_Click;
        }

        private void bt_Save_Click(object sender, EventArgs e)
        {
            try
            {
                // Only MySqlException is caught: its message is shown and the form stays open;
                // other exceptions propagate out of the click handler.
                DbBasic.InsBasic.ExecuteNonquery("update tab_heapbasic set heapId=@heapId, heapSize=@heapSize where id=@id",
                    new MySqlParameter("@heapId", tb_Name.Text.Trim()), new MySqlParameter("@heapSize", (object)(int)nud_MaxCount.Value),
                    new MySqlParameter("@id", (object)_id));
                // The flag, refresh and close run only after the update succeeded.
                FormHeap.IsChange = true;
                FormHeap.OnRefreshDisplayEvent();
                Close();
            }
            catch (MySqlException ex)
            {
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
    }
}
