/*
 * Holds two image-saving flags, one for no-read results and one for multi-barcode results, under a
 * Config root in SdkSaveImageConfig.xml. Each setter stores the int and raises a notification with
 * the property name.
 */
namespace SyriVo.Configs
{
    using System;
    using System.IO;

    [ConfigNodeName("Config")]
    class SdkSaveImageConfig : DefaultXmlConfigBase
    {
        /// <summary>
        /// Both flags start at 0, which their descriptions define as saving every image.
        /// </summary>
        private int noreadSaveImageWithWaybillOnly = 0;
        private int multiReadSaveImageWithWaybillOnly = 0;

        public SdkSaveImageConfig()
            : base(Path.Combine(Environment.CurrentDirectory, "SdkConfigs", "SdkSaveImageConfig.xml"))
        {
        }

        [ConfigCommit("Noread时是否只保存有面单图像 0:存所有 1:存只有面单的")]
        public int NoreadSaveImageWithWaybillOnly
        {
            get => this.noreadSaveImageWithWaybillOnly;
            // Only 0 and 1 are described, yet the setter stores any int it is given.
            set
            {
                this.noreadSaveImageWithWaybillOnly = value;
                this.RaisePropertyChanged(nameof(this.NoreadSaveImageWithWaybillOnly));
            }
        }

        [ConfigCommit("多条码时是否只保存有面单图像 0:存所有 1:存只有面单的")]
        public int MultiReadSaveImageWithWaybillOnly
        {
            get => this.multiReadSaveImageWithWaybillOnly;
            set
            {
                this.multiReadSaveImageWithWaybillOnly = value;
                this.RaisePropertyChanged(nameof(this.MultiReadSaveImageWithWaybillOnly));
            }
        }
    }
}
