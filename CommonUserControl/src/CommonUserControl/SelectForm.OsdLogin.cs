/*
 * Adds camera supplier, camera code and login credential properties to the nested OsdData model,
 * each passing values straight to and from an existing field without checks or conversion.
 */
using System.IO.Compression;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using common;
using common.Theme;
using System.Net.NetworkInformation;

namespace CommonUserControl
{
    public partial class SelectForm : common.Theme.ThemeForm
    {
        private partial class OsdData : Model
        {
            /// <summary>
            /// Reads and writes cameraSupplierValue directly, so null or empty values are kept as
            /// given.
            /// </summary>
            public string cameraSupplier
            {
                get { return this.cameraSupplierValue; }
                set { this.cameraSupplierValue = value; }
            }
            public string cameraCode
            {
                get { return this.cameraCodeValue; }
                set { this.cameraCodeValue = value; }
            }
            /// <summary>
            /// 登录账号
            /// </summary>
            public string userName
            {
                // Shares extraTextThree, so any code reading or writing that field sees the login
                // account.
                get { return this.extraTextThree; }
                set { this.extraTextThree = value; }
            }
            /// <summary>
            /// 登录密码
            /// </summary>
            public string password
            {
                // The password is kept unchanged in extraTextFour, and writes through either name
                // affect the other.
                get { return this.extraTextFour; }
                set { this.extraTextFour = value; }
            }
        }
    }
}
