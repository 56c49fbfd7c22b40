using System.Windows.Forms;

namespace Push.Export
{
    /// <summary>
    /// Excel 导出设置: OK keeps the values typed in.
    /// </summary>
    public partial class ExcelForm : Form
    {
        public ExcelForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each get builds a new ExcelSetInfo from the text box, so editing it leaves the form
        /// unchanged; set needs a non-null value.
        /// </summary>
        public ExcelSetInfo SetInfo
        {
            get
            {
                return new ExcelSetInfo
                {
                    Path = txtPath.Text
                };
            }
            set
            {
                txtPath.Text = value.Path;
            }
        }
    }
}
