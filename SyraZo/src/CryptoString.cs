namespace SyraZo {
    public class TencentCloudSecret {
        public string SecretID { set; get; }
        public string SecretKey { set; get; }
    }

    public class TencentCloudSendSms {
        public string SdkAppID { set; get; }

        public string[] PhoneNumbers { set; get; }
        public string TemplateID { set; get; }
        public string[] TemplateParams { set; get; }
        public string Sign { set; get; }
    }

    public class TencentCloudSendSmsStatus {
        ///<summary>
        ///发送手机号码，采用 E.164 标准，+[国家或地区码][手机号]
        ///</summary>
        public string PhoneNumber { set; get; }
        ///<summary>
        ///短信发送状态码
        ///状态码含义说明详见 状态码。
        ///</summary>
        public string Code { set; get; }
        ///<summary>
        ///失败原因。发送失败的描述。
        ///状态码含义说明详见 状态码。
        ///</summary>
        public string Message { set; get; }
        ///<summary>
        ///是否发送成功
        ///</summary>
        public bool Success { set; get; }
    }
}
