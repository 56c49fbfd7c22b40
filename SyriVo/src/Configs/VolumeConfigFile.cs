/*
 * Pairs a volume section and a weight section under a Config root, and each section is replaced
 * whole through a notifying setter.
 */
namespace SyriVo.Configs
{
    using System;
    using System.IO;

    [ConfigNodeName("Config")]
    class VolumeConfigFile : DefaultXmlConfigBase
    {
        /// <summary>
        /// Both sections are null until they are assigned.
        /// </summary>
        private VolumeConfig volumeConfig;

        private WeightConfig weightConfig;


        /// <summary>
        /// The file is named VolumeConfig.xml, not after this class, and sits in the SdkConfigs
        /// folder of the working directory.
        /// </summary>
        public VolumeConfigFile()
            : base(Path.Combine(Environment.CurrentDirectory, "SdkConfigs", "VolumeConfig.xml"))
        {
        }

        public VolumeConfig VolumeConfig
        {
            get => this.volumeConfig;
            set
            {
                this.volumeConfig = value;
                this.RaisePropertyChanged(nameof(this.VolumeConfig));
            }
        }

        public WeightConfig WeightConfig
        {
            get => this.weightConfig;
            set
            {
                this.weightConfig = value;
                this.RaisePropertyChanged(nameof(this.WeightConfig));
            }
        }
    }
}
