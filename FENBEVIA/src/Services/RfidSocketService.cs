/*
 * Connects one WebSocket client to an RFID scanning hub. Each incoming JSON message is dispatched
 * on its "action" field to a handler that changes global scan state, calls the hub or queries the
 * database. Each handler answers with a serialized ReturnMsg. Replies and push notifications from
 * the public Send and Set methods only reach the most recently connected session. Messages are
 * handled on the thread pool through an asynchronous delegate call, so handlers for successive
 * messages can run at the same time.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using FENBEVIA.Protocol;
using DalreNo;
using FENBEVIA.Vo;
using Dos.ORM;
using Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.OrmLite.MySql;
using StackExchange.Redis;
using SuperSocket.SocketBase;
using SuperWebSocket;
using FENBEVIA.View;
using FENBEVIA.View.Vo;

namespace FENBEVIA.Services
{
	public class RfidSocketService
	{
		private readonly IRfidSocketHub _rfidSocketHub;
		/// <summary>
		/// Holds the one active session. A newer connection replaces it, and while it is null all
		/// outgoing messages are skipped silently.
		/// </summary>
		private WebSocketSession _session;
		/// <summary>
		/// True only while AfterSelectSupplier or AfterSelectRepairFactory runs. StartUploadData
		/// passes it to ValidateSupplierOrRepairFactory.
		/// </summary>
		private bool pending;

		/// <summary>
		/// Extra actions looked up by name in the default branch of HandlerMessage. Their keys are
		/// also sent to the client as the "actionlist" reply to "init".
		/// </summary>
		private Dictionary<string, Func<string, ReturnMsg>> actionList =
			new Dictionary<string, Func<string, ReturnMsg>>();

		public RfidSocketService(IRfidSocketHub rfidSocketHub)
		{
			_rfidSocketHub = rfidSocketHub;
			actionList.Add("TaskList", TaskList);
			// messageAction is static, so each new instance points it at its own HandlerMessage,
			// and the last constructed service handles every received message.
			messageAction = HandlerMessage;
		}


		/// <summary>
		/// Pushes the current scan rows and the total count. heapCount is serialized as null when
		/// not given, and ClearScanItems calls this with an empty list and zero total to reset the
		/// client view.
		/// </summary>
		public void SendList(List<ScanDataClass> list, long total, long? heapCount = null)
		{
			var result = new ReturnMsg()
			{
				action = "setlist", data = new
				{
					list = list,
					total = total,
					heapCount = heapCount
				}
			};
			result.status = "0";
			result.success = true;
			SendResult(result);
		}


		public void SendDQSBLog(string msg)
		{
			var result = new ReturnMsg()
			{
				action = "SetDQSBLog", data = new
				{
					msg = msg
				}
			};
			result.status = "0";
			result.success = true;
			SendResult(result);
		}


		/// <summary>
		/// Every outgoing message passes through here, so each one is logged at debug level before
		/// it is sent.
		/// </summary>
		private void SendResult(ReturnMsg result)
		{
			var json = JsonConvert.SerializeObject(result);
			logger.Debug("ws send msg:" + json);
			Send(json);
		}

		/// <summary>
		/// Exceptions from the session send are caught and dropped, so a closed or failed
		/// connection never reaches the hub or the handler that produced the message.
		/// </summary>
		private void Send(string json)
		{
			try
			{
				_session?.Send(json);
			}
			catch (Exception ex)
			{
				return;
			}
		}

		public void NewSessionConnected(WebSocketSession session)
		{
			_session = session;
		}

		/// <summary>
		/// Clears the stored session only if the closing one is the current one, so a late close of
		/// an old session does not drop a newer client.
		/// </summary>
		public void SessionClosed(WebSocketSession session, SuperSocket.SocketBase.CloseReason value)
		{
			if (_session == session)
			{
				_session = null;
			}
		}

		/// <summary>
		/// Registered handler for "TaskList". The default branch then sets the action and success
		/// on its result before sending.
		/// </summary>
		private ReturnMsg TaskList(string msg)
		{
			string[] list = DbUtils.GetTaskList();
			return new ReturnMsg {data = list, action = "TaskList"};
		}

		private static ILogger logger = LogManager.GetCurrentClassLogger();
		private static Action<string> messageAction = null;

		/// <summary>
		/// The callback's EndInvoke rethrows any exception from the handler, so handler errors are
		/// logged there. The outer catch only covers failures to start the call.
		/// </summary>
		public void NewMessageReceived(WebSocketSession session, string value)
		{
			try
			{
				LogHelper.Info("ws receivce msg:" + value);
				messageAction.BeginInvoke(value, (result) => { try { messageAction.EndInvoke(result); } catch (Exception e) { logger.Error(e, "handleraction"); } }, null);
			}
			catch (Exception e)
			{
				logger.Error(e, "handleraction");
			}
		}

		/// <summary>
		/// Every message is ignored while Global.DataUploadIng is set. Most cases send their own
		/// reply and return, while cases that break reach the shared reply at the end, which copies
		/// the request action and sets success to true.
		/// </summary>
		private void HandlerMessage(string value)
		{
			dynamic json = JObject.Parse(value);
			logger.Debug($"ws receive msg{Global.DataUploadIng}:{value}");
			if (Global.DataUploadIng)
			{
				return;
			}

			ReturnMsg result = new ReturnMsg();
			switch ((string) json.action)
			{
				case "init":
				{
					_rfidSocketHub.SetDqsb("-999999999900000-192.168.0.130");
					SendApiInfo();
					// The Brand setting picks a fixed local client endpoint instead of the
					// configured device address.
					if (ClientManagerConfig.Default.Brand == "TcpRfidClient")
					{
						_rfidSocketHub.SetIp("127.0.0.1:47001");
					}
					else
					{
						_rfidSocketHub.SetIp(Global.DeviceIp);
					}

					// After the API info, the client receives the extra action names and then the
					// feature flags, in that order.
					var msg = new ReturnMsg {success = true, action = "actionlist"};

					msg.data = actionList.Select(f => f.Key).ToArray();
					SendResult(msg);

					var msg1 = new ReturnMsg();
					msg1.success = true;
					msg1.action = "features";
					msg1.data = new
					{
						enhance = true
					};
					SendResult(msg1);
				}
					return;
				case "SetRepairType":
					// The raw data value is stored as is. StartEpc later accepts either a digit
					// string or a JSON object with a "data" field.
					Global.SelectedRepairType = json.data;
					result.success = true;
					SendResult(result);
					return;
				case "initform":
					var msg2 = new ReturnMsg {success = true, action = "initform", data = Global.siteCode};
					SendResult(msg2);
					return;
				case "initTaskList":
					var taskList = RfidHelper.GetTaskList();

					result.data = taskList;
					result.success = true;
					result.action = json.action;
					SendResult(result);
					// Marks the form as loaded and caches the same task list on it.
					FENBEVIAForm.Onload = true;
					FENBEVIAForm.TaskList = taskList;
					return;
				case "recoverHeap":
				{
					// The whole message is deserialized again into RecoverHeapVo, so these fields
					// are read from the top level of the message.
					var recoverMsg = JsonConvert.DeserializeObject<RecoverHeapVo>(value);
					result.success = RfidHelper.LoadHeapRecover(recoverMsg.scanType, recoverMsg.dataCount,
						recoverMsg.timeType,
						recoverMsg.startTime, recoverMsg.packageType, recoverMsg.heapNumber, recoverMsg.endTime);

					result.action = "recoverHeap";
					SendResult(result);
				}
					return;
				case "UploadTaskList":
					var uploadTaskList = RfidHelper.GetUploadTaskList().ToList();
					result.data = uploadTaskList;
					result.success = true;
					result.action = json.action;
					SendResult(result);
					return;

				case "StopEpc":
					logger.Info("开始关闭隧道机");
					result = _rfidSocketHub.StopEpc();
					logger.Info("隧道机关闭：" + result);
					result.action = json.action;
					SendResult(result);
					return;
				case "StartEpc":

					// In ScanTypeItem.维修发放 a repair type is required. A non-numeric value such as
					// {"data":"3"} is unwrapped to "3", and "3" itself is used unchanged. An empty
					// value sends error_StartEpc and the hub is never started.
					if (Global.ScanType == ScanTypeItem.维修发放)
					{
						logger.Info($"隧道机选择维修模式：" + Global.SelectedRepairType);
						if (!string.IsNullOrEmpty(Global.SelectedRepairType) &&
						    !Regex.IsMatch(Global.SelectedRepairType, @"^\d+$"))
						{
							//弹窗选择器
							Global.SelectedRepairType = JObject.Parse(Global.SelectedRepairType)["data"].ToString();
						}

						if (string.IsNullOrEmpty(Global.SelectedRepairType))
						{
							result.success = false;
							result.action = "error";
							result.action = "error_StartEpc";
							result.message = "请选择维修类型！";
							SendResult(result);
							return;
						}
					}
					string mode = json.value;
					result = _rfidSocketHub.StartEpc(mode);
					result.action = json.action;
					SendResult(result);
					return;
				case "ClearHeap":
					Global.HeapI.ClearInfo();
					result.success = true;
					result.action = "ClearHeap";
					SendResult(result);
					return;
				case "SetHeapNumber":
					// The returned count is the global scan number plus the rows already stored
					// for this heap, so 5 scanned plus 20 in the table gives 25.
					HeapInfo getHeap = json.value.heapInfo.ToObject<HeapInfo>();
					Global.HeapI = getHeap;
					var heaptb_count = Global.ScanNumber + DbScan.InsScan.GetHeapTableCount(getHeap.u_name);
					Global.HeapI.u_Count = heaptb_count;
					result.action = "SetHeapNumber";
					result.data = new
					{
						HeapI_count = heaptb_count
					};
					result.success = true;
					SendResult(result);
					return;
				case "SetScanType":
					var scanType = (string) json.value.scanType;
					// initTask resets the selected task before the scan type, package and task id
					// are copied in. int.Parse throws if scanType is not an integer string.
					Global.initTask();

					Global.TaskSelect.Scan_Type = (ScanTypeItem) int.Parse(scanType);
					Global.TaskSelect.PACKAGE_TYPE = (int) json.value.package;
					Global.TaskSelect.APPLY_ID = (int) json.value.taskId;

					// Temp data for the new task is loaded before the hub builds the heap list
					// from its scan type.
					_rfidSocketHub.LoadTempData(Global.TaskSelect);

					result = _rfidSocketHub.SetHeapList((int) Global.TaskSelect.Scan_Type);
					result.action = "setheaplist";
					result.success = true;
					SendResult(result);

					return;
				case "TaskReview":
					var task = ((JToken) json.value).ToObject<TaskClass>();

					Global.TaskSelect = task;
					Global.TaskSelect.Task_Isup = 0;
					result = _rfidSocketHub.TaskReview(task);
					result.action = json.action;
					result.success = true;
					SendResult(result);
					// Unlike SetScanType, here the temp data is loaded only after the review reply
					// has been sent.
					_rfidSocketHub.LoadTempData(task);
					return;
				case "loadUsedHeap":
					// The Redis set norrarel:useHeapList names the heaps in use. Each heap's count
					// is the length of the Redis list named by that key plus ":" plus the heap
					// name.
					var usedItems =
						DbUtils.Database.SetMembers("norrarel:useHeapList").Select(f => f.ToString()).ToList();
					var loadHeap = DbBasic.InsBasic.GetListHeap().Where(f => usedItems.Contains(f.u_name)).ToList();
					foreach (var f in loadHeap)
					{
						//统计已扫描数据与堆数据数量
						var heapName = "norrarel:useHeapList:" + f.u_name;
						var useCount = DbUtils.Database.ListLength(heapName);
						f.u_Count = useCount;
					}

					var loadHeapResult = new ReturnMsg();
					loadHeapResult.success = true;
					loadHeapResult.action = "LoadHeapFormData";
					loadHeapResult.data = new
					{
						heapList = loadHeap
					};
					SendResult(loadHeapResult);
					return;
				case "LoadHeapFormData":
					List<HeapInfo> listHeap = DbBasic.InsBasic.GetListHeap();
					bool skipUse = json.value.skipUse;


					List<string> heapNames = new List<string>();

					// When skipUse is false, heapNames stays empty and no heap is removed.
					if (skipUse)
					{
						heapNames = DbUtils.Database.SetMembers("norrarel:useHeapList").Select(f => f.ToString()).ToList();
					}

					// Iterating backwards keeps the remaining indices valid while RemoveAt shifts
					// later items down.
					for (int i = listHeap.Count - 1; i >= 0; i--)
					{
						var item = listHeap[i];
						if (heapNames.Contains(item.u_name))
						{
							listHeap.RemoveAt(i);
						}
					}

					foreach (var f in listHeap)
					{
						//统计已扫描数据与堆数据数量
						var allScanCount = DbScan.InsScan.GetHeapCount(f.u_name);
						f.u_Count = allScanCount;
					}

					// Heaps with no scanned rows are left out of the reply.
					listHeap = listHeap.Where(f => f.u_Count > 0).ToList();

					var msg3 = new ReturnMsg();
					msg3.success = true;
					msg3.action = "LoadHeapFormData";
					msg3.data = new
					{
						heapList = listHeap
					};
					SendResult(msg3);
					return;
				case "AddHeapDataToTask":
					string[] heapNames2 = json.value.heapNames.ToObject<string[]>();
					var isAddHeap = (bool) json.value.isAddHeap;
					// Adding sends the hub's own result. Resetting breaks out to the shared reply
					// with success true.
					if (isAddHeap)
					{
						result = _rfidSocketHub.AddHeapDataToTask(heapNames2);
						result.action = json.action;
						SendResult(result);
						return;
					}
					else
					{
						_rfidSocketHub.ResetHeapFromTask(heapNames2);
					}

					break;
				case "AbandonScanData":
					_rfidSocketHub.AbandonScanData();
					result.action = json.action;
					result.success = true;
					SendResult(result);
					return;
				case "StartUploadData":
					// ScanTypeItem.配送装车 requires an upload person, and a null or empty value stops
					// the upload before validation.
					if (Global.TaskSelect.Scan_Type == ScanTypeItem.配送装车)
					{
						Global.uploadPerson = (string) json?.uploadPerson;
						if (Global.uploadPerson == null || Global.uploadPerson == "")
						{
							result.success = false;
							result.message = "出港发放，请选择装车人员";
							result.action = "StartUploadDataEnd";
							SendResult(result);
							return;
						}
					}

					//大任务和供应商扫描分配前，校验供应商编号是否存在。
					string tip = _rfidSocketHub.ValidateSupplierOrRepairFactory(pending);
					// A non-empty tip from validation blocks the upload and is sent back as the
					// message.
					if (!string.IsNullOrEmpty(tip))
					{
						result.success = false;
						result.message = tip;
						result.action = "StartUploadDataEnd";
						SendResult(result);
						return;
					}

					// After the upload the heap info and upload person are cleared. Two replies
					// follow: the upload result as StartUploadDataEnd, then a plain success for
					// the request action.
					var uploadResult = _rfidSocketHub.UploadData(json);
					Global.HeapI.ClearInfo();
					DalreNo.LogHelper.Info("清除堆数据的全局变量");
					Global.uploadPerson = "";
					uploadResult.action = "StartUploadDataEnd";
					SendResult(uploadResult);

					result.action = json.action;
					result.success = true;
					SendResult(result);

					return;
				case "setReadMode":
					// The numeric value is cast directly to MyReadMode.
					var readMode = (MyReadMode) (int) json.value;
					_rfidSocketHub.SetReadMode(readMode);
					result.action = json.action;
					result.success = true;
					SendResult(result);
					return;
				case "taskList":
					var list = DbUtils.GetTaskList();
					var resulta = new ReturnMsg {action = "taskList", data = list};
					resulta.success = true;
					SendResult(resulta);
					return;
				case "fixData":
					try
					{
						result.success = DbUtils.FixData();
						if (result.success)
						{
							// On success the client's global scan count is refreshed from
							// Global.ScanNumber before the fix result is sent.
							SetGlobalScanCount(Global.ScanNumber);
						}

						if (!result.success)
						{
							result.message = "数据错误，无法自动修复";
						}
					}
					catch (Exception e)
					{
						logger.Error(e, "recevice new msg:" + value);
						result.success = false;
						// The full exception text is returned to the client as the message.
						result.message = e.ToString();
					}


					SendResult(result);
					return;
				case "selectSupplier":
					string scode = json.value?.value;
					LabelValue supplier = null;
					// A missing or empty code stores null, which clears the current selection.
					if (!string.IsNullOrEmpty(scode))
					{
						supplier = new LabelValue {Value = scode, Label = json.value.label};
					}

					Global.SelectedSupplier = supplier;
					try
					{
						// pending brackets the hub call and is reset in finally, even when the
						// call throws.
						pending = true;
						_rfidSocketHub.AfterSelectSupplier();
					}
					finally
					{
						pending = false;
					}

					result.success = true;
					SendResult(result);
					return;
				case "selectRepairFactory":
					string repairFactoryCode = json.value?.value;
					LabelValue repairFactory = null;
					if (!string.IsNullOrEmpty(repairFactoryCode))
					{
						repairFactory = new LabelValue {Value = repairFactoryCode, Label = json.value.label};
					}

					Global.SelectedRepairFactory = repairFactory;
					try
					{
						pending = true;
						_rfidSocketHub.AfterSelectRepairFactory();
					}
					finally
					{
						pending = false;
					}

					result.success = true;
					SendResult(result);
					return;
				default:
					// An unknown action with no registered handler still gets an empty reply with
					// success true from the shared ending.
					if (actionList.TryGetValue((string) json.action, out var entry))
					{
						result = entry(value);
					}

					break;
			}

			result.action = json.action;
			result.success = true;
			SendResult(result);
		}

		/// <summary>
		/// Sends the given scan count to the client under setGlobalScanCount.
		/// </summary>
		private void SetGlobalScanCount(long scanNumber)
		{
			var result = new ReturnMsg();
			result.success = true;
			result.data = scanNumber;
			result.action = "setGlobalScanCount";
			SendResult(result);
		}


		/// <summary>
		/// 通知本地客户端ip
		/// </summary>
		/// <param name="ip"></param>
		public void SendIp(string ip)
		{
			var result = new ReturnMsg();
			result.success = true;
			result.data = new {ip = ip};
			result.action = "setip";
			SendResult(result);
		}


		public void SetMsg(string msg)
		{
			var result = new ReturnMsg();
			result.success = true;
			result.data = new {msg = msg};
			result.action = "setmsg";
			SendResult(result);
		}

		public void SetHeapCount(int heapIUCount)
		{
			var result = new ReturnMsg()
			{
				action = "SetHeapCount", data = new {heapIUCount = heapIUCount}
			};
			result.success = true;
			SendResult(result);
		}

		public void SendUploadProgress(long current, long total)
		{
			var result = new ReturnMsg()
			{
				action = "SetUploadProgress", data = new {current = current, total}
			};
			result.success = true;
			SendResult(result);
		}

		public void SendSaveDb(int saveDbCount, int total)
		{
			var result = new ReturnMsg()
			{
				action = "saveInDb", data = new
				{
					saveDbCount = saveDbCount,
					total = total
				}
			};
			result.success = true;
			SendResult(result);
		}

		public void ClearScanItems()
		{
			SendList(new List<ScanDataClass>(), 0, null);
		}


		/// <summary>
		/// Sends the task list unwrapped as the data field.
		/// </summary>
		public void SendUploadTaskList(IEnumerable<UploadTaskVo> taskList)
		{
			var result = new ReturnMsg()
			{
				action = "UploadTaskList", data = taskList
			};
			result.success = true;
			SendResult(result);
		}

		/// <summary>
		/// Sends the API host together with the logged-in user's token. The token is null when
		/// there is no user info.
		/// </summary>
		public void SendApiInfo()
		{
			var msg = new ReturnMsg {action = "ApiInfo"};

			msg.data = new
			{
				apiHost = "http://api-service.example:8086/",
				token = Global.GlobalUserInfo?["token"]
			};
			msg.success = true;
			SendResult(msg);
		}
	}
}
