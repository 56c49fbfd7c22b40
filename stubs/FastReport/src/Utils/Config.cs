// Stand-in for FastReport .NET: the engine's process-wide settings and events (Config, its report, designer and
// preview settings), the preview button flags, and Res (UI locale).
using System;
using System.IO;

namespace FastReport.Utils
{
    public static class Config
    {
        public static bool WelcomeEnabled { get; set; }

        public static bool WelcomeShowOnStartup { get; set; }

        public static bool UseRibbon { get; set; }

        public static bool WebMode { get; set; }

        public static ReportSettings ReportSettings { get; } = new ReportSettings();

        public static DesignerSettings DesignerSettings { get; } = new DesignerSettings();

        public static PreviewSettings PreviewSettings { get; } = new PreviewSettings();
    }

    public class ReportSettings
    {
        public bool ShowProgress { get; set; } = true;

        public event EventHandler StartProgress;

        public event ProgressEventHandler Progress;

        public event EventHandler FinishProgress;

        public event EventHandler ReportPrinted;

        internal void OnStartProgress(Report report)
        {
            StartProgress?.Invoke(report, EventArgs.Empty);
        }

        internal void OnProgress(Report report, string message, int progress, int total)
        {
            Progress?.Invoke(report, new ProgressEventArgs(message, progress, total));
        }

        internal void OnFinishProgress(Report report)
        {
            FinishProgress?.Invoke(report, EventArgs.Empty);
        }

        internal void OnReportPrinted(Report report)
        {
            ReportPrinted?.Invoke(report, EventArgs.Empty);
        }
    }

    public class DesignerSettings
    {
        public bool ShowInTaskbar { get; set; }

        public event EventHandler DesignerLoaded;

        internal void OnDesignerLoaded(object sender)
        {
            DesignerLoaded?.Invoke(sender, EventArgs.Empty);
        }
    }

    public class PreviewSettings
    {
        public PreviewButtons Buttons { get; set; } = PreviewButtons.All;

        public bool ShowInTaskbar { get; set; }
    }

    public static class Res
    {
        /// <summary>The stand-in has no translatable UI: the locale file is read and not used.</summary>
        public static void LoadLocale(Stream stream)
        {
            stream.CopyTo(Stream.Null);
        }
    }
}

namespace FastReport
{
    [Flags]
    public enum PreviewButtons
    {
        None = 0,
        Print = 1,
        Open = 2,
        Save = 4,
        Email = 8,
        Find = 16,
        Zoom = 32,
        Outline = 64,
        PageSetup = 128,
        Edit = 256,
        Watermark = 512,
        Navigator = 1024,
        Close = 2048,
        Design = 4096,
        All = Print | Open | Save | Email | Find | Zoom | Outline | PageSetup | Edit | Watermark | Navigator | Close | Design
    }
}
