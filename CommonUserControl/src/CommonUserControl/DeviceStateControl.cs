using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BizEntity;

namespace CommonUserControl
{
    /// <summary>
    /// The devices' last reported state, once one came (null before).
    /// </summary>
    public class DeviceState
    {
        public Camera_State CameraState { get; set; }
    }

    /// <summary>
    /// The screens' device-state strip: one light per camera, per numbered item (scanner and the like)
    /// and per driver; green when the device is up, red when it is not.
    /// </summary>
    public class DeviceStateControl : UserControl
    {
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };
        private readonly List<Label> cameraLabels = new List<Label>();
        private readonly List<Label> itemLabels = new List<Label>();
        private readonly Dictionary<string, Label> driverLabels = new Dictionary<string, Label>();

        public DeviceStateControl()
        {
            Controls.Add(panel);
        }

        public DeviceState DeviceState { get; private set; }

        /// <summary>Each numbered item's state (1: up).</summary>
        public List<int> ListItemState { get; } = new List<int>();

        /// <summary>Shows each camera of the state the device service reported.</summary>
        public void RefreshState(Camera_State cameraState)
        {
            Run(() =>
            {
                DeviceState = new DeviceState { CameraState = cameraState };
                foreach (var label in cameraLabels)
                {
                    panel.Controls.Remove(label);
                }
                cameraLabels.Clear();
                var cams = cameraState.cameraState.camList ?? new List<Camera_State_Body>();
                for (int i = 0; i < cams.Count; i++)
                {
                    var label = Light(string.Format("设备{0}", i + 1), cams[i].camStatus == "1");
                    new ToolTip().SetToolTip(label, cams[i].camModel + " " + cams[i].camMac);
                    cameraLabels.Add(label);
                    panel.Controls.Add(label);
                    panel.Controls.SetChildIndex(label, i);
                }
            });
        }

        /// <summary>Sets item number index to state (1: up).</summary>
        public void UpdateSate(int state, int index)
        {
            Run(() =>
            {
                while (ListItemState.Count <= index)
                {
                    ListItemState.Add(0);
                    var label = Light(string.Format("{0}", ListItemState.Count), false);
                    itemLabels.Add(label);
                    panel.Controls.Add(label);
                }
                ListItemState[index] = state;
                itemLabels[index].BackColor = state == 1 ? Color.LimeGreen : Color.Red;
            });
        }

        /// <summary>Shows the driver by name, connected or not.</summary>
        public void AddOrUpdateDriver(string name, bool status)
        {
            Run(() =>
            {
                if (!driverLabels.TryGetValue(name, out var label))
                {
                    label = Light(name, status);
                    driverLabels[name] = label;
                    panel.Controls.Add(label);
                }
                label.BackColor = status ? Color.LimeGreen : Color.Red;
            });
        }

        private static Label Light(string text, bool up)
        {
            return new Label { Text = text, AutoSize = true, Padding = new Padding(4), Margin = new Padding(2), ForeColor = Color.White, BackColor = up ? Color.LimeGreen : Color.Red };
        }

        private void Run(MethodInvoker action)
        {
            if (InvokeRequired)
            {
                Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
