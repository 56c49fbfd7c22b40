/*
 * Holds small classes that hold state and behaviour for the owning ScanForOutboundGetOffCore: each
 * one keeps captured values in public fields, and its single method acts on them later as a
 * predicate or a callback. The predicates compare queue entries, item weights or key/value pairs
 * against a stored code, index or fixed label. The workers call back into the owner to weigh and
 * upload packages, report abnormal parts, play floor voices and load car numbers. Some reporters
 * reach shared state through chained context fields, for example DwsAbnormalReporter to
 * DwsQueryHandler to CodeCheckHandler to owner. So every field along the chain must be assigned
 * before the method runs.
 */
using BizEntity;
using Camera;
using CefSharp;
using common;
using CommonUserControl;
using Global;
using HttpTransport;
using Microsoft.CSharp.RuntimeBinder;
using MyTcpSocket;
using MyWebSocket;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using LannoZo;

namespace ScanForOutbound_GetOff
{
	public partial class ScanForOutboundGetOffCore : WebCore
	{
		public partial class CodeInfo
		{
			/// <summary>
			/// Reads and writes extraInfo directly with no conversion, so both names always show
			/// the same value.
			/// </summary>
			public string currentLatticeThreeCode
			{
				get
				{
					return extraInfo;
				}
				set
				{
					extraInfo = value;
				}
			}

			public CodeInfo()
				: base()
			{
			}
		}

		[Serializable]
		private sealed class LambdaCache
		{
			/// <summary>
			/// These static delegate slots sit beside the singleton Instance, whose methods need no
			/// captured state. Each label predicate is an exact, case-sensitive string comparison.
			/// </summary>
			public static Action<Task<JavascriptResponse>> jsResponseHandler;

			public static Func<ioTypes_Array_Data, bool> normalIoFilter;

			public static Func<KeyValuePair<string, string>, bool> returnStatusFilterA;

			public static Func<KeyValuePair<string, string>, bool> addressChangeFilterA;

			public static Func<KeyValuePair<string, string>, bool> returnStatusFilterB;

			public static Func<KeyValuePair<string, string>, bool> addressChangeFilterB;

			public static Func<KeyValuePair<string, string>, bool> returnStatusFilterC;

			public static Func<KeyValuePair<string, string>, bool> addressChangeFilterC;

			public static Func<QueueGetOffEntity, int> queueIndexSelector;

			public static Func<KeyValuePair<string, string>, bool> returnStatusFilterD;

			public static Func<KeyValuePair<string, string>, bool> addressChangeFilterD;

			public static readonly LambdaCache Instance = new LambdaCache();

			/// <summary>
			/// Reading Result blocks until the task finishes. If the task faulted, it throws an
			/// AggregateException instead of printing.
			/// </summary>
			internal void LogJavascriptResponse(Task<JavascriptResponse> fz)
			{
				Console.WriteLine(fz.Result);
			}

			internal bool IsNormalIoType(ioTypes_Array_Data f)
			{
				return f.value == "正常";
			}

			/// <summary>
			/// The A to D pairs below have identical bodies, so any of them filters the same way.
			/// </summary>
			internal bool MatchesReturnStatusA(KeyValuePair<string, string> q)
			{
				return q.Value == "退回";
			}

			internal bool MatchesAddressChangeA(KeyValuePair<string, string> q)
			{
				return q.Value == "更址";
			}

			internal bool MatchesReturnStatusB(KeyValuePair<string, string> q)
			{
				return q.Value == "退回";
			}

			internal bool MatchesAddressChangeB(KeyValuePair<string, string> q)
			{
				return q.Value == "更址";
			}

			internal bool MatchesReturnStatusC(KeyValuePair<string, string> q)
			{
				return q.Value == "退回";
			}

			internal bool MatchesAddressChangeC(KeyValuePair<string, string> q)
			{
				return q.Value == "更址";
			}

			internal bool MatchesReturnStatusD(KeyValuePair<string, string> q)
			{
				return q.Value == "退回";
			}

			internal bool MatchesAddressChangeD(KeyValuePair<string, string> q)
			{
				return q.Value == "更址";
			}
		}

		private sealed class CodeFilter
		{
			public string code;

			/// <summary>
			/// Uses string ==, which is ordinal and case-sensitive, so a code that differs only in
			/// case does not match.
			/// </summary>
			internal bool MatchesTargetItemKey(ItemWeight f)
			{
				return f.Key == code;
			}
		}

		private sealed class WeightCaptureWorker
		{
			public Camera.Data data;

			public ScanForOutboundGetOffCore owner;

