/*
 * Describes the JSON body sent for a transfer-in upload as three nested levels: the outer request
 * holds Body, Body holds OpRecord, and OpRecord holds CustomData. Every serialized key comes from
 * its JsonProperty attribute, so the camel-case wire names stay fixed even if the C# property
 * names change. DevMac carries JsonIgnore as well as JsonProperty, and Newtonsoft skips ignored
 * members. As a result the device address stays on the object for local use but is left out of the
 * JSON.
 */
using Newtonsoft.Json;

namespace NORRAREL.Automation.Model.ViewModel
{
    /// <summary>
    /// 转入请求实体
    /// </summary>
    public class TranWhsRequest
    {
        /// <summary>
        /// 设备mac地址
        /// </summary>
        [JsonProperty("devMac")]
        [JsonIgnore]
        public string DevMac { get; set; }

        /// <summary>
        /// Serialized under the key body. If it is left null, Newtonsoft's default settings write
        /// body as null rather than omitting it, so a populated request needs a Body assigned.
        /// </summary>
        [JsonProperty("body")]
        public Body RequestBody { get; set; }

        /// <summary>
        /// Nested inside TranWhsRequest, so outside code refers to it as TranWhsRequest.Body.
        /// IsFirstTransfer is a string, so its 0 or 1 flag is written as quoted text, not as a
        /// number.
        /// </summary>
        public class Body
        {
            /// <summary>
            /// 是否首次上传 0：否 1：是
            /// </summary>
            [JsonProperty("isFirstTransfer")]
            public string IsFirstTransfer { get; set; }

            /// <summary>
            /// Written under the key opRecord and holds the per-waybill operation details that make
            /// up most of the payload.
            /// </summary>
            [JsonProperty("opRecord")]
            public OpRecord RequestOpRecord { get; set; }

            /// <summary>
            /// Two members start with preset values: OpCode is 137 and AuxOpCode is NEW, so a new
            /// instance sends these unless they are overwritten. ModifyTime and UploadTime are
            /// nullable longs, so unlike CreateTime, which defaults to 0, they are written as null
            /// when never set.
            /// </summary>
            public class OpRecord
            {
                /// <summary>
                /// 运单号
                /// </summary>
                [JsonProperty("waybillNo")]
                public string WaybillNo { get; set; }

                /// <summary>
                /// 笼车号
                /// </summary>
                [JsonProperty("containerNo")]
                public string ContainerNo { get; set; }

                /// <summary>
                /// 上报人部门
                /// </summary>
                [JsonProperty("createOrgCode")]
                public string CreateOrgCode { get; set; }

                /// <summary>
                /// 部门编码
                /// </summary>
                [JsonProperty("orgCode")]
                public string OrgCode { get; set; }

                /// <summary>
                /// 上报人工号
                /// </summary>
                [JsonProperty("createUserCode")]
                public string CreateUserCode { get; set; }

                /// <summary>
                /// 上报人姓名
                /// </summary>
                [JsonProperty("createUserName")]
                public string CreateUserName { get; set; }

                /// <summary>
                /// 创建者设备编码
                /// </summary>
                [JsonProperty("createTerminal")]
                public string CreateTerminal { get; set; }

                /// <summary>
                /// 0-入库 1-出库
                /// </summary>
                [JsonProperty("inOutFlag")]
                public string InOutFlag { get; set; }

                /// <summary>
                /// 操作时间
                /// </summary>
                [JsonProperty("createTime")]
                public long CreateTime { get; set; }

                /// <summary>
                /// 快件类型
                /// </summary>
                [JsonProperty("expType")]
                public int ExpType { get; set; }

                /// <summary>
                /// 设备类型
                /// </summary>
                [JsonProperty("deviceType")]
                public string DeviceType { get; set; }

                /// <summary>
                /// 操作类型
                /// </summary>
                [JsonProperty("opCode")]
                public int OpCode { get; set; } = 137;

                /// <summary>
                /// 上报当前仓库
                /// </summary>
                [JsonProperty("currentWarehouse")]
                public string CurrentWarehouse { get; set; }

                /// <summary>
                /// 到达班组
                /// </summary>
                [JsonProperty("deliveryWarehouse")]
                public string DeliveryWarehouse { get; set; }

                /// <summary>
                /// 很重要，分部=对应仓号
                /// </summary>
                [JsonProperty("modifyOrgCode")]
                public string ModifyOrgCode { get; set; }

                /// <summary>
                /// 网点ID
                /// </summary>
                [JsonProperty("modifyTerminal")]
                public string ModifyTerminal { get; set; }

                /// <summary>
                /// 操作时间
                /// </summary>
                [JsonProperty("modifyTime")]
                public long? ModifyTime { get; set; }

                /// <summary>
                /// 操作人工号
                /// </summary>
                [JsonProperty("modifyUserCode")]
                public string ModifyUserCode { get; set; }

                /// <summary>
                /// 操作人姓名
                /// </summary>
                [JsonProperty("modifyUserName")]
                public string ModifyUserName { get; set; }

                /// <summary>
                /// 上报时间
                /// </summary>
                [JsonProperty("uploadTime")]
                public long? UploadTime { get; set; }

                /// <summary>
                /// 辅助操作码
                /// </summary>
                [JsonProperty("auxOpCode")]
                public string AuxOpCode { get; set; } = "NEW";

                /// <summary>
                /// 定制化字段
                /// </summary>
                [JsonProperty("customData")]
                public CustomData RequestCustomData { get; set; }

                /// <summary>
                /// Declares no members, so an assigned instance serializes as an empty JSON object
                /// {}, while a null RequestCustomData serializes as customData: null under default
                /// settings.
                /// </summary>
                public class CustomData
                {

                }
            }
        }
    }
}
