// Stand-in for FastReport .NET: the report designer. It edits nothing: Designer is a blank control holding the report,
// DesignerForm a blank window around it that announces itself loaded; cmdSave runs its CustomAction when invoked.
using System;
using System.Windows.Forms;
using FastReport.Utils;

namespace FastReport.Design
{
    public class Designer : UserControl
    {
        public Report Report { get; set; }

        public bool AskSave { get; set; } = true;

        public DesignerCommand cmdSave { get; } = new DesignerCommand();

        public void RefreshLayout()
        {
        }
    }

    public class DesignerCommand
    {
        /// <summary>False: nothing is ever changed in the stand-in designer.</summary>
        public bool Enabled { get; set; }

        public event EventHandler CustomAction;

        public void Invoke()
        {
            CustomAction?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace FastReport.Design.StandardDesigner
{
    public class DesignerForm : Form
    {
        public DesignerForm()
        {
            Designer = new FastReport.Design.Designer { Dock = DockStyle.Fill };
            Controls.Add(Designer);
        }

        public FastReport.Design.Designer Designer { get; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Config.DesignerSettings.OnDesignerLoaded(Designer);
        }
    }
}
