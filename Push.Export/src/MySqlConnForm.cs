using System.Windows.Forms;

namespace Push.Export
{
    /// <summary>
    /// MySql 连接设置: OK keeps the values typed in.
    /// </summary>
    public partial class MySqlConnForm : Form
    {
        public MySqlConnForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Get builds a new MySqlSetInfo from the three boxes on each call; set needs a non-null
        /// value and fills all three boxes.
        /// </summary>
        public MySqlSetInfo SetInfo
        {
            get
            {
                return new MySqlSetInfo
                {
                    DbServer = txtDbServer.Text,
                    DbUser = txtDbUser.Text,
                    DbPassword = txtDbPassword.Text
                };
            }
            set
            {
                txtDbServer.Text = value.DbServer;
                txtDbUser.Text = value.DbUser;
                txtDbPassword.Text = value.DbPassword;
            }
        }
    }
}
