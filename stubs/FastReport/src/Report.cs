// Stand-in for FastReport .NET: Report keeps its template text as loaded, the data registered on it and the objects
// the template names; Prepare lays the registered values out as pages of text lines ("Source.Column=value", one line
// per field); print, export and preview hand those lines on unchanged.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using FastReport.Data;
using FastReport.Preview;
using FastReport.Utils;

namespace FastReport
{
    public class Report : Base, IDisposable
    {
        private XDocument template;
        private string templateText;
        private string loadedScriptText = string.Empty;

        public Report()
        {
            Report = this;
        }

        public string FileName { get; set; }

        public string ScriptText { get; set; } = string.Empty;

        public Dictionary Dictionary { get; } = new Dictionary();

        public PageCollection Pages { get; } = new PageCollection();

        public PreparedPages PreparedPages { get; private set; }

        public PrintSettings PrintSettings { get; } = new PrintSettings();

        public PreviewControl Preview { get; set; }

        /// <summary>Every object of the report: its pages and what they hold.</summary>
        public ObjectCollection AllObjects
        {
            get
            {
                var all = new ObjectCollection();
                foreach (var page in Pages)
                {
                    all.Add(page);
                    foreach (var obj in page.Objects) all.Add(obj);
                }
                return all;
            }
        }

        #region template
        public static Report FromString(string s)
        {
            var report = new Report();
            report.LoadFromString(s);
            return report;
        }

        public void Load(string fileName)
        {
            LoadFromString(File.ReadAllText(fileName, Encoding.UTF8));
            FileName = fileName;
        }

        public void Load(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
                LoadFromString(reader.ReadToEnd());
        }

        public void LoadFromString(string s)
        {
            template = XDocument.Parse(s.TrimStart('\uFEFF'), LoadOptions.PreserveWhitespace);
            templateText = s;
            Pages.Clear();
            Dictionary.DataSources.Clear();
            Dictionary.Relations.Clear();
            PreparedPages = null;

            var root = template.Root;
            var script = root.Element("ScriptText");
            ScriptText = loadedScriptText = script != null ? script.Value : string.Empty;
            var dictionary = root.Element("Dictionary");
            if (dictionary != null)
            {
                foreach (var el in dictionary.Descendants().Where(e => e.Name.LocalName.EndsWith("DataSource")))
                {
                    var reference = (string)el.Attribute("ReferenceName") ?? (string)el.Attribute("Name");
                    Dictionary.DataSources.Add(new TableDataSource
                    {
                        Name = (string)el.Attribute("Name"),
                        ReferenceName = reference.Substring(reference.LastIndexOf('.') + 1),
                        Enabled = !string.Equals((string)el.Attribute("Enabled"), "false", StringComparison.OrdinalIgnoreCase),
                        Report = this
                    });
                }
            }
            foreach (var pageEl in root.Elements("ReportPage"))
            {
                var page = new ReportPage { Name = (string)pageEl.Attribute("Name"), Report = this };
                foreach (var el in pageEl.Descendants().Where(e => e.Attribute("Name") != null))
                {
                    Base obj;
                    if (el.Name.LocalName == "DataBand")
                        obj = new DataBand { DataSourceName = (string)el.Attribute("DataSource") };
                    else
                        obj = new TemplateObject { ElementName = el.Name.LocalName };
                    obj.Name = (string)el.Attribute("Name");
                    obj.Report = this;
                    page.Objects.Add(obj);
                }
                Pages.Add(page);
            }
        }

        /// <summary>The template as loaded; a changed script text is written back into it.</summary>
        public string SaveToString()
        {
            // Only a changed script text is written back here; other changes such as RemoveChild
            // are not saved, while FastReport saves the report's current objects.
            if (template == null)
                template = new XDocument(new XElement("Report", new XElement("Dictionary")));
            else if (ScriptText == loadedScriptText)
                return templateText;
            var root = template.Root;
            var script = root.Element("ScriptText");
            if (script == null) root.AddFirst(script = new XElement("ScriptText"));
            script.Value = ScriptText ?? string.Empty;
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" + template.ToString(SaveOptions.DisableFormatting);
        }

