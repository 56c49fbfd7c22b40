using System;
using common;
using PostSharp.Aspects;

namespace ScanForGetOn
{
    /// <summary>
    /// 操作对象类型（运单、集包号、关注件）
    /// </summary>
    [Flags]
    public enum OperateType
    {
        Waybill = 1,
        SackCode = 2,
        FocusCode = 4
    }

    /// <summary>
    /// 操作记录所属的上传类别
    /// </summary>
    public enum UploadDataType
    {
        MonitorInforUpload,
        Onboardvehicleoperation,
        Voiceoverlog,
        Loadingandunloading,
        Scanaccountcheck,
        Videoinspectionresults
    }

    /// <summary>
    /// Logs each call of every method of the class it marks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NorrarelLogAttribute : LogMethodAttribute
    {
    }

    /// <summary>
    /// Marks a method the page or a device event calls.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class AutoEventAttribute : Attribute
    {
    }

    /// <summary>
    /// Catches an exception leaving the method it marks: logs it and lets the caller go on with
    /// the default result.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExceptionAspectAttribute : AutoCatchAttribute
    {
    }

    /// <summary>
    /// Logs the user operation (its description, the object types and upload types) each time the
    /// method it marks is called.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class UserOperateAspectAttribute : OnMethodBoundaryAspect
    {
        private readonly OperateType operateType;
        private readonly string operateName;
        private readonly UploadDataType[] uploadDataTypes;

        public UserOperateAspectAttribute(OperateType operateType, string operateName, bool isUpload, params UploadDataType[] uploadDataTypes)
        {
            this.operateType = operateType;
            this.operateName = operateName;
            this.uploadDataTypes = uploadDataTypes;
        }

        public override void OnEntry(MethodExecutionArgs args)
        {
            LogHelper.WriteLog("用户操作：" + operateName + "（" + operateType + "）" + string.Join(",", uploadDataTypes), "");
        }
    }
}
