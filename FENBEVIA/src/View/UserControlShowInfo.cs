/*
 * A status strip for the scan screen that shows the current scan type and running scan count, plus
 * a heap selector and a heap "count/capacity" label for inbound scan types. RefreshChooseINFO is
 * the entry point: it records the type, and RefreshControl chooses the layout for it. For heap
 * types it rebuilds the two filter lists, resolves the remembered heap, fills the combo box and
 * updates the counts. The other public Refresh methods read shared state from Global (ScanType,
 * ScanNumber, HeapI, TaskSelect) and update labels through Invoke, skipping the update while the
 * window handle does not exist. The remembered heap for each scan type is kept in
 * Global.DictionaryHistoryHeap and read and written by HistoryHeapCheck and
 * WriteHistoryHeapNumber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FENBEVIA.Protocol;
using FENBEVIA.View.Vo;
using MySql.Data.MySqlClient;

namespace FENBEVIA.View;

public partial class UserControlShowInfo : UserControl
{

   /// <summary>
   /// Heap names excluded from the selector for the current scan type; filled by filterLoadHeap and
   /// read by LoadHeapList.
   /// </summary>
   private List<string> _filterLoadHeapForType;
   /// <summary>
   /// Second exclusion list, built from DbScan.InsScan.GetDataToFilterTaskLock.
   /// </summary>
   private List<string> _filterLoadHeapForTaskId;//过滤验收锁定后的数据
   public UserControlShowInfo()
   {
      InitializeComponent();
   }


   private void UserControlShowInfo_Load(object sender, EventArgs e)
   {
      // _scanType starts at 0, so unless RefreshChooseINFO ran earlier with another type, Load
      // takes the scan type 0 branch of RefreshControl.
      RefreshChooseINFO(_scanType);
   }
   /// <summary>
   /// 刷新过滤加载可选堆的数据
   /// </summary>
   private void filterLoadHeap(int scantype)
   {
      _filterLoadHeapForType.Clear();
      // Both lists are replaced by the returned lists, and LoadHeapList calls Contains on them, so
      // they must be filled before LoadHeapList runs.
      _filterLoadHeapForType = DbScan.InsScan.GetDataToFilterHeap(scantype);

      if (_filterLoadHeapForTaskId==null)
      {
         _filterLoadHeapForTaskId=new List<string>();
      }
      _filterLoadHeapForTaskId.Clear();
      _filterLoadHeapForTaskId = DbScan.InsScan.GetDataToFilterTaskLock();

   }
   private void LoadHeapList()
   {
      cb_heapIist.Items.Clear();
      // Index 0 is always this placeholder, so heap entries start at index 1.
      cb_heapIist.Items.Add("---请选择---");
      List<FENBEVIA.Protocol.HeapInfo> heapInfos = FENBEVIA.Protocol.DbBasic.InsBasic.GetListHeap();
      int itemcout = 0;
      int selindex = 0;
      if (heapInfos == null || heapInfos.Count <= 0)
      {
         // With no heaps only the placeholder remains, and the visibility and selection steps
         // below are skipped.
         return;
      }
      heapInfos.Sort(new FormHeap.HeapComparer());
      for (int i = 0; i < heapInfos.Count; i++)
      {

         // A heap is offered only if it has no non-deleted tab_rfidscan rows other than scan types
         // 22 and 23, and its name is on neither exclusion list.
         if (Convert.ToInt32(DbScan.InsScan.ExecuteScalar("select count(*) from tab_rfidscan where heapNumber=@heapNumber  AND (scanType<>'22' AND scanType<>'23')  AND del<>1", new MySqlParameter("@heapNumber", heapInfos[i].u_name))) <= 0)
         {
            //二次过滤堆号处理
            if (!_filterLoadHeapForType.Contains(heapInfos[i].u_name))
            {
               if (!_filterLoadHeapForTaskId.Contains(heapInfos[i].u_name))
               {
                  cb_heapIist.Items.Add(String.Format("堆号：{0}", heapInfos[i].u_name));
                  if (!String.IsNullOrEmpty(History_HeapID))
                  {
                     // Counts added heaps only while a remembered heap exists. Because the
                     // placeholder is at index 0, the counter matches each heap's combo index: if
                     // heaps A and B are added and History_HeapID is B, selindex becomes 2.
                     itemcout++;
                     if (heapInfos[i].u_name.Equals(History_HeapID))
                     {
                        selindex = itemcout;
                     }
                  }
               }
            }
         }
      }
      cb_heapIist.Visible = true;
      lb_hepcount.Visible = true;
      label_SelceMessage.Visible = false;
      // When no remembered heap matches, selindex stays 0 and the placeholder is selected.
      cb_heapIist.SelectedIndex = selindex;
      Console.WriteLine(string.Format("------当前选中堆号：{0} 堆容量:{1}  堆当前已扫描数量:{2}", Global.HeapI.u_name, Global.HeapI.u_MaxCount, Global.HeapI.u_Count));
   }

   /// <summary>
   /// 刷新入库下堆的扫描数量信息
   /// </summary>
   /// <param name="ScanCount">当前数量</param>
   /// <param name="MaxCount">堆容量</param>
   public void RefreshHeapCount(int ScanCount, int MaxCount)
   {
      // Only scan types 12, 13, 14, 44 and 48 update here; for example, ScanCount 3 and MaxCount
      // 50 display "3/50".
      if (Global.ScanType.Equals(14) || Global.ScanType.Equals(13) || Global.ScanType.Equals(12) || Global.ScanType.Equals(44)||Global.ScanType.Equals(48))
      {
         // Invoke needs a created window handle; before that the update is dropped, not queued.
         if (this.IsHandleCreated)
         //有时后要往界面显示内更新数据时，
         //你便需要将这段代码一起写进去。
         {
            this.Invoke((MethodInvoker)delegate {
            if (!string.IsNullOrEmpty(Global.HeapI.u_name))
            {
               lb_hepcount.Text = ScanCount + "/" + MaxCount;
               label_ScanCount.Text = Global.ScanNumber.ToString();
            }
            });
         }
      }
   }
   /// <summary>
   /// 刷新入库下总扫描数量
   /// </summary>
   public void RefresScanCount(bool isAdSub)
   {
      // The true path leaves the heap label unchanged for scan type 44; the false path updates it
      // whenever a heap name is set.
      if (isAdSub)
      {
         if (this.IsHandleCreated)
         //有时后要往界面显示内更新数据时，
         //你便需要将这段代码一起写进去。
         {
            this.Invoke((MethodInvoker)delegate {
            if (Global.ScanType.ScanTypeInOut == ScanTypeInOut.In)
            {
               if (!Global.ScanType.Equals(44) && (!String.IsNullOrEmpty(Global.HeapI.u_name)))
               {
                  lb_hepcount.Text = Global.HeapI.u_Count + "/" + Global.HeapI.u_MaxCount;
               }
               label_ScanCount.Text = Global.ScanNumber.ToString();
            }
            });
         }
      }
      else
      {
         if (this.IsHandleCreated)
         //有时后要往界面显示内更新数据时，
         //你便需要将这段代码一起写进去。
         {
            this.Invoke((MethodInvoker)delegate {
            if (Global.ScanType.ScanTypeInOut == ScanTypeInOut.In)
            {
               if (!String.IsNullOrEmpty(Global.HeapI.u_name))
               {
                  lb_hepcount.Text = Global.HeapI.u_Count + "/" + Global.HeapI.u_MaxCount;
               }
               label_ScanCount.Text = Global.ScanNumber.ToString();
            }
            });
         }
      }
   }
   /// <summary>
   /// 刷新出库下总扫描数量
   /// </summary>
   public void RefresOutScanCount(bool isAdSub, String msg, int MaxCount = 0)
   {
      // With isAdSub true, msg and MaxCount are ignored and the total comes from
      // Global.TaskSelect.TaskNum.
      if (isAdSub)
      {
         if (this.IsHandleCreated)
         //有时后要往界面显示内更新数据时，
         //你便需要将这段代码一起写进去。
         {
            this.Invoke(new Action(() =>
            {
               if (Global.ScanType.Is2223)
               {
                  label_ScanCount.Text = Global.ScanNumber + "/" + Global.TaskSelect.TaskNum;
               }
            }));
         }
      }
      else
      {
         if (this.IsHandleCreated)
         //有时后要往界面显示内更新数据时，
         //你便需要将这段代码一起写进去。
         {
            this.Invoke(new Action(() =>
            {
               if (Global.ScanType.Is2223)
               {
                  if (!string.IsNullOrEmpty(msg))
                  {
                     label_SelceMessage.Text = msg;
                  }

                  // MaxCount defaults to 0, so a call without it shows, for example, "5/0".
                  label_ScanCount.Text = (Global.ScanNumber.ToString()) + "/" + MaxCount;
               }
            }));
         }
      }
   }

   /// <summary>
   /// 刷新入库下指定堆的数量
   /// </summary>
   public void RefreshHeapDelTypeCount(string HeapId)
   {
      try
      {

         // With a selected heap, the count is recomputed from the temp and main scan tables, both
         // counted for HeapId and not Global.HeapI.u_name. Without one, the count is decremented
         // but never below zero.
         if (!String.IsNullOrEmpty(Global.HeapI.u_name))
         {
            //需求增加临时表数据
            Global.HeapI.u_Count = Convert.ToInt32(DbScan.InsScan.ExecuteScalar("select count(*) from tab_rfidscan_temp where heapNumber=@heapNumber  AND (scanType<>'22' AND scanType<>'23')  AND del<>1", new MySqlParameter("@heapNumber", HeapId))) + Convert.ToInt32(DbScan.InsScan.ExecuteScalar("select count(*) from tab_rfidscan where heapNumber=@heapNumber  AND (scanType<>'22' AND scanType<>'23')  AND del<>1", new MySqlParameter("@heapNumber", HeapId)));
         }
         else if (Global.HeapI.u_Count > 0)
         {
            Global.HeapI.u_Count--;
         }
      }
      catch (Exception ex)
      {
         Log.Error("RefreshHeapDelTypeCount()", ex.Message + "" + "|InnerException:" + ex.InnerException + "|Source:" + ex.Source + "|TargetSite:" + ex.TargetSite + "");
      }
   }

   /// <summary>
   /// 刷新当前选择的扫描类型显示
   /// </summary>
   /// <param name="scanType">扫描类型</param>
   public void RefreshChooseINFO(int scanType = 0)
   {

      _scanType = scanType;
      if (this.IsHandleCreated)
      //有时后要往界面显示内更新数据时，
      //你便需要将这段代码一起写进去。
      {
         // Only the label text waits for a window handle; RefreshControl below runs either way.
         this.Invoke((MethodInvoker)delegate {
         label_Type.Text = Global.GetScanType(scanType);
         });
      }
      RefreshControl(_scanType);
   }

   /// <summary>
   /// 刷新扫描类型
   /// </summary>
   private void RefreshControl(int scanType)
   {
      // Heap scan types: the filter lists are rebuilt, History_HeapID is cleared and then resolved
      // by HistoryHeapCheck, and LoadHeapList uses it for preselection, so this order must hold.
      if (scanType.Equals(12) || scanType.Equals(13) || scanType.Equals(14) || scanType.Equals(48)|| scanType.Equals(60))
      {
         cb_heapIist.Visible = true;
         lb_hepcount.Visible = true;
         label_SelceMessage.Visible = false;
         if (this.IsHandleCreated)
         //有时后要往界面显示内更新数据时，
         //你便需要将这段代码一起写进去。
         {
            this.Invoke((MethodInvoker)delegate {
            label7.Text = ("     扫描数量：");
            });
         }

         if (_filterLoadHeapForType == null)
         {
            _filterLoadHeapForType = new List<string>();
         }
         filterLoadHeap(scanType);
         History_HeapID = "";
         HistoryHeapCheck(scanType);
         LoadHeapList();
         //重新过滤后扫描数量计数过滤
         RefresScanCount(false);
      }
      else if (scanType.Equals(22) || scanType.Equals(23)||scanType.Equals(24))
      {
         cb_heapIist.Visible = false;
         lb_hepcount.Visible = false;
         label_SelceMessage.Visible = true;

         if (this.IsHandleCreated)
         //有时后要往界面显示内更新数据时，
         //你便需要将这段代码一起写进去。
         {
            this.Invoke((MethodInvoker)delegate {
            label7.Text = ("扫描数量/总数:");
            });
         }

         RefresOutScanCount(false, "", 0);
      }
      else if (scanType.Equals(44))
      {
         cb_heapIist.Visible = false;
         lb_hepcount.Visible = false;
         label_SelceMessage.Visible = false;
         if (this.IsHandleCreated)
         //有时后要往界面显示内更新数据时，
         //你便需要将这段代码一起写进去。
         {
            this.Invoke((MethodInvoker)delegate {
            label7.Text = ("      扫描数量:");
            label_ScanCount.Text = Global.ScanNumber.ToString();
            });
         }
      }
      else if (scanType.Equals(0) || scanType.Equals(60))//理论上回不会进入
      {
         cb_heapIist.Visible = false;
         lb_hepcount.Visible = false;
         label_SelceMessage.Visible = false;
         if (this.IsHandleCreated)
         //有时后要往界面显示内更新数据时，
         //你便需要将这段代码一起写进去。
         {
            this.Invoke((MethodInvoker)delegate {
            label7.Text = ("           总数:");
            label_ScanCount.Text = Global.ScanNumber.ToString();
            });
         }
      }
   }
   /// <summary>
   /// 选中当前的历史堆号
   /// </summary>
   public void HistoryHeapCheck(int scantype)
   {
      // History_HeapID is set only when an entry exists for this scan type, is not empty, and
      // countScanTypeHistory accepts it; otherwise it keeps the empty value RefreshControl set.
      if (Global.DictionaryHistoryHeap.ContainsKey(scantype))
      {
         if (string.IsNullOrEmpty(Global.DictionaryHistoryHeap[scantype]))
         {
            return;
         }
         if (Global.DictionaryHistoryHeap.ContainsKey(scantype) && DbScan.InsScan.countScanTypeHistory(scantype, Global.DictionaryHistoryHeap[scantype]))
         {
            History_HeapID = Global.DictionaryHistoryHeap[scantype];
         }
      }
   }
   /// <summary>
   /// 清除当前数据扫描量 关联扫描数量 关联堆数量
   /// </summary>
   public void RefreshClearData()
   {
      if (this.IsHandleCreated)
      {
         this.Invoke((MethodInvoker)delegate {
         // Both branches write the same text; for any other scan type the label is left as it is.
         if (Global.ScanType.Equals(14) || Global.ScanType.Equals(13) || Global.ScanType.Equals(12) || Global.ScanType.Equals(44)||Global.ScanType.Equals(48))
         {
            label_ScanCount.Text = Global.ScanNumber.ToString();
         }
         else if (Global.ScanType.Is2223)
         {
            label_ScanCount.Text = Global.ScanNumber.ToString();
         }
         });
      }
   }
   public void WriteHistoryHeapNumber(string hepnumber)
   {
      // Only overwrites an entry for a scan type already in the dictionary; a scan type without a
      // key is not recorded.
      if (Global.DictionaryHistoryHeap.ContainsKey((int)Global.ScanType))
      {
         Global.DictionaryHistoryHeap[(int)Global.ScanType] = hepnumber;
      }
   }
}
