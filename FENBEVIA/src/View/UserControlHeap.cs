/*
 * A WinForms tile that shows one heap's name, capacity and record count, and offers a right-click
 * menu of heap operations. Load copies the values from the public _heap field into the three
 * labels. The menu handlers open dialogs or delete the heap's data, then signal FormHeap through
 * its static IsChange flag and OnRefreshDisplayEvent so the heap view can rebuild its tiles.
 * MouseMove, MouseLeave and Paint give hover highlighting and a coloured border.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FENBEVIA.Protocol;
using MySql.Data.MySqlClient;
using NLog;
using FENBEVIA.View.Heap;

namespace FENBEVIA.View;

public partial class UserControlHeap : UserControl
{
   /// <summary>
   /// Read only in UserControlHeap_Load, so the creator must assign it before the control loads;
   /// values changed later do not reach the labels.
   /// </summary>
   public FENBEVIA.Protocol.HeapInfo _heap = new FENBEVIA.Protocol.HeapInfo();
   readonly ILogger _logger = LogManager.GetCurrentClassLogger();

   public UserControlHeap()
   {
      InitializeComponent();
   }

   private void UserControlHeap_Load(object sender, EventArgs e)
   {
      lb_Count.Text = "数量：" + _heap.u_Count.ToString();
      lb_MaxSize.Text = "容量：" + _heap.u_MaxCount.ToString();
      lb_Name.Text = "堆号：" + _heap.u_name;
      cr = Color.AliceBlue;
   }
   /// <summary>
   /// Shared by every right-click on this tile; its items are built on the first right-click and
   /// reused after that.
   /// </summary>
   ContextMenuStrip strip = new ContextMenuStrip();
   /// <summary>
   /// Colour restored on MouseLeave; MouseMove sets CadetBlue on every move, so the tile stays
   /// highlighted until the pointer leaves.
   /// </summary>
   Color cr = Color.AliceBlue;
   /// <summary>
   /// 鼠标右键弹出堆操作菜单
   /// </summary>
   private void listViewtcmedicineSearchMouseClick(object sender, MouseEventArgs e)
   {
      if (e.Button == MouseButtons.Right)
      {
         // Without this guard each right-click would add four more items and attach the handlers
         // again. Items[0] to Items[3] follow the Add order below, so the handler wiring depends
         // on that order.
         if (strip.Items.Count <= 0)
         {
            strip.Items.Add("修改");
            strip.Items.Add("解散");
            strip.Items.Add("编辑");
            strip.Items.Add("分堆");
            strip.Items[0].Click += new EventHandler(UserControlHeap_Change);
            strip.Items[1].Click += new EventHandler(UserControlHeap_Dispose);
            strip.Items[2].Click += new EventHandler(UserControlHeap_Edit);
            strip.Items[3].Click += new EventHandler(UserControlHeap_Part); 
         }
         // Control.MousePosition is in screen coordinates, and Show(int, int) takes screen
         // coordinates, so the menu opens at the cursor.
         strip.Show(Control.MousePosition.X, Control.MousePosition.Y);
      }
   }

   private void UserControlHeap_Part(object sender, EventArgs e)
   {
      // A heap must hold at least one record before it can be split; with u_Count 0 or less the
      // dialog is never opened.
      if (_heap.u_Count <= 0)
      {
         MessageBox.Show("当前堆无数据！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         return;
      }
      if(MessageBox.Show("是否将该堆数据分一部分到其它堆中 ？由于分堆数据不确定性，请确保所分堆与此堆将会发放给同一网点使用，否则请不要进行分堆操作！！！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning) ==DialogResult.OK)
      {
         FormHeapPart fp = new FormHeapPart(this._heap.u_name, _heap.u_Count);
         fp.ShowDialog();
      }
   }

   private void UserControlHeap_Edit(object sender, EventArgs e)
   {
      if (_heap.u_Count <= 0)
      {
         MessageBox.Show("当前堆无数据！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         return;
      }
      FormCheckData fc = new FormCheckData(false, false, this._heap.u_name);
      fc.ShowDialog();
      // Checked only after the modal dialog closes; the display is refreshed only when the static
      // flag is set.
      if (FormHeap.IsChange)
      {
         FormHeap.OnRefreshDisplayEvent();
      }
   }

   private void UserControlHeap_Dispose(object sender, EventArgs e)
   {
      if (MessageBox.Show("是否确认解散堆号为:" + _heap.u_name + "的堆？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
      {
         _logger.Debug("解散堆：" + _heap.u_name);
         // Removal takes one of two paths: if this key exists in DbUtils.Database, only the key is
         // deleted; otherwise the scan rows in tab_rfidscan are detached from the heap.
         string key = "norrarel:heap:" + _heap.u_name;
         if (DbUtils.Database.KeyExists(key))
         {
            DbUtils.Database.KeyDelete(key);
         }
         else
         {
            // Both placeholders bind to the same heap name, so matching rows lose their heapNumber
            // and keep the old name in Column_8.
            string sqlStr = "update tab_rfidscan set heapNumber ='',Column_8=@heapNumber where heapNumber=@heapNumber";
            _logger.Debug("DisposeHeap_UserControlHeap_Dispose()update:|  " + sqlStr + " ");
            // Only a negative result stops here; zero updated rows still counts as success, so a
            // heap with no scan rows can still be removed.
            if (DbScan.InsScan.ExecuteNonquery(sqlStr, new MySqlParameter("@heapNumber", _heap.u_name)) < 0)
            {
               MessageBox.Show("堆号为:" + _heap.u_name + "解散失败!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
               return;
            }
         }
         string sql = " DELETE FROM tab_heapbasic  WHERE  heapId = @heapId";
         _logger.Debug("DisposeHeap_UserControlHeap_Dispose()DELETE:|  " + sql + " ");
         // The tab_heapbasic row is removed on either path. Only a positive row count shows the
         // confirmation, fires the refresh and sets FormHeap.IsChange; zero deleted rows gives no
         // message.
         if (DbBasic.InsBasic.ExecuteNonquery(sql, new MySqlParameter("@heapId", _heap.u_name)) > 0)
         {
            MessageBox.Show("堆号为:" + _heap.u_name + "已解散!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            FormHeap.OnRefreshDisplayEvent();
            FormHeap.IsChange = true;
         }
      }
   }
   private void UserControlHeap_Del(object sender, EventArgs e)
   {
   }
   private void UserControlHeap_Change(object sender, EventArgs e)
   {
      // Name, capacity and id can be edited only while the heap is empty; any record count above
      // zero blocks the dialog.
      if (_heap.u_Count > 0)
      {
         MessageBox.Show(string.Format("此堆号当前存在{0}条数据，无法进行修改!", _heap.u_Count), "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
         return;
      }
      FormUserSet fs = new FormUserSet(_heap.u_name, _heap.u_MaxCount,_heap.id);
      fs.ShowDialog();
      if (FormHeap.IsChange)
      {
         Console.WriteLine("");
      }
   }


   private void UserControlHeap_MouseLeave(object sender, EventArgs e)
   {
      this.BackColor = cr;
   }

   private void UserControlHeap_MouseMove(object sender, MouseEventArgs e)
   {
      this.BackColor = Color.CadetBlue;
   }

   private void UserControlHeap_Paint(object sender, PaintEventArgs e)
   {
      // Drawn over the whole client rectangle on every paint, inside the FixedSingle border set by
      // the designer.
      ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.PaleVioletRed, ButtonBorderStyle.Solid);
   }
}
