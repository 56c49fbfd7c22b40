namespace SyriVo.Configs
{
    using System;
    using System.IO;

    [ConfigNodeName("Config")]
    class FtpConfig : DefaultXmlConfigBase
    {
        private FTPConfig ftpConfig;

        /// <summary>
        /// Like AlgorithmConfig, this resolves SdkConfigs under the current working directory at
        /// construction.
        /// </summary>
        public FtpConfig()
            : base(Path.Combine(Environment.CurrentDirectory, "SdkConfigs", "FtpConfig.xml"))
        {
        }

        public FTPConfig FTPConfig
        {
            get => this.ftpConfig;
            set
            {
                this.ftpConfig = value;
                this.RaisePropertyChanged(nameof(this.FTPConfig));
            }
        }
    }
}
