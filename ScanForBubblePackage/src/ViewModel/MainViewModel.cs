/*
 * Acts as the main screen's view model: it receives device messages, decodes their JSON and routes
 * each one by message type. The Unity container fills in its collaborators through the
 * [Dependency] properties, and Initilize then hands the child view models a weak reference back to
 * this instance. A package-scan message becomes a PackageModel with a computed dimensional weight,
 * which is placed into PackageInfoInputVM and saved before ScanFocuse is raised. An error-code
 * message becomes warning text taken from the ErrorCode enum's Description attribute.
 */
using BizEntity;
using common;
using HttpTransport;
using MyTcpSocket;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Unity;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model;
using ScanForBubblePackage.DataServie;
using MvvmExtension;
using System.Web.Script.Serialization;
using ScanForBubblePackage.Model;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;


namespace ScanForBubblePackage.ViewModel
{
    public class MainViewModel : BaseViewModel
    {
        private LoginInfoModel loginInfo = new LoginInfoModel();

        public LoginInfoModel LoginInfo {
            set {loginInfo = value;
            }

            get {return loginInfo; }
        }

        /// <summary>
        /// Warning and WarningInfo are set as a pair, by ShowWarning and by the error-code branch
        /// of ReceiveData.
        /// </summary>
        private bool warning;

        public bool Warning { get { return warning; } set { SetValue(ref warning, value); } }

        private string warningInfo;

        public string WarningInfo { get { return warningInfo; } set { SetValue(ref warningInfo, value); } }

        private DataQueueService dataQueue;

        [Dependency]
        public DataQueueService DataQueue { set {dataQueue = value;
            }

            get {return dataQueue; }
        }

        private PackageInfoInputViewModel packageInfoInputVM;

        [Dependency]
        public PackageInfoInputViewModel PackageInfoInputVM { set {packageInfoInputVM = value;
            }

            get {return packageInfoInputVM; }
        }

        private StatisticsViewModel statisticsVM;

        [Dependency]
        public StatisticsViewModel StatisticsVM { set {statisticsVM = value;
            }

            get {return statisticsVM; }
        }

        private OperationInfoViewModel operationInfoVM;

        [Dependency]
        public OperationInfoViewModel OperationInfoVM { set {operationInfoVM = value;
            }

            get {return operationInfoVM; }
        }

        private Notification<bool, Camera_State> refreshCameraState;

        /// <summary>
        /// The setter is public and the getter private, so outside code can attach the handler but
        /// only this class can fire it.
        /// </summary>
        public Notification<bool, Camera_State> RefreshCameraState { set {refreshCameraState = value;
            }

            private get {return refreshCameraState; }
        }

        private Notification scanFocuse;

        public Notification ScanFocuse { set {scanFocuse = value;
            }

            get {return scanFocuse; }
        }

        /// <summary>
        /// Runs after Unity has injected the [Dependency] properties, so PackageInfoInputVM and
        /// StatisticsVM are already set here; the children get a WeakReference to this view model
        /// rather than a direct reference.
        /// </summary>
        [InjectionMethod]
        public void Initilize()
        {
            MainVM=new WeakReference(this);
            PackageInfoInputVM.MainVM=new WeakReference(this);
            StatisticsVM.MainVM=new WeakReference(this);
        }

        public void ShowWarning(string message)
        {
            Warning=true;
            WarningInfo=message;
        }

        /// <summary>
        /// Maps an enum value to its Description text by reflection: it looks up the member name,
        /// then the matching field, then the attribute. An undefined value makes the name null and
        /// GetField throw, and a member without the attribute makes the final access throw.
        /// </summary>
        private string GetDescription<T>(T value) => value.GetType().GetField(Enum.GetName(value.GetType(), value)).GetCustomAttribute<DescriptionAttribute>().Description;

        public void ReceiveData(ReceiveDataEventArgs args)
        {
            LogHelper.WriteLog("ScanForBubblePackage_ReceiveData: ReceiveDataType="+args.ReceiveDataType.ToString()+" JsonData="+ args.JsonData, "");
            switch (args.ReceiveDataType)
            {
                case ReceiveDataType.相机状态上传:
                RefreshCameraState?.Invoke(new JavaScriptSerializer().Deserialize<Camera_State>(((object)args.JsonData).ToString()));
                    break;
                case ReceiveDataType.大票箱扫描通知:
                    var dataObejct = new JavaScriptSerializer().Deserialize<Package_DataByQueueGetOn>(((object)args.JsonData).ToString());               
                    PackageModel package = new PackageModel()
                    {
                        Id = dataObejct.code,
                        SizeX = Convert.ToDouble(dataObejct.width),
                        SizeY = Convert.ToDouble(dataObejct.length),
                        SizeZ = Convert.ToDouble(dataObejct.height)
                    };
                    // Dimensional weight applies only when the three sides sum above 90 or any one
                    // side exceeds 40. For example, 30×30×35 sums to 95 and gives 31500/10000 =
                    // 3.15, while 20×20×20 gives 0.
                    if (package.SizeX + package.SizeY + package.SizeZ > 90 || package.SizeX > 40 || package.SizeY > 40 || package.SizeZ > 40)
                        package.DimensionalWeight = Math.Round(package.SizeX * package.SizeY * package.SizeZ / 10000, 2);//体积重量
                    else
                        package.DimensionalWeight = 0;    

                    PackageInfoInputVM.SetEditPackage(package);
                    PackageInfoInputVM.Save(true);
                    ScanFocuse?.Invoke();
                    break;
                case ReceiveDataType.错误代码通知:
                    var buuder= new JavaScriptSerializer().Deserialize<ErrorCode_Data>(((object)args.JsonData).ToString());
                    Warning = true;
                    // errorCode arrives as a string, and int.Parse throws on non-numeric text
                    // before the description lookup.
                    WarningInfo = GetDescription((ErrorCode)int.Parse(buuder.errorCode));
                    break;
                case ReceiveDataType.条码检测通知:
                    new JavaScriptSerializer().Deserialize<CodeCheck_Data>(((object)args.JsonData).ToString());
                    break;          
                case ReceiveDataType.异常值Log告警:
                    new JavaScriptSerializer().Deserialize<ErrorInfo_Data>(((object)args.JsonData).ToString());
                    break;
            }
        }

        /// <summary>
        /// Empty because every collaborator comes from property injection, so the child view models
        /// stay null until the container has built this instance and called Initilize.
        /// </summary>
        public MainViewModel()
        {
        }
    }
}
