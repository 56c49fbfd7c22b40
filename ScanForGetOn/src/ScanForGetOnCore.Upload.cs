/*
 * Processes each scanned package code for a get-on scan station, reading the operator's inputs
 * from SCANOBJECT and the session from m_stLoginReturn. ProcessScannedPackage filters and
 * validates a scan, runs optional weight and wanted checks, and then calls
 * EnqueuePackageForUpload. That method builds a QueueGetOnEntity and a get-on request, queues the
 * request on ExpWayBillCheckBLL, and records the entity in DataHistory. When the queue reports a
 * result, HandleUploadCallBack finds the matching DataHistory entry by code and updates it. Other
 * helpers send abnormal-part reports, look up a plate by car label, ask the gateway for a package
 * weight, and send a DELETE record. LoadSoundConfig must run first so that the voice paths used by
 * the sound helpers are set.
 */
using BizEntity;
using common;
using CommonUserControl;
using CtrlMissingScanForGetOn;
using Global;
using HttpTransport;
using HttpTransport.R02TZService;
using MyTcpSocket;
using MyWebSocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PostSharp.Aspects.Configuration;
using SerialPortHelper;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using NorrarelControl;
using System.Web.Script.Serialization;
using NORRAREL.Automation;
using HttpList;
using NORRAREL.Automation.Model;
using Models;

namespace ScanForGetOn
{
	public partial class ScanForGetOnCore
	{
		/// <summary>
		/// Copies the voice file paths and the system type into fields for later playback. It
		/// always returns true.
		/// </summary>
		private bool LoadSoundConfig(SoundPath stSoundPath, int iSysType, string strSystemType)
		{
			strOperSuccessVoice = stSoundPath.strOperSuccessVoice;
			strOperFailVoice = stSoundPath.strOperFailVoice;
			strRouteFailVoice = stSoundPath.strRouteFailVoice;
			strWarnVoice = stSoundPath.strWarnVoice;
			strPackFillVoice = stSoundPath.strPackFillVoice;
			strWantedPackVoice = stSoundPath.strWantedPackVoice;
			strPauseVoice = stSoundPath.strPauseVoice;
			strStartByDVoice = stSoundPath.strStartByDVoice;
			m_iScanSystem = iSysType;
			m_strSystemType = strSystemType;
			return true;
		}

		/// <summary>
		/// The car label is required unless routeNextOrgCode is "1" and auto-create is checked.
		/// Line and receive type are checked in turn, and the receive type only when the line is
		/// present. If several checks fail, the message of the last failing check is the one stored
		/// in label_scanReturnError.
		/// </summary>
		private bool ValidateScanInput()
		{
			bool hasError = false;
			string message = "";
			if (routeNextOrgCode != "1" || !SCANOBJECT.checked_AutoCreateCarCode)
			{
				if (string.IsNullOrEmpty(SCANOBJECT.input_CarLabel))
				{
					message = "车签不能为空";
					hasError = true;
				}
			}
			if (string.IsNullOrEmpty(SCANOBJECT.input_PanelLine))
			{
				message = "线路不能为空";
				hasError = true;
			}
			else if (string.IsNullOrEmpty(SCANOBJECT.input_RecvType))
			{
				message = "收发类型不能为空";
				hasError = true;
			}
			// On failure, m_bNoNesseryMsg is set to true and the method returns false. On success
			// the flag is reset to false.
			if (hasError)
			{
				try
				{
					soundPlayer.SoundLocation = strOperFailVoice;
					soundPlayer.Load();
					soundPlayer.Play();
				}
				catch (Exception)
				{
					label_scanReturnError = "失败提示音不存在";
				}
				m_bNoNesseryMsg = true;
				label_scanReturnError = message;
				return false;
			}
			m_bNoNesseryMsg = false;
			return true;
		}

