namespace SyriVo.Configs
{
    using System;
    using System.IO;

    [ConfigNodeName("Config")]
    class AlgorithmConfig : DefaultXmlConfigBase
    {
        private ReadCoderAlgSetting readCoderAlgSetting;

        /// <summary>
        /// The path is built from the current working directory, not the executable folder. A
        /// different working directory reads a different file.
        /// </summary>
        public AlgorithmConfig()
            : base(Path.Combine(Environment.CurrentDirectory, "SdkConfigs", "AlgorithmConfig.xml"))
        {
        }

        public ReadCoderAlgSetting ReadCoderAlgSetting
        {
            get => this.readCoderAlgSetting;
            set
            {
                this.readCoderAlgSetting = value;
                this.RaisePropertyChanged(nameof(this.ReadCoderAlgSetting));
            }
        }
    }
}
