using System.Windows.Forms;

namespace Push.Export
{
    /// <summary>
    /// SQL Server 连接设置: OK keeps the values typed in.
    /// </summary>
    public partial class MsSqlConnForm : Form
    {
        public MsSqlConnForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Get builds a new MsSqlSetInfo from the four boxes on every call, so changing it leaves
        /// the form untouched; set needs a non-null value and fills all four boxes.
        /// </summary>
        public MsSqlSetInfo SetInfo
        {
            get
            {
                return new MsSqlSetInfo
                {
                    DbServer = txtDbServer.Text,
                    DbUser = txtDbUser.Text,
                    DbPassword = txtDbPassword.Text,
                    DbPath = txtDbPath.Text
                };
            }
            set
            {
                txtDbServer.Text = value.DbServer;
                txtDbUser.Text = value.DbUser;
                txtDbPassword.Text = value.DbPassword;
                txtDbPath.Text = value.DbPath;
            }
        }
    }
}