		/// <summary>
		/// Builds the NEW get-on upload record. It combines values from the queue entity (code,
		/// mapped RecvType, times, sizes) with the current screen inputs and the login session.
		/// </summary>
		private ScanForGetOn_Input BuildGetOnRequest(QueueGetOnEntity package_Data)
		{
			ScanForGetOn_Input scanForGetOn_Input = new ScanForGetOn_Input();
			try
			{
				scanForGetOn_Input.devMac = m_strMac;
				scanForGetOn_Input.devType = "0";
				scanForGetOn_Input.body = new Body_GetOn_input();
				scanForGetOn_Input.body.mac = m_strMacAndIp;
				scanForGetOn_Input.body.aviType = 0;
				scanForGetOn_Input.body.trace = 0;
				scanForGetOn_Input.body.isFirstTransfer = 1;
				scanForGetOn_Input.body.mty = "0140";
				scanForGetOn_Input.body.opRecord = new ServerClass_GetOn();
				scanForGetOn_Input.body.opRecord.auxOpCode = "NEW";
				scanForGetOn_Input.body.opRecord.auxRouteCode = "";
				scanForGetOn_Input.body.opRecord.containerNo = SCANOBJECT.input_CarLabel;
				scanForGetOn_Input.body.opRecord.createOrgCode = m_stLoginReturn.orgCode;
				scanForGetOn_Input.body.opRecord.createTerminal = m_strIp;
				// The times come from the entity, so the request and the DataHistory entry share
				// the same millisecond timestamps.
				scanForGetOn_Input.body.opRecord.createTime = package_Data.createTime;
				scanForGetOn_Input.body.opRecord.createUserCode = m_stLoginReturn.userCode;
				scanForGetOn_Input.body.opRecord.createUserName = m_stLoginReturn.employeeName;
				scanForGetOn_Input.body.opRecord.desOrgCode = SCANOBJECT.input_NextWebPoint;
				scanForGetOn_Input.body.opRecord.deviceType = GlobalConfig.CurrentDeviceType.ToString();
				scanForGetOn_Input.body.opRecord.expType = 10;
				scanForGetOn_Input.body.opRecord.expressContentCode = "PKG";
				scanForGetOn_Input.body.opRecord.feeAmt = "";
				scanForGetOn_Input.body.opRecord.feeFlag = 0;
				scanForGetOn_Input.body.opRecord.frequencyNo = "";
				scanForGetOn_Input.body.opRecord.inOutFlag = GlobalConfig.InOutFlag;
				scanForGetOn_Input.body.opRecord.inputWeight = "0.0";
				scanForGetOn_Input.body.opRecord.ioType = package_Data.RecvType;
				scanForGetOn_Input.body.opRecord.waybillNo = package_Data.code;
				scanForGetOn_Input.body.opRecord.modifyOrgCode = m_stLoginReturn.orgCode;
				scanForGetOn_Input.body.opRecord.modifyTerminal = "";
				scanForGetOn_Input.body.opRecord.modifyTime = package_Data.modifyTime;
				scanForGetOn_Input.body.opRecord.modifyUserCode = "";
				scanForGetOn_Input.body.opRecord.modifyUserName = "";
				scanForGetOn_Input.body.opRecord.nextOrgCode = SCANOBJECT.input_NextWebPoint;
				scanForGetOn_Input.body.opRecord.opCode = 131;
				scanForGetOn_Input.body.opRecord.orgCode = m_stLoginReturn.orgCode;
				scanForGetOn_Input.body.opRecord.uploadTime = package_Data.uploadTime;
				scanForGetOn_Input.body.opRecord.transportTypeCode = "";
				scanForGetOn_Input.body.opRecord.transferStatus = 0;
				scanForGetOn_Input.body.opRecord.remark = "GetOn";
				scanForGetOn_Input.body.opRecord.sourceOrgCode = m_stLoginReturn.orgCode;
				scanForGetOn_Input.body.opRecord.weighWeight = "0.0";
				scanForGetOn_Input.body.opRecord.pkgWidth = package_Data.width;
				scanForGetOn_Input.body.opRecord.pkgLength = package_Data.length;
				scanForGetOn_Input.body.opRecord.pkgHeight = package_Data.height;
				scanForGetOn_Input.body.opRecord.volumeWeight = "0";
				scanForGetOn_Input.body.opRecord.pkgQty = 1;
				scanForGetOn_Input.body.opRecord.lineNo = SCANOBJECT.input_PanelLine;
				scanForGetOn_Input.body.opRecord.previousOrgCode = "";
				scanForGetOn_Input.body.opRecord.routeCode = "";
				scanForGetOn_Input.body.opRecord.customData = new CustomData_GetOn();
				scanForGetOn_Input.body.opRecord.customData.inOutDiff = "1";
				scanForGetOn_Input.body.opRecord.customData.lineFrequencyNo = null;
				if (SCANOBJECT.checked_IsOverTimeCar)
				{
					scanForGetOn_Input.body.opRecord.customData.otFlag = 1;
				}
				else
				{
					scanForGetOn_Input.body.opRecord.customData.otFlag = 0;
				}
				scanForGetOn_Input.body.opRecord.customData.refId = "";
				scanForGetOn_Input.body.opRecord.customData.returnPart = "";
				scanForGetOn_Input.body.opRecord.customData.vehiclePlateNo = "";
				// extend1 is "1" or "0" from MonitorLoginStatus. extend2 ends up as "0,1" when
				// weighing is required and "0,0" otherwise.
				scanForGetOn_Input.body.opRecord.customData.extend1 = (GlobalConfig.MonitorLoginStatus ? "1" : "0");
				scanForGetOn_Input.body.opRecord.customData.extend2 = "0";
				if (SCANOBJECT.checked_NeedWeight)
				{
					scanForGetOn_Input.body.opRecord.customData.extend2 += ",1";
				}
				else
				{
					scanForGetOn_Input.body.opRecord.customData.extend2 += ",0";
				}
				scanForGetOn_Input.body.opRecord.customData.optArea = package_Data.optArea;
				return scanForGetOn_Input;
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("上车页面组装上车报文错误，函数名【GetDataUploadRequest】，异常详情: " + ex, "");
				return scanForGetOn_Input;
			}
		}

