/*
 * Holds the scan form's UI event handlers and public entry points, most of which pass their
 * arguments straight to other ScanForGetOnCore members. These include route and next-organization
 * lookups, tooltip display, history removal, line and next-organization selection, and grid
 * double-clicks. Its own logic is an ID length check, a guarded image click and a bag-weight
 * warning.
 */
#region 引用命名空间

using common;
using GlobalPublicClass;
using ScanForGetOn.BLL;
using ScanForGetOn.Dal;
using System;
using System.Drawing;
using System.Media;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using CommonUserControl;
using NORRAREL.Common.WCFClient;
using PostSharp.Aspects;
using CommonTools;
using ScanForGetOn.Tools;
using CefClient;

#endregion


namespace ScanForGetOn
{
    public partial class ScanForGetOnCore
    {
        /// <summary>
        /// Public lower-case wrapper that returns GetRouteNextOrgCode's result unchanged.
        /// </summary>
        public string getRouteNextOrgCode()
        {
            return GetRouteNextOrgCode();
        }

        private void label_scanReturnError_MouseHover(object sender, EventArgs e)
        {
            ShowLabelToolTip(sender, e);
        }

        private void label_scanReturnError_MouseLeave(object sender, EventArgs e)
        {
            HideToolTip(sender, e);
        }

        private void checkBox_recvTypeLock_CheckedChanged(object sender, EventArgs e)
        {
          
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // If the web view is null or not hosted in a form, the null-conditional chain does
            // nothing; otherwise it closes the containing form.
            norrarelWebView?.FindForm()?.Close();
        }

        /// <summary>
        /// 保存快捷按钮
        /// </summary>
        private void button_Save_Click(object sender, EventArgs e)
        {
        }

        private void pctbx_imgShow_Click(object sender, EventArgs e)
        {
            try
            {
                // Only PictureBox senders with a non-null Image reach Display, so Display is never
                // called with null from here.
                if (sender is PictureBox pctBx_imgShow)
                {
                    Image img = pctBx_imgShow.Image;
                    if (img != null)
                    {
                        Display(img);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void button_Modify_Click(object sender, EventArgs e)
        {

        }

        public void DeleteDataHistory(QueueGetOnEntity queueGetOnEntity)
        {
            // Passes the entity unchanged to RemoveDataHistoryItem.
            RemoveDataHistoryItem(queueGetOnEntity);
        }
        /// <summary>
        /// Accepts an ID only when it is non-blank and 8 to 30 characters long, inclusive. For
        /// example, 7 characters gives false, 8 gives true and 31 gives false; eight spaces gives
        /// false because the blank check runs first.
        /// </summary>
        bool NativeCheck(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return false;
            }
            else if (id.Length < 8 || id.Length > 30)
            {
                return false;
            }
            else
                return true;
        }

        public void panel_line_ValueChanged(string id, string content)
        {
            // Passes the selected id and content to SelectLine.
            SelectLine(id, content);
        }
        private void dataGridView1_CellPainting(object sender, System.Windows.Forms.DataGridViewCellPaintingEventArgs e)
        {
        }
        #region 显示面单

        private void dataGridView1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Header-row double-clicks arrive with RowIndex -1, and indexing Rows with it would
            // throw, so only data rows reach OnDataGridCellMouseEvent.
            if (e.RowIndex > -1)
            {
                OnDataGridCellMouseEvent(sender, e);
            }
        }

        public void Display(Image image)
        {

        }


        public void sC_NextorgSelect_ValueChanged(string id, string content)
        {
            // Passes the selected id and content to SetNextOrgSelection.
            SetNextOrgSelection(id, content);
        }

        private void cbIsCheckBagWeight_CheckedChanged(object sender, EventArgs e)
        {
            // Reads the flag on SCANOBJECT rather than the checkbox's own Checked value, and shows
            // the authorization prompt only when that flag is false.
            if (SCANOBJECT.checked_IsCheckBagWeight == false)
            {
                MessageBox.Show("请求取消寄件袋重量称重比对验证，请填写授权信息，有YTO.Common.LogWriter.LogWriteByEntity完整的审批流程");
            }
        }
        #endregion


    }

}