			internal void CaptureWeightAndUpload()
			{
				// Weight stays 0.0 unless a measured weight is taken and passes the legality
				// check.
				double weight = 0.0;
				// On device type 6 with DwsSendWeight set, weighing is skipped and 0 is uploaded.
				if (GlobalConfig.CurrentDeviceType == 6 && GlobalConfig.DwsSendWeight)
				{
					common.LogHelper.WriteLog($"取重完成：{data.CodeInfo}四段式设备，重量默认为0");
				}
				else
				{
					// When the owner reports that no weight is needed, the method falls through
					// with weight 0.0 and still uploads.
					if (owner.GetIsNeedWeightValue())
					{
						weight = owner.GetWeight(data.CodeInfo, true);
						if (!owner.JudgeWeightLegal(weight))
						{
							// An illegal weight stops here, so neither the weight display nor the
							// package upload happens for this code.
							return;
						}
						owner.SetWeight?.ExecuteAsync(weight);
					}
				}
				common.LogHelper.WriteLog($"收到条码：{data.CodeInfo}重量:{weight}");
				// Sends a record with DataType "2" and fixed "0.00" dimensions. A weight of 0.0 is
				// formatted as "0" by double.ToString.
				owner.setPackageData(new Package_Data
				{
					DataType = "2",
					code = data.CodeInfo,
					height = "0.00",
					width = "0.00",
					length = "0.00",
					weight = weight.ToString() ?? "",
					mac = GlobalConfig.LocalMac
				});
			}
		}

		private sealed class AbnormalUploadWorker
		{
			public ScanForOutboundGetOffCore owner;

			public string ExceptionStatusMsg;

			internal void ReportAbnormalMoving()
			{
				// strExceptionCode is read from the owner when this runs, not when the worker is
				// created, so a later change to the owner is picked up.
				owner.NewAbnormalMovingPartUpload(owner.strExceptionCode, ExceptionStatusMsg, owner.GetRecvTypeValue(), null, null, owner.GetCarSignNumValue());
			}
		}

		private sealed class WaybillMatcher
		{
			public Return_Data_Websocket stReturnData;

			internal bool MatchesWaybill(QueueGetOffEntity t)
			{
				return t.code == stReturnData.wayBillNo;
			}
		}

		private sealed class VoiceLayerPlayer
		{
			public VoiceLayerInfo stVoiceLayerInfo;

			public ScanForOutboundGetOffCore owner;

			internal void PlayVoiceLayer()
			{
				common.LogHelper.WriteLog("返回分层数为:" + stVoiceLayerInfo.soundFloor);
				try
				{
					// Only the strings "1" to "7" set a message. Any other value leaves the
					// current message unchanged, but playback is still attempted.
					switch (stVoiceLayerInfo.soundFloor)
					{
					case "1":
						owner.SetErrorMsg("   1层");
						break;
					case "2":
						owner.SetErrorMsg("   2层");
						break;
					case "3":
						owner.SetErrorMsg("   3层");
						break;
					case "4":
						owner.SetErrorMsg("   4层");
						break;
					case "5":
						owner.SetErrorMsg("   5层");
						break;
					case "6":
						owner.SetErrorMsg("   6层");
						break;
					case "7":
						owner.SetErrorMsg("   7层");
						break;
					}
					try
					{
						VoiceLayerHelper.PlaySoundFloor(stVoiceLayerInfo.soundFloor);
					}
					catch (Exception ex)
					{
						// A playback failure overwrites the floor message set just above.
						owner.SetErrorMsg("成功提示音不存在");
					}
				}
				catch (Exception ex)
				{
					common.LogHelper.WriteLog("PlayLayerVoice error" + ex);
				}
			}
		}

		private sealed class CodeMatcher
		{
			public string strCode;

			internal bool MatchesQueueCode(QueueGetOffEntity x)
			{
				return x.code == strCode;
			}
		}

		private sealed class IoTypeMatcher
		{
			public string strIoTypeName;

			internal bool MatchesIoTypeName(KeyValuePair<string, string> q)
			{
				return q.Value == strIoTypeName;
			}
		}

		private sealed class CheckWantedContext
		{
			public ScanForOutboundGetOffCore owner;

			public string strCode;
		}

		private sealed class CheckWantedReporter
		{
			public BaseResponse<NewCheckWantedResult> checkWantedResponse;

			public CheckWantedContext context;

			internal void ReportCheckWantedResult()
			{
				// respcode is read with a null-conditional, but respMessage is read directly, so
				// checkWantedResponse must be set before this runs.
				context.owner.NewAbnormalMovingPartUpload(context.strCode, checkWantedResponse.respMessage, context.owner.GetRecvTypeValue(), null, checkWantedResponse?.respcode, context.owner.GetCarSignNumValue());
			}
		}

		private sealed class CodeCheckHandler
		{
			public ScanForOutboundGetOffCore owner;

			public CodeCheck_Data codeCheckData;

			internal void HandleCodeCheck()
			{
				// Device type 6 plays floor "7" with the false flag before the missing-slot report
				// is uploaded.
				if (GlobalConfig.CurrentDeviceType == 6)
				{
					owner.PlaySoundFloor("7", false);
				}
				// Passes the RoutingLabel only when codeInterceptioLevel has an entry for the
				// code; otherwise it passes null.
				owner.NewAbnormalMovingPartUpload(codeCheckData.code, "无格口号", owner.GetRecvTypeValue(), null, owner.codeInterceptioLevel.ContainsKey(codeCheckData.code) ? owner.codeInterceptioLevel[codeCheckData.code].RoutingLabel : null, owner.GetCarSignNumValue());
			}
		}