		/// <summary>
		/// Sends a synchronous DELETE record for the entity through MyHttpTransport.GetOn. It
		/// returns 0 when the reply is "OK", 2 when the response code is "101", and 1 for any other
		/// failure or exception. On a failed reply the server message is placed in
		/// label_scanReturnError.
		/// </summary>
		private int DeleteGetOnRecord(QueueGetOnEntity entity)
		{
			int num = 131;
			try
			{
				string auxOpCode = "DELETE";
				ScanForGetOn_Input scanForGetOn_Input = new ScanForGetOn_Input();
				Return_Common return_Common = new Return_Common();
				scanForGetOn_Input.devMac = m_strMac;
				scanForGetOn_Input.devType = "0";
				scanForGetOn_Input.body = new Body_GetOn_input();
				scanForGetOn_Input.body.mac = m_strMacAndIp;
				scanForGetOn_Input.body.aviType = 0;
				scanForGetOn_Input.body.trace = 0;
				scanForGetOn_Input.body.isFirstTransfer = 1;
				scanForGetOn_Input.body.mty = "0140";
				scanForGetOn_Input.body.opRecord = new ServerClass_GetOn();
				scanForGetOn_Input.body.opRecord.auxOpCode = auxOpCode;
				// auxRouteCode carries the entity's code as well as waybillNo.
				scanForGetOn_Input.body.opRecord.auxRouteCode = entity.code;
				scanForGetOn_Input.body.opRecord.containerNo = "";
				scanForGetOn_Input.body.opRecord.createOrgCode = m_stLoginReturn.orgCode;
				scanForGetOn_Input.body.opRecord.createTerminal = m_strIp;
				// .NET ticks minus the ticks at 1970-01-01 UTC, divided by 10000, give Unix epoch
				// milliseconds. For example, a tick count 10000 above the constant gives 1. Each
				// of the three timestamps reads the clock on its own, so they can differ by a few
				// milliseconds.
				scanForGetOn_Input.body.opRecord.createTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000L;
				scanForGetOn_Input.body.opRecord.createUserCode = m_stLoginReturn.userCode;
				scanForGetOn_Input.body.opRecord.createUserName = m_stLoginReturn.employeeName;
				scanForGetOn_Input.body.opRecord.desOrgCode = entity.NextWebPoint;
				scanForGetOn_Input.body.opRecord.deviceType = GlobalConfig.CurrentDeviceType.ToString();
				scanForGetOn_Input.body.opRecord.expType = 10;
				scanForGetOn_Input.body.opRecord.expressContentCode = "PKG";
				scanForGetOn_Input.body.opRecord.feeAmt = "";
				scanForGetOn_Input.body.opRecord.feeFlag = 0;
				scanForGetOn_Input.body.opRecord.frequencyNo = "FC21090104";
				scanForGetOn_Input.body.opRecord.inputWeight = "0.0";
				scanForGetOn_Input.body.opRecord.ioType = entity.RecvType;
				scanForGetOn_Input.body.opRecord.waybillNo = entity.code;
				scanForGetOn_Input.body.opRecord.modifyOrgCode = m_stLoginReturn.orgCode;
				scanForGetOn_Input.body.opRecord.modifyTerminal = "";
				scanForGetOn_Input.body.opRecord.modifyTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000L;
				scanForGetOn_Input.body.opRecord.modifyUserCode = "";
				scanForGetOn_Input.body.opRecord.modifyUserName = "";
				scanForGetOn_Input.body.opRecord.nextOrgCode = entity.NextWebPoint;
				scanForGetOn_Input.body.opRecord.opCode = num;
				scanForGetOn_Input.body.opRecord.orgCode = m_stLoginReturn.orgCode;
				scanForGetOn_Input.body.opRecord.uploadTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000L;
				scanForGetOn_Input.body.opRecord.transportTypeCode = "";
				scanForGetOn_Input.body.opRecord.transferStatus = 0;
				scanForGetOn_Input.body.opRecord.remark = "GetOn";
				scanForGetOn_Input.body.opRecord.sourceOrgCode = m_stLoginReturn.orgCode;
				scanForGetOn_Input.body.opRecord.weighWeight = "0.0";
				scanForGetOn_Input.body.opRecord.pkgWidth = entity.width;
				scanForGetOn_Input.body.opRecord.pkgLength = entity.length;
				scanForGetOn_Input.body.opRecord.pkgHeight = entity.height;
				scanForGetOn_Input.body.opRecord.volumeWeight = entity.VolumnWeight;
				scanForGetOn_Input.body.opRecord.pkgQty = 1;
				scanForGetOn_Input.body.opRecord.lineNo = "";
				scanForGetOn_Input.body.opRecord.previousOrgCode = "";
				scanForGetOn_Input.body.opRecord.routeCode = "";
				scanForGetOn_Input.body.opRecord.customData = new CustomData_GetOn();
				scanForGetOn_Input.body.opRecord.customData.inOutDiff = "1";
				scanForGetOn_Input.body.opRecord.customData.lineFrequencyNo = "";
				if (SCANOBJECT.checked_IsOverTimeCar)
				{
					scanForGetOn_Input.body.opRecord.customData.otFlag = 1;
				}
				else
				{
					scanForGetOn_Input.body.opRecord.customData.otFlag = 0;
				}
				scanForGetOn_Input.body.opRecord.customData.refId = "";
				scanForGetOn_Input.body.opRecord.customData.returnPart = "";
				scanForGetOn_Input.body.opRecord.customData.vehiclePlateNo = "";
				scanForGetOn_Input.body.opRecord.customData.optArea = entity.optArea;
				// Unlike the NEW record, extend1 comes from the get-on auto-mode setting rather
				// than the monitor login flag.
				scanForGetOn_Input.body.opRecord.customData.extend1 = common.ToolsSystemConfig.GetAutoMode(GetonOrGetoff.Geton).ToString();
				scanForGetOn_Input.body.opRecord.customData.extend2 = "0";
				if (new MyHttpTransport().GetOn(scanForGetOn_Input, ref return_Common, entity.IsPackage, 1) != "OK")
				{
					label_scanReturnError = return_Common.respMessage;
					if (return_Common.respcode == "101")
					{
						return 2;
					}
					return 1;
				}
				num = 0;
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("上车页面上传数据异常，函数名【UploadDataFromDgvToServer】，异常详情: " + ex, "");
				num = 1;
			}
			return num;
		}

