/*
 * Wraps HttpFacade calls for the automation business layer: wanted checks on a waybill, container
 * and vehicle lookups by code, and weighbridge weight reports. The instance methods turn the
 * response codes into a BusinessResultBase. The static methods build a BaseRequest with devType
 * "0" and the local MAC, and return the raw response for the caller to inspect.
 */
using System;
using HttpTransport;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using Newtonsoft.Json;
using Global;

namespace NORRAREL.Automation.Business
{
    public class HttpBLL
    {
        public BusinessResultBase CheckWanted(string waybillNo)
        {
            var httpFacade = new HttpFacade();
            var request = new CheckWantedRequest();
            request.waybillNo = waybillNo;
            var response = httpFacade.CheckWanted(request);
            if (response != null)
            {
                // Only response codes 118 and 119 give IsSuccess true, carrying the server
                // message. Any other code, or a null response, gives IsSuccess false with no
                // message.
                if (response.respcode == "118" || response.respcode == "119")
                {
                    return new BusinessResultBase()
                    {
                        IsSuccess = true,
                        Msg = response.respMessage
                    };
                }
            }
            return new BusinessResultBase() { IsSuccess = false };
        }

        /// <summary>
        /// This method has no logic of its own and returns whatever NewestCheckWanted returns.
        /// </summary>
        public BusinessResultBase NewCheckWanted(string waybillNo)
        {
            return NewestCheckWanted(waybillNo);
        }

        public BusinessResultBase NewestCheckWanted(string waybillNo)
        {
            var httpFacade = new HttpFacade();
            var request = new CheckWantedRequest();
            request.waybillNo = waybillNo;
            var response = httpFacade.NewestCheckWanted(request, false);
            // The server's currentTime refreshes the local clock whenever it is present, before
            // the response code is looked at, so it happens even when the result is false.
            if (!string.IsNullOrEmpty(response?.data?.currentTime))
            {
                common.ToolsOpearation.RefreshLoaclTime(response?.data?.currentTime);
            }
            if (response != null)
            {
                // A code starting with "-", such as "-1", gives IsSuccess true with that code and
                // message. A null code fails the comparison and falls through to false.
                if (response.respcode?.StartsWith("-") == true)
                {
                    return new BusinessResultBase()
                    {
                        IsSuccess = true,
                        Code = response.respcode,
                        Msg = response.respMessage
                    };
                }
            }
            return new BusinessResultBase() { IsSuccess = false };
        }

        public static BaseResponse<GetCQInfoByCodeResponse> GetCQInfoByCode(string cqNo)
        {
            var request = new BaseRequest<GetCQInfoByCodeRequest>()
            {
                devType = "0", //设备类型(0PC、1PDA)不填
                devMac = GlobalConfig.LocalMac, //设备标识不填
                body = new GetCQInfoByCodeRequest()
                {
                    viewType = "1", //当前用车辆信息的业务需求。不填
                    queryValue = cqNo, //查询值
                    queryType = "17" //标识号类型(15条码，16二维码，17柜号)不填
                }
            };
            // The response is returned without any checks, so the caller has to handle its codes
            // and a possible null.
            var response = new HttpFacade().GetCQInfoByCode(request);
            return response;
        }

        /// <summary>
        /// This builds the same request shape as GetCQInfoByCode but sends queryType "18" to the
        /// vehicle lookup.
        /// </summary>
        public static BaseResponse<GetCarInfoByCodeResponse> GetCarInfoByCode(string cpNo)
        {
            var request = new BaseRequest<GetCarInfoByCodeRequest>()
            {
                devType = "0", //设备类型(0PC、1PDA)不填
                devMac = GlobalConfig.LocalMac, //设备标识不填
                body = new GetCarInfoByCodeRequest()
                {
                    viewType = "1", //当前用车辆信息的业务需求。不填
                    queryValue = cpNo, //查询值
                    queryType = "18" //标识号类型(15条码，16二维码，17柜号)不填
                }
            };
            var response = new HttpFacade().GetCarInfoByCode(request);
            return response;
        }
        /// <summary>
        /// The weights are passed on as strings with no parsing or range check, and cqNo is sent as
        /// containerNo.
        /// </summary>
        public static BaseResponse<WeightResponse> Weight(string cqNo,string ioStatus,string roughWeight,string tareWeight)
        {
            var request = new BaseRequest<WeightRequest>()
            {
                devType = "0", //设备类型(0PC、1PDA)不填
                devMac = GlobalConfig.LocalMac, //设备标识不填
                body = new WeightRequest()
                {
                    containerNo = cqNo,
                    ioStatus = ioStatus,
                    roughWeight = roughWeight,
                    tareWeight = tareWeight
                }
            };
            var response = new HttpFacade().Weight(request);
            return response;
        }
    }
}