		private sealed class DwsQueryHandler
		{
			public BaseResponse<DwsSortQueryResponseNew> dwsQueryResponseNew;

			public CodeCheckHandler context;

			internal void PlayDwsSoundFloor()
			{
				// If the response data is null, a null floor is passed on rather than throwing
				// here.
				context.owner.PlaySoundFloor(dwsQueryResponseNew.data?.SOUND_FLOOR_NO, true);
			}
		}

		private sealed class DwsAbnormalReporter
		{
			public string strInfo;

			public DwsQueryHandler context;

			internal void ReportDwsAbnormal()
			{
				// The code and owner come from the CodeCheckHandler two links up, while DA_TOU_BI
				// comes from the DWS response held by the middle link.
				context.context.owner.NewAbnormalMovingPartUpload(context.context.codeCheckData.code, strInfo, context.context.owner.GetRecvTypeValue(), null, context.dwsQueryResponseNew.data.DA_TOU_BI, context.context.owner.GetCarSignNumValue());
			}
		}

		private sealed class IoTypeFilter
		{
			public string strIoTypeName;

			internal bool MatchesIoTypeFilter(KeyValuePair<string, string> q)
			{
				return q.Value == strIoTypeName;
			}
		}

		private sealed class DwsContext
		{
			public ScanForOutboundGetOffCore owner;

			public string strCode;
		}

		private sealed class DwsSortContext
		{
			public DWS_Sort_Return stDwsSortReturn;

			public DwsContext context;
		}

		private sealed class DwsSortReporter
		{
			public string strInfo;

			public DwsSortContext context;

			internal void ReportDwsSortAbnormal()
			{
				// Reads the code and owner from DwsContext through DwsSortContext, and DA_TOU_BI
				// from the stored sort return.
				context.context.owner.NewAbnormalMovingPartUpload(context.context.strCode, strInfo, context.context.owner.GetRecvTypeValue(), null, context.stDwsSortReturn.data.DA_TOU_BI, context.context.owner.GetCarSignNumValue());
			}
		}

		private sealed class IndexMatcher
		{
			public common.QueueGetOffEntity model;

			internal bool MatchesIndex2(common.QueueGetOffEntity x)
			{
				// Matches on Index2 alone, so entries with different codes but the same Index2 all
				// match.
				return x.Index2 == model.Index2;
			}
		}

		private sealed class SecondIndexMatcher
		{
			public common.QueueGetOffEntity model;

			internal bool MatchesSecondIndex(common.QueueGetOffEntity x)
			{
				return x.Index2 == model.Index2;
			}
		}

		private sealed class CodeExcluder
		{
			public string value;

			internal bool IsNotExcludedCode(common.QueueGetOffEntity x)
			{
				// Returns true for every entry whose code differs, so filtering with it removes
				// only the entries with the stored code.
				return x.code != value;
			}
		}

		private sealed class CarNumberLoader
		{
			public ScanForOutboundGetOffCore owner;

			public string scanAreaContent;

			internal void LoadCarNumberForCode()
			{
				// The master record is created before the car-number lookup, and only when the
				// line is not a cross belt.
				if (!GlobalCommonConfig.isCrossBelt)
				{
					owner.CreateCarCodeMasterRecord(scanAreaContent);
				}
				owner.GetCarNumInfoByCQ(scanAreaContent);
				// The unload number is read after GetCarNumInfoByCQ for the same content. It is
				// pushed only if SetNumberInCar is assigned.
				string value = owner.GetUnLoadNumber(scanAreaContent);
				owner.SetNumberInCar?.ExecuteAsync(value);
			}
		}

		private sealed class CarNumberReporter
		{
			public BaseResponse<NewCheckWantedResult> checkWantedResponse;

			public CarNumberLoader context;

			internal void ReportCarNumberAbnormal()
			{
				// Reports against the scanned content held by the CarNumberLoader, with the check
				// response's message and code.
				context.owner.NewAbnormalMovingPartUpload(context.scanAreaContent, checkWantedResponse.respMessage, context.owner.GetRecvTypeValue(), null, checkWantedResponse?.respcode, context.owner.GetCarSignNumValue());
			}
		}

		private sealed class NormalizedCodeMatcher
		{
			public common.QueueGetOffEntity model;

			internal bool MatchesNormalizedCode(common.QueueGetOffEntity m)
			{
				// Only the stored code is upper-cased and trimmed. For example, "ab12 " becomes
				// "AB12", which matches an entry code of "AB12" but not "ab12".
				return m.code == model.code.ToUpper().Trim();
			}
		}
	}
}