        public string SaveToStringBase64()
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(SaveToString()));
        }

        public void RemoveChild(Base child)
        {
            var source = child as DataSourceBase;
            if (source != null) Dictionary.DataSources.Remove(source);
            var page = child as ReportPage;
            if (page != null) Pages.Remove(page);
        }
        #endregion

        #region data
        /// <summary>Registers each table of the set as a data source named after the table; a source the template
        /// already declares for that table takes the data and keeps its Enabled state, a new one starts disabled.</summary>
        public void RegisterData(DataSet data)
        {
            foreach (DataTable table in data.Tables)
            {
                var source = Dictionary.DataSources.FirstOrDefault(s => s.Name == table.TableName || s.ReferenceName == table.TableName);
                if (source == null)
                {
                    source = new TableDataSource { Name = table.TableName, ReferenceName = table.TableName, Report = this };
                    Dictionary.DataSources.Add(source);
                }
                source.Table = table;
            }
        }

        public DataSourceBase GetDataSource(string alias)
        {
            return Dictionary.DataSources.FindByName(alias);
        }
        #endregion

        #region prepare
        public bool Prepare()
        {
            PreparePhase1();
            PreparePhase2();
            // This stub always returns true, while FastReport returns false when preparation is
            // aborted, for example when a dialog page is cancelled.
            return true;
        }

        /// <summary>Builds one prepared page per template page (one page if the template has none): the sources the
        /// page's data bands are bound to, and on the first page every other enabled source, one line per field.</summary>
        public void PreparePhase1()
        {
            var prepared = new PreparedPages();
            var bound = new HashSet<DataSourceBase>();
            var pageSources = new List<List<DataSourceBase>>();
            foreach (var page in Pages)
            {
                var sources = new List<DataSourceBase>();
                foreach (var band in page.Objects.OfType<DataBand>())
                {
                    var source = band.DataSource ?? (band.DataSourceName != null ? Dictionary.DataSources.FindByName(band.DataSourceName) : null);
                    if (source != null && bound.Add(source)) sources.Add(source);
                }
                pageSources.Add(sources);
            }
            if (pageSources.Count == 0) pageSources.Add(new List<DataSourceBase>());
            pageSources[0].AddRange(Dictionary.DataSources.Where(s => s.Enabled && !bound.Contains(s)));

            foreach (var sources in pageSources)
            {
                var lines = new List<string>();
                foreach (var source in sources)
                {
                    if (source.Table == null) continue;
                    foreach (DataRow row in source.Table.Rows)
                    {
                        if (row.RowState == DataRowState.Deleted) continue;
                        foreach (DataColumn column in source.Table.Columns)
                            lines.Add(source.Name + "." + column.ColumnName + "=" + FormatValue(row[column]));
                    }
                }
                prepared.Pages.Add(lines);
            }
            PreparedPages = prepared;
        }

        public void PreparePhase2()
        {
        }

        private static string FormatValue(object value)
        {
            if (value == null || value == DBNull.Value) return string.Empty;
            var bytes = value as byte[];
            if (bytes != null) return Convert.ToBase64String(bytes);
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            var text = Convert.ToString(value, CultureInfo.InvariantCulture);
            return text.Replace("\r", "\\r").Replace("\n", "\\n");
        }

        public void SavePrepared(Stream stream)
        {
            PreparedPages.Write(stream, null);
        }

        public void LoadPrepared(Stream stream)
        {
            PreparedPages = PreparedPages.Read(stream);
        }
        #endregion

        #region print, preview, design, export
        public void Print()
        {
            if (Prepare()) PrintPrepared();
        }

        /// <summary>Sends the prepared pages in the print range to the printer named in PrintSettings: the spool folder
        /// FASTREPORT_PRINT_DIR (else the temp folder's FastReportPrint), one sub-folder per printer, one text file per
        /// job. Raises the progress events and ReportPrinted as the engine does. No print dialog is shown.</summary>
        public void PrintPrepared()
        {
            var pages = PrintSettings.SelectPages(PreparedPages.Count);
            var settings = Config.ReportSettings;
            settings.OnStartProgress(this);
            var folder = Environment.GetEnvironmentVariable("FASTREPORT_PRINT_DIR");
            if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Path.GetTempPath(), "FastReportPrint");
            folder = Path.Combine(folder, SafeName(string.IsNullOrEmpty(PrintSettings.Printer) ? "default" : PrintSettings.Printer));
            Directory.CreateDirectory(folder);
            var job = !string.IsNullOrEmpty(FileName) ? Path.GetFileNameWithoutExtension(FileName) : (Name ?? "report");
            var file = Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "-" + SafeName(job) + ".txt");
            var copies = new List<int>();
            for (int c = 0; c < Math.Max(1, PrintSettings.Copies); c++) copies.AddRange(pages);
            using (var stream = new FileStream(file, FileMode.CreateNew))
            {
                PreparedPages.Write(stream, copies, (n, total) => settings.OnProgress(this, "Printing page " + n, n, total));
            }
            settings.OnFinishProgress(this);
            settings.OnReportPrinted(this);
        }

        private static string SafeName(string name)
        {
            foreach (var c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            return name;
        }

        /// <summary>Shows the prepared lines in a preview window (modal or not).</summary>
        public void ShowPrepared(bool modal)
        {
            if (Preview == null) Preview = new PreviewControl();
            Preview.Report = this;
            var form = new Form { Text = FileName ?? Name ?? string.Empty, ShowInTaskbar = Config.PreviewSettings.ShowInTaskbar, Width = 800, Height = 600 };
            Preview.Dock = DockStyle.Fill;
            form.Controls.Add(Preview);
            if (modal) form.ShowDialog();
            else form.Show();
        }

        /// <summary>The designer is not part of the stand-in: opens nothing and returns.</summary>
        public bool Design(bool modal)
        {
            return false;
        }

        public void Export(Export.ExportBase export, string fileName)
        {
            using (var stream = new FileStream(fileName, FileMode.Create))
                export.Export(this, stream);
        }
        #endregion

        public override void Dispose()
        {
            if (Preview != null) Preview.Dispose();
        }
    }
}