		/// <summary>
		/// Does nothing and returns at once.
		/// </summary>
		private void NoOperation()
		{
		}

		/// <summary>
		/// Builds an abnormal moving-part report for a code. An R02T prefix selects the io type
		/// under "退回" and an R02Z prefix selects the one under "更址"; either takes priority over
		/// strIoTypeName. Otherwise strIoTypeName is used when it is a key of dicIoTypeForGetOn. A
		/// missing key leaves ioType empty, and it is then sent as null.
		/// </summary>
		private NORRAREL.Automation.Model.HttpModel.BaseRequest<AbnormalMovingPartRequest> BuildAbnormalMovingPartRequest(string code, string strInfo, [Optional] string strIoTypeName, [Optional] string exceptionCode)
		{
			string ioType = string.Empty;
			try
			{
				if (R02TZHelper.IsR02T(code))
				{
					if (dicIoTypeForGetOn.ContainsKey("退回"))
					{
						ioType = dicIoTypeForGetOn["退回"];
					}
				}
				else if (R02TZHelper.IsR02Z(code))
				{
					if (dicIoTypeForGetOn.ContainsKey("更址"))
					{
						ioType = dicIoTypeForGetOn["更址"];
					}
				}
				else if (!string.IsNullOrEmpty(strIoTypeName) && dicIoTypeForGetOn.ContainsKey(strIoTypeName))
				{
					ioType = dicIoTypeForGetOn[strIoTypeName];
				}
				// The code is upper-cased, and every "R02T" and "R02Z" substring is removed, not
				// only a leading one. For example, "r02t123" becomes "123".
				code = code.ToUpper().Replace("R02T", "").Replace("R02Z", "");
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("上车，异常走件接口异常，函数名【GetAbnormalMovingPartUploadRequest】，异常详情: " + ex, "");
			}
			return new NORRAREL.Automation.Model.HttpModel.BaseRequest<AbnormalMovingPartRequest>
			{
				devMac = GlobalConfig.LocalMac,
				devType = GlobalConfig.CurrentDeviceType.ToString(),
				body = new AbnormalMovingPartRequest
				{
					containerNo = SCANOBJECT.input_CarLabel,
					effectiveTypeCode = null,
					frequencyNo = null,
					ioType = (string.IsNullOrEmpty(ioType) ? null : ioType),
					nextOrgCode = SCANOBJECT.input_NextWebPoint,
					opCode = "131",
					orgCode = m_stLoginReturn.orgCode,
					createTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000L,
					empCode = m_stLoginReturn.userCode,
					previousOrgCode = null,
					waybillNo = code,
					weight = null,
					deviceType = strInfo,
					errorCode = exceptionCode,
					extend1 = "",
					extend2 = "",
					extend3 = ""
				}
			};
		}

		/// <summary>
		/// 异常走件上传
		/// </summary>
		/// <param name="strCode"></param>
		/// <param name="strInfo"></param>
		private void UploadAbnormalMovingPart(string strCode, string strInfo, [Optional] string strIoTypeName, [Optional] string exceptionCode)
		{
			// Builds the report and sends it on the calling thread. All exceptions are logged and
			// swallowed.
			try
			{
				NORRAREL.Automation.Model.HttpModel.BaseRequest<AbnormalMovingPartRequest> request = BuildAbnormalMovingPartRequest(strCode, strInfo, strIoTypeName, exceptionCode);
				SendAbnormalMovingPart(request);
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("异常走件方法调用异常" + ex, "");
			}
		}

		/// <summary>
		/// Posts the report through HttpFacade and only logs success or failure. The caller
		/// receives no result.
		/// </summary>
		private void SendAbnormalMovingPart(NORRAREL.Automation.Model.HttpModel.BaseRequest<AbnormalMovingPartRequest> request)
		{
			try
			{
				NORRAREL.Automation.Model.HttpModel.BaseResponse<AbnormalMovingPartResponse> baseResponse = new HttpFacade().AbnormalMovingPartDataUpload(request);
				if (!baseResponse.isSuccess)
				{
					LogHelper.WriteLog("异常走件上传失败: " + baseResponse.respMessage, "");
				}
				else
				{
					LogHelper.WriteLog("异常走件上传成功: " + baseResponse.respMessage, "");
				}
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("异常走件方法调用异常" + ex, "");
			}
		}

