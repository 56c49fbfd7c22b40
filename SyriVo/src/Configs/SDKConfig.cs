/*
 * Groups four SDK sections under a Config root tied to SDKConfig.xml in the SdkConfigs folder of
 * the working directory: SDK settings, strategy, special-code filter rules and ID binding. Each
 * setter stores its section and then raises a notification with the property name.
 */
namespace SyriVo.Configs
{
    using System;
    using System.IO;


    [ConfigNodeName("Config")]
    class SDKConfig : DefaultXmlConfigBase
    {
        private SdkConfigs sdkConfigs;

        private StrategeConfig strategeConfig;

        private SpecialCodeFilterRules specialCodeFilterRules;

        private IdBindingConfig idBindingConfig;

        /// <summary>
        /// The attribute gives this section the node name SdkConfig, while the property and its
        /// notification use the plural SdkConfigs.
        /// </summary>
        [ConfigNodeName("SdkConfig")]
        public SdkConfigs SdkConfigs
        {
            get => this.sdkConfigs;
            set
            {
                this.sdkConfigs = value;
                this.RaisePropertyChanged(nameof(this.SdkConfigs));
            }
        }
        public StrategeConfig StrategeConfig
        {
            get => this.strategeConfig;
            set
            {
                this.strategeConfig = value;
                this.RaisePropertyChanged(nameof(this.StrategeConfig));
            }
        }
        public SpecialCodeFilterRules SpecialCodeFilterRules
        {
            get => this.specialCodeFilterRules;
            set
            {
                this.specialCodeFilterRules = value;
                this.RaisePropertyChanged(nameof(this.SpecialCodeFilterRules));
            }
        }
        public IdBindingConfig IdBindingConfig
        {
            get => this.idBindingConfig;
            set
            {
                this.idBindingConfig = value;
                this.RaisePropertyChanged(nameof(this.IdBindingConfig));
            }
        }

        /// <summary>
        /// The path is built the same way as for the other config files here, and only the file
        /// name differs.
        /// </summary>
        public SDKConfig()
            : base(Path.Combine(Environment.CurrentDirectory, "SdkConfigs", "SDKConfig.xml"))
        {
        }
    }
}
