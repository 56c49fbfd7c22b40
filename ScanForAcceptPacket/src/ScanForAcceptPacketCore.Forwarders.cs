/*
 * Forwards calls to handler fields that are assigned separately, so the actual work for
 * browser-page requests, scanning, weighing, data upload and camera state can be swapped without
 * changing callers. Every method here has the same shape: it checks whether its handler field is
 * set and, if so, calls it with the same arguments. Void forwarders do nothing when no handler is
 * set. The value-returning ones fall back to a fixed result: 0 for weight and upload, false for
 * camera state, null for the queue model and the type's default for the upload request.
 */
using System;
using CefSharp;
using System.Windows.Forms;
using System.Security.Principal;
using BizEntity;
using HttpTransport;
using common;
using NORRAREL.Automation.Business;
using Newtonsoft.Json;
using Camera;
using System.Web.Script.Serialization;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model;
using Global;
using MyWebSocket;
using System.Net.NetworkInformation;
using WebSocketSharp;

namespace ScanForAcceptPacket
{
    public partial class ScanForAcceptPacketCore
    {
        /// <summary>
        /// 修改绑定路由反馈的消息弹出框的数据
        /// </summary>
        /// <param name="callback">消息弹出框信息回调方法</param>
        public void regist_successmsgshowcallback(IJavascriptCallback callback)
        {
            // The JavaScript callback is passed on unchanged; when no handler is set nothing in
            // this method ever executes it.
            if (_regist_successmsgshowcallback != null)
            {
                _regist_successmsgshowcallback(callback);
            }
        }

        /// <summary>
        /// 注册出设置表单方法
        /// </summary>
        /// <param name="inputForm">接受包裹窗体句柄</param>
        public void SetForm(string code,object inputForm)
        {
            if (_setForm != null)
            {
                // Both the code and the form object go to the handler as given; this method does
                // not check their types or values.
                _setForm(code,inputForm);
            }
        }

        /// <summary>
        /// 扫描框回车完成事件
        /// </summary>
        /// <param name="scanObject"></param>
        /// <param name="callback"></param>
        public void scanArea_Click(InputDataModel scanObject, IJavascriptCallback callback)
        {
            if (_scanArea_Click != null)
            {
                _scanArea_Click(scanObject, callback);
            }
        }
      

        /// <summary>
        /// 输出操作人员数量显示数据
        /// </summary>
        /// <param name="json">json字符串</param>
        public void NewOperationTotal(string json)
        {
            if (_NewOperationTotal != null)
            {
                _NewOperationTotal(json);
            }
        }

        /// <summary>
        /// 语音播报callback
        /// </summary>
        /// <param name="stVoiceLayerInfo">语音播报时候使用的内容数据</param>
        internal void VoiceLayerCallBack(VoiceLayerInfo stVoiceLayerInfo)
        {
            if (_VoiceLayerCallBack != null)
            {
                _VoiceLayerCallBack(stVoiceLayerInfo);
            }
        }

        /// <summary>
        /// 异步接收包裹数据完成返回
        /// </summary>
        /// <param name="ar">异步结果返回值</param>
        private void FacadeEnqueueEnd(IAsyncResult ar)
        {
            // The asynchronous result is handed to the handler as is; with no handler set the
            // completion is simply ignored here.
            if (_FacadeEnqueueEnd != null)
            {
                _FacadeEnqueueEnd(ar);
            }


        }

        private double GetWeight(string code)
        {
            // The weight comes entirely from the handler for the given code; without one the
            // method returns 0, which a caller cannot tell apart from a real reading of zero.
            if (_GetWeight != null)
            {
                return _GetWeight(code);
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 数据上传接口调试回调函数
        /// </summary>
        /// <param name="callBackEntity">回调函数实体</param>
        public void DataUploadCallBack(ExpWayBillCheckCallBackEntity callBackEntity)
        {
            if (_DataUploadCallBack != null)
            {
                _DataUploadCallBack(callBackEntity);
            }
        }

        /// <summary>
        /// 删除历史数据
        /// </summary>
        /// <param name="_dynamic">删除条件数据</param>
        /// <param name="callback">回调方法</param>
        public void deletedatahistory(object _dynamic, IJavascriptCallback callback)
        {
            if (_deletedatahistory != null)
            {
                _deletedatahistory(_dynamic, callback);
            }
        }

        /// <summary>
        /// 秤端口获取的回调
        /// </summary>
        /// <param name="stReturnData">无用数据</param>
        public void OutboundGetoffPortCallBack(Return_Port_Websocket stReturnData)
        {
            // The port data is passed through untouched; this method never reads any of its
            // fields.
            if (_OutboundGetoffPortCallBack != null)
            {
                _OutboundGetoffPortCallBack(stReturnData);
            }
        }

        /// <summary>
        /// 上传分拣数据
        /// </summary>
        /// <returns></returns>
        private int UploadDataFromDgvToServer(string code)
        {
            // The int result is whatever the handler returns; 0 is the fallback when no handler is
            // set, so a caller sees 0 in both cases.
            if (_UploadDataFromDgvToServer != null)
            {
                return _UploadDataFromDgvToServer(code);
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// 获取接口数据
        /// </summary>
        /// <param name="dequeData"></param>
        /// <returns></returns>
        private ScanForAcceptPacket_Input GetDataUploadRequest(QueueAcceptPacketEntity dequeData)
        {
            if (_GetDataUploadRequest != null)
            {
                return _GetDataUploadRequest(dequeData);
            }
            else
            {
                // With no handler this yields null if the input type is a class, or a zero-filled
                // value if it is a struct, so callers should check it before use.
                return default(ScanForAcceptPacket_Input);
            }
            
        }            

        /// <summary>
        /// 设置listview控件的高度
        /// </summary>
        /// <param name="listView">视图列表</param>
        /// <param name="height">高度</param>
        private void SetHeight(ListView listView, int height)
        {
            if (_setHeight != null)
            {
                _setHeight(listView, height);
            }
            
        }

        /// <summary>
        /// 获取分拣相关数据
        /// </summary>
        /// <param name="stPackageData">包裹数据</param>
        private void FacadeEnqueue(BizEntity.Package_Data stPackageData)
        {
            if (_FacadeEnqueue != null)
            {
                // The package data goes to the handler unchanged; any queueing or sorting work
                // happens inside that handler, not here.
                _FacadeEnqueue(stPackageData);
            }
      
        }

        private QueueAcceptPacketEntity SetPackageQueueModel(BizEntity.Package_Data package_Data)
        {
            if (_SetPackageQueueModel != null)
            {
                return _SetPackageQueueModel(package_Data);
            }
            else
            {
                // A null result means no queue entry was produced, whether because no handler is
                // set or because the handler itself returned null.
                return null;
            }
           
        }

        /// <summary>
        /// 刷新当前相机状态
        /// </summary>
        /// <param name="camera_State"></param>
        /// <returns></returns>
        public bool RefreshState(BizEntity.Camera_State camera_State)
        {
            if (_RefreshState != null)
            {
                return _RefreshState(camera_State);
            }
            else
            {
                // false is returned both when no handler is set and when the handler reports
                // false, so the result alone does not show which happened.
                return false;
            }

        }

    }

  
}
