using System;
using System.Data;
using System.Windows.Forms;
using FENBEVIA.Protocol;
using MySql.Data.MySqlClient;

namespace FENBEVIA.View.Heap
{
    /// <summary>
    /// 编辑堆数据：列出堆中的标签，删除选中的
    /// </summary>
    public class FormCheckData : Form
    {
        private readonly string _heapName;
        private readonly ListBox lb_Rfid = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended };
        private readonly Button bt_Delete = new Button { Text = "删除", Dock = DockStyle.Bottom };

        /// <summary>The two flags are passed by the caller (false, false); nothing here reads them.</summary>
        public FormCheckData(bool flag1, bool flag2, string heapName)
        {
            _heapName = heapName;
            Text = "堆号：" + heapName;
            Controls.Add(lb_Rfid);
            Controls.Add(bt_Delete);
            bt_Delete.Click += bt_Delete_Click;
            Load += (s, e) => LoadData();
        }

        private void LoadData()
        {
            lb_Rfid.Items.Clear();
            // Rows with del = 1 are soft-deleted; rows whose del is NULL are also left out,
            // because NULL <> 1 is not true in SQL.
            DataTable dt = DbScan.InsScan.ExcuteDataTable("select rfid from tab_rfidscan where heapNumber=@heapNumber AND del<>1",
                new MySqlParameter("@heapNumber", _heapName));
            foreach (DataRow row in dt.Rows)
            {
                lb_Rfid.Items.Add(row["rfid"].ToString());
            }
        }

        private void bt_Delete_Click(object sender, EventArgs e)
        {
            // Items are reloaded only after the loop, because changing Items while enumerating
            // SelectedItems would break the loop.
            foreach (string rfid in lb_Rfid.SelectedItems)
            {
                DbScan.InsScan.ExecuteNonquery("update tab_rfidscan set del=1 where heapNumber=@heapNumber AND rfid=@rfid",
                    new MySqlParameter("@heapNumber", _heapName), new MySqlParameter("@rfid", rfid));
                // Set only when at least one tag was selected.
                FormHeap.IsChange = true;
            }
            LoadData();
        }
    }
}
