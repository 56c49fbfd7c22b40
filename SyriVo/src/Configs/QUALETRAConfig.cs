/*
 * Holds six nested parameter sections under one root element named Config, tied to
 * QUALETRAConfig.xml in the SdkConfigs folder below the working directory. Every section is a
 * plain field behind a property. Each setter stores the new object and then raises a change
 * notification carrying the property's own name. Listeners therefore hear when a whole section is
 * replaced, not when something inside it is edited.
 */
namespace SyriVo.Configs
{
    using System;
    using System.IO;

    

    /// <summary>
    /// Groups system, camera, line, SF, watermark and NORRAREL sections into one file,
    /// QUALETRAConfig.xml.
    /// </summary>
    [ConfigNodeName("Config")]
    class QUALETRAConfig : DefaultXmlConfigBase
    {
        /// <summary>
        /// Section fields start as null, and each stays null until its property is assigned.
        /// </summary>
        private SystemParam systemParam;

        private CameraParam cameraParam;

        private LineSystemParam lineSystemParam;

        private SFConfig sFConfig;

        private WaterMaskConfig waterMaskConfig;

        private NORRARELConfig norraRelConfig;

        /// <summary>
        /// Environment.CurrentDirectory is read when the object is built, so a process started from
        /// another folder resolves a different file path.
        /// </summary>
        public QUALETRAConfig()
            : base(Path.Combine(Environment.CurrentDirectory, "SdkConfigs", "QUALETRAConfig.xml"))
        {
        }

        public SystemParam SystemParam
        {
            get => this.systemParam;
            // No equality check comes before the notification, so assigning the same object again
            // still raises it.
            set
            {
                this.systemParam = value;
                this.RaisePropertyChanged(nameof(this.SystemParam));
            }
        }

        public CameraParam CameraParam
        {
            get => this.cameraParam;
            set
            {
                this.cameraParam = value;
                this.RaisePropertyChanged(nameof(this.CameraParam));
            }
        }

        public LineSystemParam LineSystemParam
        {
            get => this.lineSystemParam;
            set
            {
                this.lineSystemParam = value;
                this.RaisePropertyChanged(nameof(this.LineSystemParam));
            }
        }

        public SFConfig SFConfig
        {
            get => this.sFConfig;
            set
            {
                this.sFConfig = value;
                this.RaisePropertyChanged(nameof(this.SFConfig));
            }
        }

        public WaterMaskConfig WaterMaskConfig
        {
            get => this.waterMaskConfig;
            set
            {
                this.waterMaskConfig = value;
                this.RaisePropertyChanged(nameof(this.WaterMaskConfig));
            }
        }

        /// <summary>
        /// The backing field is spelled norraRelConfig, but the notification uses the property name
        /// NORRARELConfig through nameof.
        /// </summary>
        public NORRARELConfig NORRARELConfig
        {
            get => this.norraRelConfig;
            set
            {
                this.norraRelConfig = value;
                this.RaisePropertyChanged(nameof(this.NORRARELConfig));
            }
        }

    }
}