		/// <summary>
		/// 根据车签查询车牌信息
		/// </summary>
		/// <param name="carcode"></param>
		private void LoadCarNumInfo(string carcode)
		{
			try
			{
				JObject jObject = new JObject();
				jObject.Add("viewType", "1");
				jObject.Add("queryValue", carcode);
				jObject.Add("queryType", "17");
				NORRAREL.Automation.Model.HttpModel.BaseRequest<JObject> request = new NORRAREL.Automation.Model.HttpModel.BaseRequest<JObject>
				{
					devMac = GlobalConfig.LocalMac,
					devType = GlobalConfig.CurrentDeviceType.ToString(),
					body = jObject
				};
				NORRAREL.Automation.Model.HttpModel.BaseResponse<JObject> response = new HttpFacade().NewGetCQInfoByCode(request);
				// A failed response is only logged. Processing continues, and the null check on
				// data decides whether to stop.
				if (response == null || !response.isSuccess)
				{
					LogHelper.WriteLog("车签查询失败, 错误信息:" + response?.respMessage + "，错误代码：" + response?.respcode + "警告", "");
				}
				JObject data = response?.data;
				if (data == null || (data.Property("carNumber") == null && data.Property("carNumberExtend") == null))
				{
					LogHelper.WriteLog("查询不到该车签对应的运营单，请创单后再进行过磅！", "");
					return;
				}
				// A non-empty carNumberExtend takes priority. carNumber is used only when the
				// extended value is absent or empty.
				if (data.Property("carNumberExtend") != null)
				{
					string carNumberExtend = data.Value<string>("carNumberExtend");
					if (!string.IsNullOrEmpty(carNumberExtend))
					{
						SCANOBJECT.input_CarNumInfo = carNumberExtend;
						return;
					}
				}
				if (data.Property("carNumber") != null)
				{
					SCANOBJECT.input_CarNumInfo = data.Value<string>("carNumber");
				}
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("上车页面根据车签查询车牌接口异常，函数名【GetCarNumInfoByCQ】，异常详情: " + ex.ToString(), "");
			}
		}

		/// <summary>
		/// 请求网关，获取包件重量
		/// </summary>
		/// <param name="operationCode">操作码</param>
		/// <param name="packageCode">包件号</param>
		/// <returns></returns>
		private string CheckAgainPackageWeight(string operationCode, string packageCode)
		{
			string result = string.Empty;
			JObject jObject = new JObject();
			jObject.Add("queryValue", packageCode);
			jObject.Add("queryType", operationCode);
			jObject.Add("viewType", null);
			jObject.Add("extend1", null);
			jObject.Add("extend2", null);
			jObject.Add("extend3", null);
			NORRAREL.Automation.Model.HttpModel.BaseRequest<JObject> baseRequest = new NORRAREL.Automation.Model.HttpModel.BaseRequest<JObject>
			{
				devMac = GlobalConfig.LocalMac,
				devType = GlobalConfig.CurrentDeviceType.ToString(),
				body = jObject
			};
			NORRAREL.Automation.Model.HttpModel.BaseResponse<JObject> baseResponse = new HttpFacade().CheckAgainForPackage(baseRequest);
			if (baseResponse.isSuccess)
			{
				JObject data = baseResponse.data;
				if (data.Property("weight") != null)
				{
					result = data.Value<string>("weight");
				}
			}
			else
			{
				LogHelper.WriteLog("包件重量复核请求失败，网关返回错误信息: " + baseResponse.respMessage, "");
			}
			return result;
		}

