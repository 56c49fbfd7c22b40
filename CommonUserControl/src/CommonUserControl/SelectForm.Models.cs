/*
 * Private data classes nested in SelectForm, each deriving from Model, for the form's
 * camera-related selections: lines, organizations, sorting codes and camera on-screen-display
 * settings. OrgCode and PdaUser add no members of their own. OsdData keeps every OSD setting as a
 * string, including the address, port and coordinates.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json;
using common;
using System.Runtime.Remoting.Messaging;
using Global;
using NORRAREL.Automation.Model;

namespace CommonUserControl
{
    public partial class SelectForm : common.Theme.ThemeForm
    {
         #region 摄像头

        private partial class Line : Model
        {
            /// <summary>
            /// Type has no storage of its own: the getter returns lineNote and the setter writes
            /// it, so setting either one changes what the other reads.
            /// </summary>
            public string Type
            {
                get
                {
                    return lineNote;
                }
                set
                {
                    lineNote = value;
                }
            }
        }

        /// <summary>
        /// 组织机构
        /// </summary>
        private class OrgCode : Model
        {
        }

        /// <summary>
        /// 分拣码
        /// </summary>
        private class PdaUser : Model
        {
        }

        /// <summary>
        /// 摄像头OSD配置信息
        /// </summary>
        private partial class OsdData : Model
        {
            /// <summary>
            /// 机构名称
            /// </summary>
            public string cameraOrgName { get; set; }

            /// <summary>
            /// 摄像头IP地址
            /// </summary>
            public string ip { get; set; }

            /// <summary>
            /// 摄像头端口号
            /// </summary>
            public string port { get; set; }

            /// <summary>
            /// X坐标位置
            /// </summary>
            public string x { get; set; }

            /// <summary>
            /// Y坐标位置
            /// </summary>
            public string y { get; set; }

            /// <summary>
            /// Like port, x and y, this is held as a string, so any code that needs a number must
            /// convert it.
            /// </summary>
            public string tunnelOrder { get; set; }
        }

        #endregion
    }
}
