/*
 * Prepares the print subsystem before any report is shown: it sets up the shared print helper,
 * registers it and a message serializer with the application root unless one is already
 * registered, then applies global FastReport settings for the toolbar style, preview buttons and
 * simplified-Chinese locale.
 */
using System.Windows.Forms;

using SyraZo;
using FastReport;
using SyraZo.Windows;
using PrintPlugin.Properties;
using System.IO;

namespace PrintPlugin
{
    /// <summary>
    /// 报表系统初始化
    /// </summary>
    public class PrintInit
    {
        /// <summary>
        /// 初始化配置
        /// </summary>
        public static void Init()
        {
            SyraZo.Windows.PrintHelper.I.Init(default(SyraZo.PrintType));
            // 平台服务：LocalOS.PrintHelper、LocalOS.Serializer
            if (!Push.Core.AppRoot.IsRegister<IPrintHelper>()) Push.Core.AppRoot.Register<IPrintHelper>(SyraZo.Windows.PrintHelper.I);
            // The registration checks keep any existing service, so calling Init again leaves
            // earlier registrations in place.
            if (!Push.Core.AppRoot.IsRegister<IPackSerializer>()) Push.Core.AppRoot.Register<IPackSerializer>(new MsgSerializer());
            // These Config settings are static and apply to every preview in the process.
            FastReport.Utils.Config.UseRibbon = false;
            //预览工具栏模式
            FastReport.Utils.Config.PreviewSettings.Buttons= GetPreviewButton();
            //预览中文语言
            using (MemoryStream stream = new MemoryStream(Resources.Chinese__Simplified_))
                FastReport.Utils.Res.LoadLocale(stream);
        }
 
        /// <summary>
        /// 默认带的打印按钮
        /// </summary>
        static PreviewButtons GetPreviewButton()
        {
            // Flags are OR-combined; preview buttons left out of this mask are not shown.
            return PreviewButtons.Close | PreviewButtons.Open | PreviewButtons.Save | PreviewButtons.Email | PreviewButtons.Find |//查找
                 PreviewButtons.Navigator |//翻页
                 PreviewButtons.Edit | PreviewButtons.Outline | PreviewButtons.PageSetup |
                 PreviewButtons.Zoom |//缩放
                 PreviewButtons.Print;
        }
    }
}
