/*
 * Exposes two entry points to a host that passes a dynamic argument: Init runs one-time setup, and
 * Execute takes a JSON print job from p.data and a script callback from p.callback. Execute picks
 * one of six FastReport operations by OpType: open the designer, show a preview, print directly,
 * print with a dialog, or export to PDF or Excel under p.savePath. The designer and preview stay
 * open after Execute returns, and their close handlers dispose the printer and call Finish. Finish
 * deletes the job's named window callbacks through the shared func field, which every later
 * callback also uses.
 */
using FastReport.Export.OoXML;
using FastReport.Export.Pdf;
using FastReport.Forms;
using Newtonsoft.Json;
using SyraZo;
using SyraZo.Windows;
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PrintPlugin
{
    public class PrintPlugin
    {
        /// <summary>
        /// Replaced on every Execute call, so a designer or preview still open from an earlier job
        /// sends its scripts through the most recent job's callback.
        /// </summary>
        private Func<object, Task<object>> func = null;
        /// <summary>
        /// Holds the splash of the latest Design call, which HideSplashScreen hides and later
        /// removes as a message filter.
        /// </summary>
        private SplashForm splashForm = null;
        /// <summary>
        /// Runs PrintInit.Init and returns an empty string; the argument is not read.
        /// </summary>
        public async Task<object> Init(dynamic p)
        {
            PrintInit.Init();
            return "";
        }

        /// <summary>
        /// Returns an empty string for every job, including a null job or an unknown OpType, which
        /// do nothing.
        /// </summary>
        public async Task<object> Execute(dynamic p)
        {
            // Sets the protocol for the whole process before any report work starts.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            string data = (string)p.data;
            func = p.callback;
            // A JSON literal null gives a null job, and the branches below are then skipped.
            var ptdata = JsonConvert.DeserializeObject<PrintData>(data);
            if (ptdata != null)
            {
                // OpType is matched by ordinal, case-sensitive comparison, so "design" matches no
                // branch.
                if (string.Equals(ptdata.OpType, "Design"))// 设计器
                {
                    // PreviewSettings is global FastReport configuration, so this choice also
                    // applies to any preview opened later. The Edit button is added only when
                    // CanPreviewEdit is exactly "Y".
                    if (ptdata.CanPreviewEdit != "Y")
                    {
                        FastReport.Utils.Config.PreviewSettings.Buttons = FastReport.PreviewButtons.Print | FastReport.PreviewButtons.Open | FastReport.PreviewButtons.Save | FastReport.PreviewButtons.Email | FastReport.PreviewButtons.Find | FastReport.PreviewButtons.Zoom | FastReport.PreviewButtons.Outline | FastReport.PreviewButtons.PageSetup | FastReport.PreviewButtons.Navigator | FastReport.PreviewButtons.Close;
                    }
                    else
                    {
                        FastReport.Utils.Config.PreviewSettings.Buttons = FastReport.PreviewButtons.Print | FastReport.PreviewButtons.Open | FastReport.PreviewButtons.Save | FastReport.PreviewButtons.Email | FastReport.PreviewButtons.Find | FastReport.PreviewButtons.Zoom | FastReport.PreviewButtons.Outline | FastReport.PreviewButtons.PageSetup | FastReport.PreviewButtons.Navigator | FastReport.PreviewButtons.Close | FastReport.PreviewButtons.Edit;
                    }
                    // The callback given to NewPrinter reports success and then calls Finish
                    // through CallPrintSuccess.
                    var printer = PushPrinter.NewPrinter((report) =>
                    {
                        CallPrintSuccess(ptdata);
                    });
                    printer.InitDesign(ptdata.ReportName, ptdata.FrxVal, ptdata.FrxData, ptdata.RelationVal);
                    // The splash is registered as a message filter before it is shown.
                    // HideSplashScreen is subscribed before the designer is built, so the first
                    // DesignerLoaded event hides the splash.
                    splashForm = new SplashForm();
                    Application.AddMessageFilter(splashForm);
                    splashForm.Show();
                    FastReport.Utils.Config.DesignerSettings.DesignerLoaded += HideSplashScreen;
                    var designer = new PushDesignForm();
                    designer.Init(printer.Report, ptdata, func);
                    // The designer is shown non-modally, so cleanup happens here when it closes
                    // rather than when Execute returns.
                    designer.FormClosed += new FormClosedEventHandler((sender, e) =>
                    {
                        printer?.Dispose();
                        Finish(ptdata);
                    });
                    designer.Show();
                }
                else if(string.Equals(ptdata.OpType, "Preview"))//预览
                {
                    if (ptdata.CanPreviewEdit != "Y")
                    {
                        FastReport.Utils.Config.PreviewSettings.Buttons = FastReport.PreviewButtons.Print | FastReport.PreviewButtons.Open | FastReport.PreviewButtons.Save | FastReport.PreviewButtons.Email | FastReport.PreviewButtons.Find | FastReport.PreviewButtons.Zoom | FastReport.PreviewButtons.Outline | FastReport.PreviewButtons.PageSetup | FastReport.PreviewButtons.Navigator | FastReport.PreviewButtons.Close;
                    }
                    else
                    {
                        FastReport.Utils.Config.PreviewSettings.Buttons = FastReport.PreviewButtons.Print | FastReport.PreviewButtons.Open | FastReport.PreviewButtons.Save | FastReport.PreviewButtons.Email | FastReport.PreviewButtons.Find | FastReport.PreviewButtons.Zoom | FastReport.PreviewButtons.Outline | FastReport.PreviewButtons.PageSetup | FastReport.PreviewButtons.Navigator | FastReport.PreviewButtons.Close | FastReport.PreviewButtons.Edit;
                    }
                    // An empty callback is used here because success is reported from the OnPrint
                    // handler below.
                    var printer = PushPrinter.NewPrinter((report) =>
                    {
                    });
                    printer.InitDesign(ptdata.ReportName, ptdata.FrxVal, ptdata.FrxData, ptdata.RelationVal);
                    // Makes the print dialog appear when printing is started from the preview.
                    printer.Report.PrintSettings.ShowDialog = true;
                    try
                    {
                        // Any failure in the watermark setup is swallowed and the preview
                        // continues. For example, null WatermarkImage bytes make the MemoryStream
                        // constructor throw, and the watermark is then skipped.
                        if (ptdata.Watermark == "Y")
                        {
                            using (MemoryStream ms = new MemoryStream(ptdata.WatermarkImage))
                            {
                                foreach (FastReport.ReportPage page in printer.Report.Pages)
                                {
                                    // Image.FromStream reads the stream, so it is rewound before
                                    // each page builds its own Image from the same bytes.
                                    ms.Position = 0;
                                    page.Watermark.Enabled = true;
                                    page.Watermark.ImageSize = FastReport.WatermarkImageSize.Repeat;
                                    // Each page gets a tiled (Repeat) image at transparency 0.8.
                                    page.Watermark.ImageTransparency = 0.8f;
                                    page.Watermark.Image = System.Drawing.Image.FromStream(ms);
                                }
                            }
                        }
                    }
                    catch { }
                    printer.Report.Prepare();
                    // Passing false shows the preview non-modally, so the window handlers below
                    // are attached after it is already on screen.
                    printer.Report.ShowPrepared(false);
                    ((ContainerControl)printer.Report.Preview).ParentForm.MaximizeBox = true;
                    ((ContainerControl)printer.Report.Preview).ParentForm.FormClosed += new FormClosedEventHandler((sender, e) =>
                    {
                        printer?.Dispose();
                        Finish(ptdata);
                    });
                    printer.Report.Preview.OnPrint += new EventHandler<FastReport.Preview.PreviewControl.PrintEventArgs>((sender, e) =>
                    {
                        // Success is reported only when Print returns true. isFinish is false
                        // because the preview stays open, and Finish runs later when the window
                        // closes.
                        if(e.Preview.Print())
                        {
                            CallPrintSuccess(ptdata, false);
                        }
                    });
                }
                else if (string.Equals(ptdata.OpType, "Print"))// 直接打印
                {
                    // The using block disposes the printer as soon as ExecPrint returns.
                    using (var printer = PushPrinter.NewPrinter((report) =>
                    {
                        CallPrintSuccess(ptdata);
                    }))
                    {
                        // The job goes to the default printer that ToRequest chooses, with no
                        // dialog shown.
                        printer.ShowDialog = false;
                        var request = ToRequest(ptdata);
                        printer.ExecPrint(request);
                    }
                }
                else if (string.Equals(ptdata.OpType, "DialogPrint"))//弹出对话框打印
                {
                    using (var printer = PushPrinter.NewPrinter((report) =>
                    {
                        CallPrintSuccess(ptdata);
                    }))
                    {
                        // Same as Print, except a print dialog is requested first.
                        printer.ShowDialog = true;
                        var request = ToRequest(ptdata);
                        printer.ExecPrint(request);
                    }
                }
                else if (string.Equals(ptdata.OpType, "ExportPDF"))//导出PDF文件
                {
                    // The export branches pass an empty callback, and neither reports success nor
                    // calls Finish.
                    using (var printer = PushPrinter.NewPrinter((report) =>
                    {
                    }))
                    {
                        printer.InitDesign(ptdata.ReportName, ptdata.FrxVal, ptdata.FrxData, ptdata.RelationVal);
                        try
                        {
                            if (ptdata.Watermark == "Y")
                            {
                                using (MemoryStream ms = new MemoryStream(ptdata.WatermarkImage))
                                {
                                    foreach (FastReport.ReportPage page in printer.Report.Pages)
                                    {
                                        ms.Position = 0;
                                        page.Watermark.Enabled = true;
                                        page.Watermark.ImageSize = FastReport.WatermarkImageSize.Repeat;
                                        page.Watermark.ImageTransparency = 0.8f;
                                        page.Watermark.Image = System.Drawing.Image.FromStream(ms);
                                    }
                                }
                            }
                        }
                        catch { }
                        printer.Report.Prepare();
                        // Adds the extension when it is missing, matched without regard to case.
                        // For example, "Invoice" becomes "Invoice.pdf", and "A.PDF" is kept as it
                        // is.
                        if (!(ptdata.ReportName.ToLower().EndsWith(".pdf"))) ptdata.ReportName = ptdata.ReportName + ".pdf";
                        using (PDFExport export = new PDFExport())
                        {
                            // Throws UnauthorizedAccessException when the name would resolve
                            // outside savePath. Nothing is exported in that case, and the
                            // exception leaves Execute.
                            string file = CombineSavePath((string)p.savePath, ptdata.ReportName);
                            if (File.Exists(file))
                            {
                                // Any existing file is deleted first, so the export writes a fresh
                                // file.
                                File.Delete(file);
                            }
                            // Embeds the fonts used in the PDF, so the file does not need them
                            // installed where it is opened.
                            export.EmbeddingFonts = true;
                            printer.Report.Export(export, file);
                            ShowDownloadItem(file);
                        }
                    }
                }
                else if (string.Equals(ptdata.OpType, "ExportExcel"))//导出Excel文件
                {
                    using (var printer = PushPrinter.NewPrinter((report) =>
                    {
                    }))
                    {
                        printer.InitDesign(ptdata.ReportName, ptdata.FrxVal, ptdata.FrxData, ptdata.RelationVal);
                        try
                        {
                            if (ptdata.Watermark == "Y")
                            {
                                using (MemoryStream ms = new MemoryStream(ptdata.WatermarkImage))
                                {
                                    foreach (FastReport.ReportPage page in printer.Report.Pages)
                                    {
                                        ms.Position = 0;
                                        page.Watermark.Enabled = true;
                                        page.Watermark.ImageSize = FastReport.WatermarkImageSize.Repeat;
                                        page.Watermark.ImageTransparency = 0.8f;
                                        page.Watermark.Image = System.Drawing.Image.FromStream(ms);
                                    }
                                }
                            }
                        }
                        catch { }
                        printer.Report.Prepare();
                        // Keeps a name already ending in .xlsx or .xls, ignoring case, and
                        // otherwise appends ".xlsx". For example, "Sales" becomes "Sales.xlsx".
                        if (!(ptdata.ReportName.ToLower().EndsWith(".xlsx") || ptdata.ReportName.ToLower().EndsWith(".xls"))) ptdata.ReportName = ptdata.ReportName + ".xlsx";
                        using (Excel2007Export export = new Excel2007Export())
                        {
                            string file = CombineSavePath((string)p.savePath, ptdata.ReportName);
                            if (File.Exists(file))
                            {
                                File.Delete(file);
                            }
                            printer.Report.Export(export, file);
                            ShowDownloadItem(file);
                        }
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Builds the full path and checks it against the save folder after both are made absolute.
        /// For example, savePath "C:\out" and name "..\x.pdf" resolve to "C:\x.pdf", which does not
        /// start with "C:\out\", so it throws. A rooted name is also rejected, because Path.Combine
        /// returns it unchanged. An empty savePath uses the current directory as the root.
        /// </summary>
        private static string CombineSavePath(string savePath, string fileName)
        {
            string file = Path.Combine(savePath, fileName);
            string root = Path.GetFullPath(string.IsNullOrEmpty(savePath) ? "." : savePath);
            // The trailing separator stops a sibling folder such as "C:\output" from passing as a
            // child of "C:\out".
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) root += Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(file).StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("The report file must be located inside the save folder.");
            }
            return file;
        }
        private void ShowDownloadItem(string fullPath)
        {
            // The path is JSON-serialized so it becomes a quoted, escaped script string literal.
            // The call is made only if the export actually produced the file.
            if (File.Exists(fullPath)) func("electron.showDownloadItem(" + JsonConvert.SerializeObject(fullPath) + ")");
        }
        private void CallPrint(PrintData data)
        {
            if (!string.IsNullOrWhiteSpace(data.PrintCallback)) func("window[" + JsonConvert.SerializeObject(data.PrintCallback) + "]()");
        }
        /// <summary>
        /// Calls window[PrintSuccessCallback](TaskID) only when both values are non-blank. Finish
        /// runs unless isFinish is false, which the preview passes because its window stays open.
        /// </summary>
        private void CallPrintSuccess(PrintData data, bool isFinish = true)
        {
            if (!string.IsNullOrWhiteSpace(data.PrintSuccessCallback) && !string.IsNullOrWhiteSpace(data.TaskID))
            {
                func("window[" + JsonConvert.SerializeObject(data.PrintSuccessCallback) + "](" + JsonConvert.SerializeObject(data.TaskID) + ")");
            }
            if (isFinish) Finish(data);
        }
        /// <summary>
        /// Copies the job into a PushPrintRequest. The printer is always the system default, taken
        /// from a new PrintDocument's PrinterSettings.
        /// </summary>
        private PushPrintRequest ToRequest(PrintData data)
        {
            var d = new PushPrintRequest();
            d.TaskID = data.TaskID;
            d.Printer = new PrintDocument().PrinterSettings.PrinterName;
            d.ReportName = data.ReportName;
            d.PntMode = data.PntMode;
            d.FpxVal = data.FpxVal;
            d.FrxData = data.FrxData;
            d.FrxVal = data.FrxVal;
            d.Watermark = data.Watermark;
            d.WatermarkImage = data.WatermarkImage;
            return d;
        }

        /// <summary>
        /// Removes each of the three named window callbacks whose name is non-blank. Names are
        /// JSON-quoted so any characters in them stay inside the script string.
        /// </summary>
        private void Finish(PrintData data)
        {
            if (!string.IsNullOrWhiteSpace(data.SaveCallback))
            {
                func("delete window[" + JsonConvert.SerializeObject(data.SaveCallback) + "]");
            }
            if (!string.IsNullOrWhiteSpace(data.PrintCallback))
            {
                func("delete window[" + JsonConvert.SerializeObject(data.PrintCallback) + "]");
            }
            if (!string.IsNullOrWhiteSpace(data.PrintSuccessCallback))
            {
                func("delete window[" + JsonConvert.SerializeObject(data.PrintSuccessCallback) + "]");
            }
        }
        private void HideSplashScreen(object sender, EventArgs e)
        {
            // Unsubscribes first, so this runs once per subscription; DesignerLoaded is a static
            // event and would otherwise fire for later designers as well.
            FastReport.Utils.Config.DesignerSettings.DesignerLoaded -= HideSplashScreen;
            splashForm.Hide();
            // This is a Windows Forms timer, so Tick runs on the UI thread. It stops itself on the
            // first tick, which removes the message filter about 500 ms after the splash is
            // hidden.
            Timer t = new Timer();
            t.Interval = 500;
            t.Tick += (sender_, e_) =>
            {
                t.Stop();
                Application.RemoveMessageFilter(splashForm);
            };
            t.Start();
        }
    }
}
