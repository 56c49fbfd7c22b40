/*
 * Runs the get-on scanning window: a Windows Forms screen whose grid is bound to a queue of get-on
 * rows, which shows camera frames and refreshes the current car's totals on a timer. The
 * constructor builds the controls, registers a static start/pause voice callback and reads the
 * mode from system config, so that config must load before the form is created. UpdataSumWeight
 * and SaveDeviceStatus are timer handlers. The first runs its work on the UI thread and keeps its
 * timer disabled until that work finishes. DeviceStatusEnqueue compares the scanner's configured
 * and server state and pushes rows onto the shared getOnQueue. GetWeight resolves weight barcode
 * rules and weight lines through myHttpTransport before passing the scan to the weight service.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using HttpTransport;
using System.Timers;
using common;
using Camera;
using BizEntity;
using System.Threading;
using ScanForGetOn.BLL;
using System.Linq;
using MyWebSocket;
using MyTcpSocket;
using Acc.PDA.Client;
using System.Media;
using Global;
using System.Drawing;
using ScanForGetOn.ResponeResult;
using ScanForGetOn.common;
using System.Management;
using Model.AutoModel;
using System.ComponentModel;
using ScanForGetOn.Properties;
using System.Data;
using System.Web;
using Control.Business;
using AcceptData;
using Business;
namespace ScanForGetOn
{
	public partial class Form1 : Form, ICameraDisplay
	{
		/// <summary>
		/// Shared client for the barcode rule lookups and scanner status updates this form makes.
		/// </summary>
		private MyHttpTransport myHttpTransport = new MyHttpTransport();
		private DateTime TimeNow;
		public string m_strMacAndIp = "";
		public string m_strMac = "";
		public string m_strIp = "";
		/// <summary>
		/// Login result. Its UserID and OrgCode are read by the car lookup, the status update and
		/// the package status query, so it must be set before the timers fire.
		/// </summary>
		private LoginData_Return m_stLoginReturn;
		/// <summary>
		/// Scan total shown for the current car. It is reset to 0 on every timer refresh, before
		/// the car lookup.
		/// </summary>
		private int nTotalScanNum;
		private string m_strCarSign = "";
		private string strOperSuccessVoice = "";
		private string strOperFailVoice = "";
		private string strRouteFailVoice = "";
		private string strWarnVoice = "";
		private string strPackFillVoice = "";
		private string strWantedPackVoice = "";
		private string strPauseVoice = "";
		private string strStartByDVoice = "";
		private SoundPlayer soundPlayer = new SoundPlayer();
		public static int MAX_LIST_NUM;
		/// <summary>
		/// Package count for the current car. It keeps its previous value when the server value
		/// cannot be parsed as an integer.
		/// </summary>
		private int PackageNumInCar;
		public double m_IntVolumnWeightDenominator = -1.0;
		private int m_locallUserID;
		private HKSocket HKSocket;
		private string m_strSystemType = "";
		private int m_iScanSystem = -1;
		private bool m_bNeedSuppleCode;
		private string m_strValidState = "";
		private bool m_bFirstGet = true;
		private int nCurrentMode = -1;
		private int nCurrentDeviceType;
		private ToolTip tip_CamMac = new ToolTip();
		private ToolTip lineToolTip = new ToolTip();
		/// <summary>
		/// Configured lines. Lookups match on Name in DeviceStatusEnqueue and on Ioline in
		/// GetWeight, and a line's position in this list gives the "IOn" label of queue rows.
		/// </summary>
		private List<LineFrequencys_Array_Data> lineFrequencys_Array_Datas = new List<LineFrequencys_Array_Data>();
		private bool m_bNoNesseryMsg;
		/// <summary>
		/// Each key starts one pass of DeviceStatusEnqueue; only the keys are read there.
		/// </summary>
		private Dictionary<string, string> dicIoTypeForGetOn = new Dictionary<string, string>();
		/// <summary>
		/// Only the first ten entries are examined, and only those with non-empty values go into
		/// each queue row.
		/// </summary>
		private Dictionary<string, string> dicProductPreForGetOn = new Dictionary<string, string>();
		/// <summary>
		/// Taken from the config's Mode_Type and forced to 2 when it is above 4.
		/// </summary>
		private int nMode;
		private static string[] linePrefixRuleIds;
		/// <summary>
		/// Backing list for the grid. New rows are inserted at index 0, so the newest row appears
		/// first.
		/// </summary>
		private BindingList<QueueGetOnEntity> getOnQueue = new BindingList<QueueGetOnEntity>();
		private int nGetOnOnlyFailCount;
		private string routeNextOrgCode = "0";
		public static Action<bool> CtrlMissingScanAction;
		public static bool isReadCode;
		public static int MissMode;
		public string modeCmd;
		/// <summary>
		/// Drives UpdataSumWeight. It is switched off while each refresh is pending and switched on
		/// again afterwards.
		/// </summary>
		private System.Timers.Timer timerForSumWeightForCarCode;
		/// <summary>
		/// Fallback car number, used when getPackCarNoTo returns an empty packCarNo.
		/// </summary>
		private string carCode = string.Empty;
		/// <summary>
		/// When empty, the car lookup is made without a date argument.
		/// </summary>
		private string loginDate = string.Empty;
		private bool nextOrgcodeIsCenterCode = true;
		private bool cameraPictureBigger;
		private ShowDataModel showDataModel = new ShowDataModel();
		private IContainer components;
		private Button button_Cancel;
		private Button button_Delete;
		private Button button_Modify;
		private Button button_Save;
		private PictureBox CameraPicture;
		private CheckBox cbx_IsOverTimeCar;
		private CheckBox cbx_IsSumWeight;
		private ComboBox cbx_recvType;
		private CheckBox checkBox_carcodelocked;
		private CheckBox checkBox_NextCodeLock;
		private CheckBox checkBox_recvTypeLock;
		private CheckBox ckNeedWeight;
		private DataGridViewTextBoxColumn Column2;
		private DataGridViewTextBoxColumn Column3;
		private DataGridViewTextBoxColumn Column4;
		private DataGridViewTextBoxColumn Column5;
		private DataGridViewTextBoxColumn Column6;
		private DataGridViewTextBoxColumn Column7;
		private DataGridViewTextBoxColumn Column8;
		private DataGridViewTextBoxColumn Column9;
		private DataGridView dataGridView1;
		private CommonUserControl.DeviceStateControl deviceStateControl1;
		private DataGridViewTextBoxColumn Index_Col;
		private Label label_PackageNumInCar;
		private Label label_scanReturnError;
		private Label label_totalScanNum;
		private Label label1;
		private Label label10;
		private Label label11;
		private Label label15;
		private Label label17;
		private Label label18;
		private Label label19;
		private Label label2;
		private Label label20;
		private Label label26;
		private Label label29;
		private Label label3;
		private Label label30;
		private Label label34;
		private Label label39;
		private Label label4;
		private Label label44;
		private Label label9;
		private CommonUserControl.OperationInfoControl operationInfoControl1;
		private CommonUserControl.SelectControl panel_line;
		private Panel panel1;
		private Panel panel10;
		private Panel panel11;
		private Panel panel13;
		private Panel panel17;
		private Panel panel18;
		private Panel panel19;
		private Panel panel2;
		private Panel panel20;
		private Panel panel27;
		private Panel panel28;
		private Panel panel29;
		private Panel panel3;
		private Panel panel30;
		private Panel panel31;
		private Panel panel32;
		private Panel panel33;
		private Panel panel4;
		private Panel panel44;
		private Panel panel49;
		private Panel panel5;
		private Panel panel50;
		private Panel panel51;
		private Panel panel52;
		private Panel panel54;
		private Panel panel6;
		private Panel panel7;
		private Panel panel8;
		private Panel panel9;
		private TextBox panelLineName;
		private Panel RankInfoPanel;
		private TableLayoutPanel tableLayoutPanel1;
		private TextBox tbx_carSignNum;
		private TextBox tbx_nextWebPoint;
		private TextBox tbx_packetCode;
		private TextBox tbx_scanArea;
		private CommonUserControl.SelectControl sC_NextorgSelect;
		private TextBox txbWeight;
		private Panel panel12;
		private Label labelPromot;
		private CheckBox cbIsCheckBagWeight;
		private Label label5;
		private TextBox txbTempWeight;
		private Label labelPromot2;
		private Label label6;
		private Label label_SumWeight;
		private TextBox tbx_CarNumInfo;
		private CheckBox cbx_AutoCreateCarCode;

		/// <summary>
		/// The setter replaces only the field. The grid keeps the list it was bound to in the
		/// constructor, so later rows go to a list the grid does not show.
		/// </summary>
		public BindingList<QueueGetOnEntity> DataHistory
		{
			get
			{
				return this.getOnQueue;
			}
			set
			{
				this.getOnQueue = value;
			}
		}

		public Form1()
		{
			// The controls must exist before InitControl and InitIoTypes run, and before the grid
			// is bound below.
			this.InitializeComponent();
			this.HKSocket = HKSocket.GetHKSocket();
			this.InitControl();
			this.InitIoTypes();
			// Static hook, so start and pause results from the get-on control are announced by
			// voice whichever form instance registered last.
			CtrlMissingScanForGetOn.MissingScanForGetOn.ReslutForCtrlGetOn = new Action<bool>(Form1.ResultForCom);
			int autoMode = ToolsSystemConfig.GetAutoMode(GetonOrGetoff.Geton);
			this.m_strSystemType = autoMode.ToString();
			this.nMode = (int)ToolsSystemConfig.GetConfig(null).ModeInfo.Mode_Type;
			// For example, a configured Mode_Type of 7 becomes 2, while 3 is kept as it is.
			bool flag = this.nMode > 4;
			if (flag)
			{
				this.nMode = 2;
			}
			// Stops the grid from adding a column for every QueueGetOnEntity property, so only the
			// designer-defined columns show.
			this.dataGridView1.AutoGenerateColumns = false;
			this.dataGridView1.DataSource = this.DataHistory;
		}

		/// <summary>
		/// Speaks a start-success prompt when IsStart is true and a paused prompt otherwise.
		/// </summary>
		private static void ResultForCom(bool IsStart)
		{
			bool flag = IsStart;
			if (flag)
			{
				common.ToolsAudioPlay.Speak("启动成功", 0U);
			}
			else
			{
				common.ToolsAudioPlay.Speak("已暂停", 0U);
			}
		}

		private void Form1_Load(object sender, EventArgs e)
		{
		}

		public void UpdataSumWeight(object source, ElapsedEventArgs e)
		{
			try
			{
				// Disabling the timer first stops further ticks while the UI-thread work is
				// pending. Both the finally block and the catch turn it back on.
				this.timerForSumWeightForCarCode.Enabled = false;
				// BeginInvoke queues the refresh to run on the form's UI thread, where the labels
				// and text boxes are updated.
				base.BeginInvoke(new Action(delegate
				{
					try
					{
					var loginInfo = common.ToolsSystemConfig.GetConfig();
					if (loginInfo.VolumnWeig.IsOpenVolumeWeight)
					{
						SelectCar car = this.getPackCarNoTo();
						// An empty car number from the selector falls back to the stored carCode,
						// as long as that is not blank.
						if (car.packCarNo == "" && this.carCode.Trim() != "")
						{
							car = new SelectCar { packCarNo = this.carCode};
						}
						this.nTotalScanNum = 0;
						if (!string.IsNullOrEmpty(car.packCarNo))
						{
							List<dynamic> carInfo;
							if (string.IsNullOrEmpty(this.loginDate))
							{
								RequestCarMsgBLL requestCarMsgBLL = new RequestCarMsgBLL();
								carInfo = requestCarMsgBLL.InterfaceForCarComing(car.packCarNo, this.m_stLoginReturn.UserID);
                            }
							else
							{
								RequestCarMsgBLL requestCarMsgBLL = new RequestCarMsgBLL();
								carInfo = requestCarMsgBLL.InterfaceForCarComing(car.packCarNo, this.m_stLoginReturn.UserID, this.loginDate);
							}
							if (carInfo != null && carInfo.Any<dynamic>())
							{
								this.tbx_carSignNum.Text = car.packCarNo;
								int ScanTotal = 0;
								// A ScanTotal of "12" gives 12. A value that does not parse leaves
								// the 0 set above.
								this.nTotalScanNum = int.TryParse(PublicFunc.GetVlaueFromObj(carInfo[0].ScanTotal), out ScanTotal) ? ScanTotal : this.nTotalScanNum;
								this.label_totalScanNum.Text = this.nTotalScanNum.ToString();
								int PackageTotal = 0;
								this.PackageNumInCar = int.TryParse(PublicFunc.GetVlaueFromObj(carInfo[0].PackageTotal), out PackageTotal) ? PackageTotal : this.PackageNumInCar;
								this.label_PackageNumInCar.Text = this.PackageNumInCar.ToString();
								if (loginInfo.VolumnWeig.IsOpenVolumeWeight)
								{
									string time = PublicFunc.GetVlaueFromObj(carInfo[0].weighttime);
									string carweight = PublicFunc.GetVlaueFromObj(carInfo[0].totalweight);
									if (!string.IsNullOrEmpty(carweight))
									{
										// Shown to two decimals: "3.456" is displayed as "3.46".
										label_SumWeight.Text = Convert.ToDouble(carweight).ToString("0.00");
									}
								}
							}
							else
							{
								// No records for this car: its number is still shown, and both
								// counts are zeroed on screen.
								this.tbx_carSignNum.Text = car.packCarNo;
								this.nTotalScanNum = 0;
								this.label_totalScanNum.Text = this.nTotalScanNum.ToString();
								this.PackageNumInCar = 0;
								this.label_PackageNumInCar.Text = this.PackageNumInCar.ToString();
							}
						}
					}
					}
					finally
					{
						this.timerForSumWeightForCarCode.Enabled = true;
					}
				}));
			}
			catch (Exception ex)
			{
				// Runs when BeginInvoke itself throws, for example before the window handle
				// exists. Without it the timer would stay disabled.
				this.timerForSumWeightForCarCode.Enabled = true;
			}
		}

		/// <summary>
		/// Queries the system enclosure through WMI and returns the PDA command on the first
		/// enclosure whose first chassis type is 34 or 35. Otherwise it returns the PC command.
		/// </summary>
		private String GetMode()
		{
			this.modeCmd = "";
			string result;
			try
			{
				foreach (ManagementObject current in new ManagementObjectSearcher("SELECT * FROM Win32_SystemEnclosure").Get())
				{
					bool flag = ((UInt16[])(current["ChassisTypes"]))[0] == 34 || ((UInt16[])(current["ChassisTypes"]))[0] == 35;
					if (flag)
					{
						this.modeCmd = PdaModelCmd.PDAMODE;
						result = PdaModelCmd.PDAMODE;
						return result;
					}
					// Later enclosures overwrite this value, but a PDA match returns at once.
					this.modeCmd = PdaModelCmd.PCMODE;
				}
			}
			catch (Exception ex)
			{
			}
			// Empty when WMI listed no enclosure or the query threw, since exceptions are
			// swallowed above.
			result = this.modeCmd;
			return result;
		}

		public void SaveDeviceStatus(object source, ElapsedEventArgs e)
		{
			this.DeviceStatusEnqueue();
		}

		/// <summary>
		/// Makes one pass for each key in dicIoTypeForGetOn. While CheckState holds, it updates the
		/// scanner indicator from config and server status and, when the scanner is enabled, adds a
		/// row to getOnQueue.
		/// </summary>
		public void DeviceStatusEnqueue()
		{
			string text = "";
			string text2 = "";
			foreach (string current in this.dicIoTypeForGetOn.Keys)
			{
				text = "";
				text2 = "";
				LogForC.WriteLog(LogType.Debug, "扫描结果" + current);
				// This is null when no line has this Name. FindIndex below then returns -1, and
				// the row is labelled "IO0".
				string strIoType = (from p in this.lineFrequencys_Array_Datas
				where p.Name == current
				select p.Ioline).FirstOrDefault<string>();
				LogForC.WriteLog(LogType.Debug, strIoType);
				bool checkState = this.CheckState();
				if (checkState)
				{
					var deviceStates = common.ToolsSystemConfig.GetConfig().DeviceState;
                    var showStatus = DALForCtrlGetOn.GetPackageStatusInfo(this.m_stLoginReturn.OrgCode);
					// A missing device config, or a disabled scanner in it, marks item 0 with the
					// scanner error and adds no row.
					if (deviceStates == null || deviceStates.Scanner == false)
					{
						Console.Write("Device state ScannerCode is closed.zai dui lie meiyou yonggui");
						this.deviceStateControl1.UpdateSate(0, (int)OprationType.ScannerError);
					}
					else
					{
						// When item 1 currently holds 1 and the server reports the scanner status
						// as false, item 0 is updated and false is reported back for the Scanner
						// device.
						if (this.deviceStateControl1.ListItemState[1] == 1 && showStatus.ScannerStatus == false)
						{
							this.deviceStateControl1.UpdateSate(0, (int)OprationType.Scanner);
							HttpResult result = myHttpTransport.RequestUpdatePackageStatus(this.m_stLoginReturn.UserID, ENDeviceType.Scanner.ToString(), false);
						}
						this.deviceStateControl1.UpdateSate(1, (int)OprationType.Scanner);

						int num = 0;
						// For example, with 12 entries of which three among the first ten are
						// non-empty, text joins those three values with no separator and text2
						// holds their keys, each followed by a tab.
						for (int i = 0; i < 10 && i < this.dicProductPreForGetOn.Count; i++)
						{
							bool flag = !string.IsNullOrEmpty(this.dicProductPreForGetOn.ElementAt(i).Value);
							if (flag)
							{
								num++;
								text += this.dicProductPreForGetOn.ElementAt(i).Value;
								text2 = text2 + this.dicProductPreForGetOn.ElementAt(i).Key + '\t';
							}
						}
						// The index is computed before the insert: with 4 rows the new one is "5".
						// A line at position 2 gets the label "IO3".
						this.getOnQueue.Insert(0, new QueueGetOnEntity((this.getOnQueue.Count + 1).ToString(), "IO" + (this.lineFrequencys_Array_Datas.FindIndex(p => p.Ioline == strIoType) + 1).ToString(), text, text2, "", "", "", ""));
						LogForC.WriteLog(LogType.Debug, "3");
					}
				}
				else
				{
					this.deviceStateControl1.UpdateSate(1, (int)OprationType.Scanner);
				}
			}
		}

		/// <summary>
		/// Only rotation and tracking states update the picture. With several such states, the last
		/// one's image stays shown.
		/// </summary>
		private void Form1_CameraStateChangedEvent(List<CameraState> states)
		{
			foreach (CameraState current in states)
			{
				bool flag = current.State == CameraChannalState.EnableRotation || current.State == CameraChannalState.EnableTrack;
				if (flag)
				{
					var image = PublicFunc.BytesToImage(current.Image);
					this.CameraPicture.Image = image;
				}
			}
		}

		/// <summary>
		/// Returns 0.0 when no lines are configured, no weight rules exist, no weight line is found
		/// or no part matches. Otherwise it returns the result of the three-argument GetWeight for
		/// the first part of the code that meets a WEIGHT line.
		/// </summary>
		private double GetWeight(string code)
		{
			double result = 0.0;
			bool flag = this.lineFrequencys_Array_Datas == null || this.lineFrequencys_Array_Datas.Count <= 0;
			double result2;
			if (flag)
			{
				result2 = result;
			}
			else
			{
				var configs = common.ToolsSystemConfig.GetConfig(null);
				var listScanRules = new List<HttpTransport.BarCodeConfigForClient>();
				// The list was just created, so the full rule set is always requested with a null
				// filter.
				if (listScanRules.Count <= 0)
				{
					listScanRules = myHttpTransport.RequestBarCodeRuleConfig(null);
				}
				// For example, rules 5 and 9 with child type "2" give the filter "5,9".
				string weightBarcodeRuleArray = string.Join(",", from p in listScanRules
				where p.BarCodeChildType == "2"
				select p.BarCodeRuleID.ToString());
				listScanRules = new List<BarCodeConfigForClient>();
				listScanRules = myHttpTransport.RequestBarCodeRuleConfig(weightBarcodeRuleArray);
				// An empty reply is retried once before the error is reported.
				if (listScanRules.Count <= 0)
				{
					listScanRules = myHttpTransport.RequestBarCodeRuleConfig(weightBarcodeRuleArray);
				}
				bool flag2 = listScanRules.Count <= 0;
				if (flag2)
				{
					this.outputError("不存在扫描规则");

					result2 = result;
				}
				else
				{
					listScanRules = ScanTool.RemoveRules(listScanRules);
					bool flag3 = listScanRules.Count<BarCodeConfigForClient>() <= 0;
					if (flag3)
					{
						this.outputError("不存在扫描规则");
						result2 = result;
					}
					else
					{
						var list = new List<LineFrequencys_Array_Data>();
						// WeightLine is a comma-separated list of Ioline values. Values with no
						// matching line are skipped, and SingleOrDefault throws if two lines share
						// one Ioline.
						bool flag4 = !string.IsNullOrEmpty(configs.OtherConfig.WeightLine);
						if (flag4)
						{
							var array = configs.OtherConfig.WeightLine.Split(',');
							string[] array2 = array;
							for (int i = 0; i < array2.Length; i++)
							{
								string line = array2[i];
								LineFrequencys_Array_Data item = (from p in this.lineFrequencys_Array_Datas
								where p.Ioline == line
								select p).SingleOrDefault<LineFrequencys_Array_Data>();
								bool flag5 = item != null;
								if (flag5)
								{
									list.Add(item);
								}
							}
						}
						var arra = ScanTool.Ios();
						// With no configured weight line, a single WEIGHT line chosen from
						// ScanTool.Ios() is used.
						bool flag6 = list.Count <= 0;
						if (flag6)
						{
							list.Add(HttpTransportTool.GetOneLineIO(IoType.WEIGHT.ToString(), arra));
						}
						bool flag7 = list.Count <= 0;
						if (flag7)
						{
							this.outputError("不存在称重线");
							result2 = result;
						}
						else
						{
							// Parts are separated by ";;", and empty pieces are dropped: "A;;;;B"
							// gives "A" and "B".
							foreach (string current in code.Split(new string[]
							{
								";;"
							}, StringSplitOptions.RemoveEmptyEntries))
							{
								ScanRule scanRule = ScanTool.InBarCodeRule(current, listScanRules);
								bool flag8 = scanRule == null;
								if (flag8)
								{
									// An unmatched part is treated as a weight rule of child type
									// "2", so the check below depends only on finding a line whose
									// IoType is WEIGHT.
									scanRule = new ScanRule();
									scanRule.BarCodeTypeName = IoType.WEIGHT.ToString();
									scanRule.BarCodeChildType = "2";
								}
								bool flag9 = scanRule == null;
								if (!flag9)
								{
									foreach (var  current2 in list)
									{
										bool flag10 = current2.IoType == IoType.WEIGHT.ToString() && scanRule.BarCodeChildType == "2";
										if (flag10)
										{
											// The first WEIGHT line found returns at once, so
											// remaining parts and lines are not processed.
											var str = ScanTool.InWeightService(new ScanRuleInfo
											{
												CarNumber = this.tbx_packetCode.Text,
												CarSign = this.tbx_carSignNum.Text,
												StrLine = this.panel_line.ChildInfo,
												StrNextcode = this.sC_NextorgSelect.ChildInfo,
												Organe = configs.OrgCode,
												Rule = scanRule,
												Io = current2,
												StrCurrentOrg = configs.OrgCode,
												StrWeight = ScanTool.GetWeightStringFromScanCode(current, scanRule.BarCodeChildType),
												WeightTime = ToolsSocket.IsNullReturnTime
											});
											result2 = this.GetWeight(str, scanRule.SplitSymbol, current);
											return result2;
										}
									}
								}
							}
							// Reached when no line in the list has the WEIGHT IoType.
							this.outputError("没有符合的条码规则,条码为:" + code);
							result2 = result;
						}
					}
				}
			}
			return result2;
		}

		/// <summary>
		/// When the weight box is empty, it fills the box with dWeight and returns true. When it
		/// already holds text, the box is left unchanged and the result is true only if the user's
		/// DimPermission contains "6".
		/// </summary>
		private bool JudgeWeightLegal(double dWeight)
		{
			bool result = false;
			String dd = this.txbWeight.Text;
			if (dd == "")
			{
				this.txbWeight.Text = dWeight.ToString();
				result = true;
			}
			else
			{
				List<string> list = common.ToolsSystemConfig.GetConfig().user.DimPermission;
				if (list.FindIndex((string i) => i == "6") != -1)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}
	}
}