		/// <summary>
		/// 与该系统重量传感器称的重量进行对比，超过误差临界值的返回false，校验不过。
		/// </summary>
		/// <param name="weight"></param>
		/// <param name="code"></param>
		/// <returns></returns>
		private bool CheckWeightDifference(double weight, string code)
		{
			// -1.0 and -2.0 are treated as no scale reading. A notice is shown and the check
			// fails.
			if (weight == -1.0 || weight == -2.0)
			{
				MessageFrm.NoticeFrmShow("还未连接电子秤，请关闭包重量\r\n复核哦");
				return false;
			}
			string serverWeightText = CheckAgainPackageWeight("110", code);
			// double.Parse throws on text that is not numeric. This method does not catch that
			// exception.
			double serverWeight = string.IsNullOrEmpty(serverWeightText) ? (-1.0) : double.Parse(serverWeightText);
			double difference = Math.Abs(serverWeight - weight);
			// An empty server weight or an empty tolerance becomes the sentinel -1.0, and either
			// one turns the comparison off so the check passes. For example, with server 5.2,
			// scale 4.9 and tolerance 0.2, the difference of 0.3 is greater than 0.2, so the
			// method returns false.
			double tolerance = string.IsNullOrEmpty(SCANOBJECT.input_TempWeight.Trim()) ? (-1.0) : double.Parse(SCANOBJECT.input_TempWeight.Trim());
			if (-1.0 != serverWeight && tolerance != -1.0 && difference > tolerance)
			{
				MessageFrm.NoticeFrmShow("重量差异 " + difference + " KG，请核实");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 向队列中添加数据，传入的数据是扫码队列中的model
		/// </summary>
		/// <param name="stPackageData"></param>
		/// <returns></returns>
		private bool ProcessScannedPackage(Package_DataByQueueGetOn stPackageData) //接收包件基础数据和扫码系统扫到的包件号码
		{
			try
			{
				// Clearing this first means checkWantedCode holds at most one entry, for the
				// current scan.
				checkWantedCode.Clear();
				bool isBagCode = false;

				LogHelper.WriteLog($"上车页面收到报文; {new JavaScriptSerializer().Serialize(stPackageData)}", "");

				stPackageData.code = stPackageData.code.ToUpper().Trim();
				// Split with an empty separator array splits on white space, so a code with inner
				// spaces is checked as several codes.
				CheckResult checkResult = NORRARELHttpTransport.CheckCodesAndType(stPackageData.code.Split(new char[0]), "131", SCANOBJECT.input_CarLabel, false);
				// A code the checker classifies as CODE0004 is logged as a car label and dropped
				// before input validation.
				if (checkResult.ResultCode == "200" && checkResult.Type == "CODE0004")
				{
					LogHelper.WriteLog("上车扫描到车签，过滤", "");
					return false;
				}
				if (!ValidateScanInput())
				{
					return false;
				}

				CameraBLL.EnqueueFacade(new CameraPrintCodeEntity
				{
					WayBillNo = stPackageData.code,
					OpCodeEnum = OpCodeEnum.上车,
					UserName = m_stLoginReturn.employeeName,
					NextOrgCode = SCANOBJECT.input_NextWebPoint,
					OpName = "上车"
				});


				// CODE0002 codes are weight-checked only when bag-weight checking is enabled. The
				// same type later sets isBagCode.
				if (checkResult.Type == "CODE0002" && SCANOBJECT.checked_IsCheckBagWeight)
				{
					double weight = GetWeight(stPackageData.code);
					if (!checkWeight(weight, stPackageData.code))
					{
						return false;
					}
				}
				SCANOBJECT.input_ScanCode = stPackageData.code;
				label_scanReturnError = "";
				// When the mode is not Total and m_strValidState is "2", the package is rejected
				// with the fail sound.
				if (ToolsSystemConfig.GetConfig(null).ModeInfo.Mode_Type != ModeType.Total && m_strValidState == "2")
				{
					PlayFailSound();
					label_scanReturnError += "非法件";
					return false;
				}
				BusinessResultBase checkWantedResponse = new HttpBLL().NewCheckWanted(stPackageData.code);
				// A positive wanted check stops the PLC, plays the fail sound and records the
				// message for HandleUploadCallBack. The method does not return here, so the
				// package is still queued.
				if (checkWantedResponse.IsSuccess)
				{
					MissingScanForGetOn.NoticePlcMsg(stopCmd);
					PlayFailSound();
					label_scanReturnError = checkWantedResponse.Msg;
					checkWantedCode.Add(stPackageData.code, checkWantedResponse.Msg);
					// The request is built now, so it captures the current screen values. Only the
					// HTTP send runs on a background task.
					NORRAREL.Automation.Model.HttpModel.BaseRequest<AbnormalMovingPartRequest> abnormalRequest = BuildAbnormalMovingPartRequest(stPackageData.code, checkWantedResponse.Msg, SCANOBJECT.input_RecvType, checkWantedResponse.Code);
					Task.Run(delegate
					{
						SendAbnormalMovingPart(abnormalRequest);
					});
				}

				SCANOBJECT.input_PacketCode = stPackageData.code;

				stPackageData.CarSignNum = SCANOBJECT.input_CarLabel;
				// NextWebPoint is taken from input_NextorgSelect. optArea is always empty for
				// scanned packages.
				stPackageData.NextWebPoint = SCANOBJECT.input_NextorgSelect;
				stPackageData.optArea = "";
				if (checkResult.Type == "CODE0002")
				{
					isBagCode = true;
				}
				EnqueuePackageForUpload(stPackageData, isBagCode);

				SCANOBJECT.input_ScanCode = "";
				return true;
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("上车页面收到报文处理过程异常，函数名【SetPackageData】，异常详情: " + ex, "");
				return false;
			}
			finally
			{
				callbackdic["scanareacallback"]?.ExecuteAsync(SCANOBJECT);
			}
		}

		/// <summary>
		/// Puts the entity at the front of DataHistory, tagged with a running index. Entries after
		/// the 50 newest are removed, and the UI callback receives the list.
		/// </summary>
		private void InsertDataHistory(QueueGetOnEntity package_DataByQueue)
		{
			package_DataByQueue.index = index.ToString();
			DataHistory.Insert(0, package_DataByQueue);
			index++;
			while (DataHistory.Count > 50)
			{
				DataHistory.RemoveAt(DataHistory.Count - 1);
			}
			callbackdic["datahistorycallback"]?.ExecuteAsync(new object[]
			{
				DataHistory
			});
		}

		/// <summary>
		/// Builds the queue entity and serializes the upload request with JObject.FromObject before
		/// any later changes. The request therefore carries the mapped io type and the original,
		/// possibly prefixed, code.
		/// </summary>
		private void EnqueuePackageForUpload(Package_DataByQueueGetOn stPackageData, bool bIsBagCode)
		{
			QueueGetOnEntity package_Data = CreateQueueEntity(stPackageData, bIsBagCode);
			// HandleUploadCallBack runs when ExpWayBillCheckBLL finishes this entry.
			ExpWayBillCheckBLL.EnqueueFacade(new ExpWayBillCheckQueueEntity
			{
				CallBack = new Action<ExpWayBillCheckCallBackEntity>(HandleUploadCallBack),
				Id = Guid.NewGuid().ToString(),
				Request = JObject.FromObject(BuildGetOnRequest(package_Data)),
				WaybillNo = package_Data.code,
				devType = nMode.ToString(),
				bIsPackageCode = bIsBagCode,
				latticeNo = "",
				destOrgCode = "",
				sourceOrgCode = "",
				OpCode = OpCodeEnum.上车
			});
			// After queuing, the history copy is changed for display. RecvType becomes a readable
			// name instead of the mapped code, and any R02T or R02Z text is removed from the code,
			// which HandleUploadCallBack relies on when matching.
			if (R02TZHelper.IsR02T(package_Data.code))
			{
				if (dicIoTypeForGetOn.ContainsKey("退回"))
				{
					package_Data.RecvType = "退回";
				}
				else
				{
					package_Data.RecvType = SCANOBJECT.input_RecvType;
				}
				package_Data.code = package_Data.code.ToUpper().Replace("R02T", "").Replace("R02Z", "");
			}
			else if (R02TZHelper.IsR02Z(package_Data.code))
			{
				if (dicIoTypeForGetOn.ContainsKey("更址"))
				{
					package_Data.RecvType = "更址"; ;
				}
				else
				{
					package_Data.RecvType = SCANOBJECT.input_RecvType;
				}
				package_Data.code = package_Data.code.ToUpper().Replace("R02T", "").Replace("R02Z", "");
			}
			else
			{
				package_Data.RecvType = SCANOBJECT.input_RecvType;
			}
			InsertDataHistory(package_Data);

			// The success sound plays when the package is queued, before the upload result is
			// known.
			PlaySuccessSound();
			if (!SCANOBJECT.checked_RecvTypeLock)
			{
				// Unless the receive type is locked, it goes back to "正常" for the next scan.
				SCANOBJECT.input_RecvType = "正常";
			}
			// With routeNextOrgCode "1", the next-org fields are cleared after each scan, and the
			// car label is cleared too when auto-create is on.
			if (routeNextOrgCode == "1")
			{
				if(SCANOBJECT.checked_AutoCreateCarCode)
					SCANOBJECT.input_CarLabel = "";
				SCANOBJECT.input_NextorgSelect = "";
				SCANOBJECT.input_NextWebPoint = "";
			}
			callbackdic["scanareacallback"]?.ExecuteAsync(SCANOBJECT);
			nTotalScanNum++;
			label_totalScanNum = nTotalScanNum.ToString();
			PackageNumInCar++;
			label_PackageNumInCar = PackageNumInCar.ToString();
		}

		/// <summary>
		/// Maps the receive type through dicIoTypeForGetOn and stamps all three times with one
		/// epoch-millisecond value. The new entity starts in the NotUpload state.
		/// </summary>
		private QueueGetOnEntity CreateQueueEntity(Package_DataByQueueGetOn query, [Optional] bool bIsBagCode)
		{
			if (R02TZHelper.IsR02T(query.code))
			{
				if (dicIoTypeForGetOn.ContainsKey("退回"))
				{
					query.RecvType = dicIoTypeForGetOn["退回"];
				}
				else
				{
					// No ContainsKey check is made here, so SCANOBJECT.input_RecvType must be a
					// key of dicIoTypeForGetOn.
					query.RecvType = dicIoTypeForGetOn[SCANOBJECT.input_RecvType];
				}
			}
			else if (R02TZHelper.IsR02Z(query.code))
			{
				if (dicIoTypeForGetOn.ContainsKey("更址"))
				{
					query.RecvType = dicIoTypeForGetOn["更址"];
				}
				else
				{
					query.RecvType = dicIoTypeForGetOn[SCANOBJECT.input_RecvType];
				}
			}
			else
			{
				query.RecvType = dicIoTypeForGetOn[SCANOBJECT.input_RecvType];
			}
			long nowMillis = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000L;
			return new QueueGetOnEntity
			{
				CarSignNum = query.CarSignNum,
				cbxFee = query.cbxFee,
				code = query.code,
				DataType = query.DataType,
				EffectiveTypeCode = query.EffectiveTypeCode,
				height = query.height,
				length = query.length,
				mac = query.mac,
				NextWebPoint = query.NextWebPoint,
				PreviousWebPoint = query.PreviousWebPoint,
				PutinWeight = query.PutinWeight,
				RecvType = query.RecvType,
				Str10 = query.Str10,
				Str9 = query.Str9,
				VolumnWeight = query.VolumnWeight,
				weight = query.weight,
				width = query.width,
				createTime = nowMillis,
				modifyTime = nowMillis,
				uploadTime = nowMillis,
				ScanTime = Clock.GetNow(),
				IsPackage = bIsBagCode,
				Line = SCANOBJECT.input_PanelLineName,
				optArea = query.optArea,
				UploadStateCode = Convert.ToInt32(UploadStateEnum.NotUpload)
			};
		}

		/// <summary>
		/// Applies an upload result to the shared counters and to the matching DataHistory entry,
		/// and then calls clearData. A null entity or response returns before any of this.
		/// </summary>
		private void HandleUploadCallBack(ExpWayBillCheckCallBackEntity callBackEntity)
		{
			if (callBackEntity == null || callBackEntity.Response == null)
			{
				return;
			}
			// extend1 "1" resets the in-car package count to 1.
			if (callBackEntity.extend1 == "1")
			{
				PackageNumInCar = 1;
			}
			// A success, or a failure with extend1 "2" or "3", resets the failure streak. Any
			// other failure sends a fixed PLC message and increases nGetOnOnlyFailCount.
			if (callBackEntity.IsSuccess || (!callBackEntity.IsSuccess && (callBackEntity.extend1 == "2" || callBackEntity.extend1 == "3")))
			{
				nGetOnOnlyFailCount = 0;
			}
			else
			{
				MissingScanForGetOn.NoticePlcMsg("88 87 00 00 16");
				nGetOnOnlyFailCount++;
			}
			Return_Common return_Common = callBackEntity.Response as Return_Common;
			string strCode = callBackEntity.Request.WaybillNo;
			// The queued waybill may still carry a prefix, so it is stripped the same way as the
			// history code before the search.
			if (strCode.ToUpper().StartsWith("R02T") || strCode.ToUpper().StartsWith("R02Z"))
			{
				strCode = strCode.ToUpper().Replace("R02T", "").Replace("R02Z", "");
			}

			// Matches the first entry with that code. Because DataHistory is newest-first, a
			// repeated code updates its most recent scan.
			QueueGetOnEntity queueGetOnEntity = DataHistory.FirstOrDefault((QueueGetOnEntity x) => x.code == strCode);
			if (queueGetOnEntity != null)
			{
				// A non-empty PDA_NO in the reply replaces the entry's NextWebPoint.
				if (!string.IsNullOrEmpty(return_Common?.data?.opRecord?.PDA_NO))
				{
					queueGetOnEntity.NextWebPoint = return_Common.data.opRecord.PDA_NO;
				}
				queueGetOnEntity.UploadStateCode = Convert.ToInt32(callBackEntity.IsSuccess ? UploadStateEnum.UploadSuccess : UploadStateEnum.UploadFailed);
				// A wanted-check message for this code takes priority over the server's response
				// message.
				if (checkWantedCode.Keys.Contains<string>(strCode))
				{
					queueGetOnEntity.Info = checkWantedCode[strCode];
				}
				else
				{
					queueGetOnEntity.Info = return_Common?.respMessage;
				}
				// In auto-create route mode, the reply supplies the car label. The next-org code
				// is resolved to a name when CheckNextOrgCode answers "000"; otherwise the raw
				// code is shown.
				if (routeNextOrgCode == "1")
				{
					if (SCANOBJECT.checked_AutoCreateCarCode)
					{
						queueGetOnEntity.CarSignNum = return_Common?.data.opRecord.containerNo;
						if (return_Common != null && return_Common.data.opRecord.nextOrgCode != null && return_Common != null && return_Common.data.opRecord.nextOrgCode.Length > 0)
						{
							var result = JsonConvert.DeserializeObject<Code_Check_Return_Data>(CheckNextOrgCode(return_Common?.data.opRecord.nextOrgCode));
							if (result.respcode == "000")
							{
								queueGetOnEntity.NextWebPoint = result.data.nextOrgCodeName;
							}
							else
							{
								queueGetOnEntity.NextWebPoint = return_Common?.data.opRecord.nextOrgCode;

							}
						}

					}
				}

				callbackdic["datahistorycallback"]?.ExecuteAsync(new object[]
				{
					DataHistory
				});
			}
			clearData();
		}

		/// <summary>
		/// 上车页面播放失败声音
		/// </summary>
		private void PlayFailSound()
		{
			// Loads the file synchronously before playing it. A missing or unreadable file is
			// ignored silently.
			try
			{
				soundPlayer.SoundLocation = strOperFailVoice;
				soundPlayer.Load();
				soundPlayer.Play();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Plays the wanted-package voice in the same way as PlayFailSound, and ignores any error.
		/// </summary>
		private void PlayWantedSound()
		{
			try
			{
				soundPlayer.SoundLocation = strWantedPackVoice;
				soundPlayer.Load();
				soundPlayer.Play();
			}
			catch (Exception)
			{
			}
		}
	}
}
