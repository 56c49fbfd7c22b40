/*
 * Reports device and camera status to the web page as DeviceItem lists. Raw camera states are
 * converted in two steps: RefreshState(List<CameraState>) builds a Camera_State, and
 * RefreshState(Camera_State) turns each entry into a numbered, titled DeviceItem. Results are
 * pushed through the page callbacks registered under "DeviceStateRefreshState",
 * "DeviceSetOrUpdateState" and "DeviceAddOrUpdateDriver". Only SetDeviceItems stores its list in
 * _items. GetRefreshCameraState returns that stored list when the page asks for it, so
 * SetCameraState pushes do not change what it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CefSharp;
using Newtonsoft.Json;
using PostSharp.Patterns.Contracts;
using Camera;
using BizEntity;
using Global;
using common;

namespace LannoZo
{
    public class DeviceItemsCore : WebCore
    {
        /// <summary>
        /// Holds the last list accepted by SetDeviceItems. It is null until then, and
        /// GetRefreshCameraState replaces null with an empty list.
        /// </summary>
        private List<DeviceItem> _items; 

        private IJavascriptCallback DeviceStateRefreshState
        {
            get { return GetJavascriptCallback("DeviceStateRefreshState"); }
        }

        private IJavascriptCallback DeviceSetOrUpdateState
        {
            get { return GetJavascriptCallback("DeviceSetOrUpdateState"); }
        }

        private IJavascriptCallback DeviceAddOrUpdateDriver
        {
            get { return GetJavascriptCallback("DeviceAddOrUpdateDriver"); }
        }

        [HandlerRequestHead(false)]
        public void SetDeviceItems(params DeviceItem[] items)
        {
            // When GlobalConfig.DeviceStatusValid is false, both the stored list and the page are
            // left unchanged.
            if (!GlobalConfig.DeviceStatusValid) return;
            _items = items.ToList();
            DeviceStateRefreshState?.ExecuteAsync(items.ToList());

        }

        /// <summary>
        /// 【海康驱动状态:高与新版海康驱动状态内容】
        /// </summary>
        /// <param name="items"></param>
        public void AddOrUpdateDeviceItem(params DeviceItem[] items)
        {
            // Pushes the items to the page without storing them, so a later GetRefreshCameraState
            // does not include them.
            DeviceSetOrUpdateState?.ExecuteAsync(items.ToList());
        }

        public void AddOrUpdateDriver(string name, bool status)
        {
            DeviceAddOrUpdateDriver?.ExecuteAsync(name, status);
        }

        public void SetCameraState(string strCameraState)
        {
            // Expects JSON matching Camera_State. The converted list is pushed to the page but not
            // saved in _items.
            var state = JsonConvert.DeserializeObject<Camera_State>(strCameraState);
            var refreshState = RefreshState(state);
            DeviceStateRefreshState?.ExecuteAsync(refreshState);
        }

        public string GetRefreshCameraState()
        {
            // Both a missing list and an empty list serialize as "[]". The logged value is the
            // exact string returned.
            if (_items == null || !_items.Any())
            {
                _items = new List<DeviceItem>(); ;
            }
            var reuslt = JsonConvert.SerializeObject(_items);
            LogHelper.CameraWriteLog("GetRefreshCameraState:" + reuslt);
            return reuslt;
        }

        /// <summary>
        /// Numbers devices from 1 in list order. Each title joins the status, model and MAC of the
        /// entry; a null field shows as empty text. Only a camStatus of exactly "1" gives status
        /// "true", and anything else, including null, gives "false".
        /// </summary>
        public List<DeviceItem> RefreshState(Camera_State camera_State)
        {
            var deviceItems = new List<DeviceItem>();
            for (int i = 0; i < camera_State.cameraState.camList.Count; i++)
            {
                var dicaption =
                    string.Format("设备{0}-", i + 1) +
                    "设备状态:" + camera_State.cameraState.camList[i].camStatus + "-" +
                    "设备模式:" + camera_State.cameraState.camList[i].camModel + "-" +
                    "设备Mac:" + camera_State.cameraState.camList[i].camMac;

                var status = "1".Equals(camera_State.cameraState.camList[i].camStatus) ? "true" : "false";
                deviceItems.Add(new DeviceItem
                {
                    title = dicaption,
                    name = string.Format("设备{0}", i + 1),
                    status = status
                });
            }
            return deviceItems;
        }

        public List<DeviceItem> RefreshState(List<CameraState> states)
        {
            var deviceItems = new Camera_State
            {
                cameraState = new Camera_State_Out
                {
                    camList = new List<Camera_State_Body>()
                }
            };
            var index = 0;
            foreach (var state in states)
            {
                // With MonitorType 0, the MAC is built from the two halves written as unpadded
                // hex. For example, MacHigh 0x1A and MacLow 0x2B3C give "1A2B3C", and leading
                // zeros of MacLow are lost.
                if (GlobalConfig.MonitorType == 0)
                {
                    deviceItems.cameraState.camList.Add(new Camera_State_Body
                    {
                        camMac = state.MacHigh.ToString("X") + state.MacLow.ToString("X"),
                        camNo = (index++).ToString(),
                        camStatus = (state.OK ? "1" : "0")
                    });
                }
                else
                {
                    // For other monitor types, only the last 15 characters of CameraKey are kept.
                    // A 20-character key keeps characters 5 to 19, and shorter keys are used as
                    // they are.
                    deviceItems.cameraState.camList.Add(new Camera_State_Body
                    {
                        camMac = state.CameraKey.Length > 15
	                        ? state.CameraKey.Substring(state.CameraKey.Length - 15)
	                        : state.CameraKey,
                        camNo = (index++).ToString(),
                        camModel = "",
                        camStatus = (state.OK ? "1" : "0")
                    });
                }
               
            }
            deviceItems.DataType = "CameraState";
            // camNo counts from 0 here, while the names made by the other overload count from 1,
            // so camNo "0" becomes "设备1".
            return RefreshState(deviceItems);
        }

    }

    /// <summary>
    /// Shape sent to the page. Its status is the string "true" or "false", not a bool.
    /// </summary>
    public class DeviceItem
    {
        public string title { get; set; }

        public string name { get; set; }

        public string status { get; set; }
    }

    public static class DeviceItemInject
    {
        /// <summary>
        /// Creates and binds a new core under "obj_DeviceItems_Core" and returns it, so the host
        /// can call SetDeviceItems or SetCameraState on the same instance the page uses.
        /// </summary>
        public static DeviceItemsCore BindDeviceItemCore(this NorrarelWebView webView)
        {
            var manager = new DeviceItemsCore();
            webView.BindObj("obj_DeviceItems_Core", manager);
            return manager;
        }

        /// <summary>
        ///     绑定DeviceItems的API与Web.
        /// </summary>
        public static void BindDeviceItemCore(this NorrarelWebView webView, DeviceItemsCore core)
        {
            webView.BindObj("obj_DeviceItems_Core", core);
        }
    }
}
