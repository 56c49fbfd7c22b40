/*
 * Keeps flat barcode settings as scalar properties under a Config root in SdkBarcodeConfig.xml:
 * the compare window, the camera list, the image wait, belt distance detection and belt width.
 * Each field starts at a default. Each ConfigCommit attribute holds that setting's description.
 */
namespace SyriVo.Configs
{
    using System;
    using System.IO;

    [ConfigNodeName("Config")]
    class SdkBarcodeConfig : DefaultXmlConfigBase
    {
        /// <summary>
        /// Defaults to 5000 ms, that is 5 seconds.
        /// </summary>
        private int compareTime = 5000;

        /// <summary>
        /// Empty by default. The whole camera list is one comma-separated string, so two cameras
        /// are stored as two names joined by a comma.
        /// </summary>
        private string allCameraNames = "";

        /// <summary>
        /// This flag and the next one start at 0, which is the off value in their descriptions.
        /// </summary>
        private int waitAllCameraImage = 0;

        private int useDistanceDetection = 0;

        private string distanceCameraName = "RRRRRRRRRRRRRRRRRRRRRR";

        /// <summary>
        /// Defaults to 1200 mm, or 1.2 m.
        /// </summary>
        private int beltWidth = 1200;


        public SdkBarcodeConfig()
            : base(Path.Combine(Environment.CurrentDirectory, "SdkConfigs", "SdkBarcodeConfig.xml"))
        {
        }

        [ConfigCommit("和上一个包裹结果进行条码对比过滤的时间,单位ms")]
        public int CompareTime
        {
            get => this.compareTime;
            // Setters in this class accept any int or string without range checks, so values other
            // than 0 and 1 reach listeners unchanged.
            set
            {
                this.compareTime = value;
                this.RaisePropertyChanged(nameof(this.CompareTime));
            }
        }

        [ConfigCommit("当前扫码系统所有扫码相机名称,以英文逗号,分割")]
        public string AllCameraNames
        {
            get => this.allCameraNames;
            set
            {
                this.allCameraNames = value;
                this.RaisePropertyChanged(nameof(this.AllCameraNames));
            }
        }

        [ConfigCommit("是否等待所有相机图片, 0:不等待所有 1:等待所有图")]
        public int WaitAllCameraImage
        {
            get => this.waitAllCameraImage;
            set
            {
                this.waitAllCameraImage = value;
                this.RaisePropertyChanged(nameof(this.WaitAllCameraImage));
            }
        }

        [ConfigCommit("是否启用皮带距离检测功能 0:不启用 1:启用")]
        public int UseDistanceDetection
        {
            get => this.useDistanceDetection;
            set
            {
                this.useDistanceDetection = value;
                this.RaisePropertyChanged(nameof(this.UseDistanceDetection));
            }
        }
        [ConfigCommit("需要用于皮带检测的相机名称")]
        public string DistanceCameraName
        {
            get => this.distanceCameraName;
            set
            {
                this.distanceCameraName = value;
                this.RaisePropertyChanged(nameof(this.DistanceCameraName));
            }
        }

        [ConfigCommit("皮带宽度 mm")]
        public int BeltWidth
        {
            get => this.beltWidth;
            set
            {
                this.beltWidth = value;
                this.RaisePropertyChanged(nameof(this.BeltWidth));
            }
        }
    }
}
