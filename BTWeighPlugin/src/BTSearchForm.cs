/*
 * Shows the devices that the shared HCBleBluetooth watcher discovers as a selectable list, so the
 * user can pick the weighing device. BTWeighForm forwards each discovered device to SetDevices,
 * which adds a row only the first time a given short address is seen. The start and stop buttons
 * control the watcher. OK records the chosen entry in the public device field and sets
 * DialogResult. Closing the dialog by any route also stops the watcher.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BTWeighPlugin
{
    public partial class BTSearchForm : Form
    {

        private HCBleBluetooth bleBluetooth;
        public BluetoothDeviceAddr device;
        /// <summary>
        /// Keyed by the short address, which is also the value in grid column 0, so the selected
        /// row can be mapped back to its full entry.
        /// </summary>
        Dictionary<String, BluetoothDeviceAddr> hashMap = new Dictionary<string, BluetoothDeviceAddr>();

        public BTSearchForm(HCBleBluetooth bleBluetooth)
        {
            InitializeComponent();
            this.bleBluetooth = bleBluetooth;
            devicegrid.Columns.Add("MacAddr","Mac地址");
            devicegrid.Columns[0].Width = 130;
            devicegrid.Columns.Add("Name","名称");
            devicegrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            devicegrid.MultiSelect = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            bleBluetooth.StopBleDeviceWatcher();
            base.OnClosed(e);
        }

        public void SetDevices(String name, String mac)
        {
            String shortMac = GetShortMac(mac);
            if (!hashMap.ContainsKey(shortMac))
            {
                hashMap.Add(shortMac, BluetoothDeviceAddr.Build(name,shortMac,mac));
                devicegrid.Rows.Add(new Object[] { shortMac, name });
            }
        }

        private String GetShortMac(String mac)
        {
            // Keeps the last 17 characters, the length of six two-digit hex pairs with five
            // separators. The mac string must be at least 17 characters long, or Substring throws
            // ArgumentOutOfRangeException.
            return mac.Substring(mac.Length - 17, 17);
        }

        private void startsearch_Click(object sender, EventArgs e)
        {
            bleBluetooth.StartBleDeviceWatcher();
        }

        private void stopsearch_Click(object sender, EventArgs e)
        {
            bleBluetooth.StopBleDeviceWatcher();
            
        }

        private void okbtn_Click(object sender, EventArgs e)
        {
            DataGridViewSelectedRowCollection coll = devicegrid.SelectedRows;
            if (coll.Count == 0)
            {
                MessageBox.Show("请选择蓝牙");
                return;
            }
            // The cell value is the same string used as the dictionary key, and rows are only
            // added together with their entry, so this lookup finds it.
            string addr = (string)coll[0].Cells[0].Value;
            device = hashMap[addr];
            bleBluetooth.StopBleDeviceWatcher();
            // Setting DialogResult ends the modal dialog, which then runs OnClosed and stops the
            // watcher a second time.
            this.DialogResult = DialogResult.OK;
        }
    }
}
