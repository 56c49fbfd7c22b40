/*
 * Dialog for editing the weighing settings. The constructor fills every field from the saved
 * config. The save button validates all position fields and writes a new config only if every one
 * is an integer.
 */
using System;
using System.Windows.Forms;
namespace BTWeighPlugin
{
    public partial class SettingForm : Form
    {
        public SettingForm()
        {
            InitializeComponent();
            InitData();
        }
        /// <summary>
        /// Numbers are shown as text through string concatenation. Text settings are copied as they
        /// are.
        /// </summary>
        private void InitData() 
        {
            WeighSettingData data = ManagerHelper.ReadConfig();
            StartCharBox.Text = data.StartChar;
            EndCharBox.Text = data.EndChar;
            NumStartBox.Text = data.NumStart + "";
            NumEndBox.Text = data.NumEnd + "";
            NumReverseBox.Checked = data.NumReverse;
            NumDotBox.Text = data.NumDot + "";
            NumPositiveBox.Text = data.NumPositive + "";
            PositiveCharBox.Text = data.PositiveChar;
            NumStableBox.Text = data.NumStable + "";
            StableCharBox.Text = data.StableChar;
            ItmNumStartBox.Text = data.ItmNumStart + "";
            ItmNumEndBox.Text = data.ItmNumEnd + "";
            ItmNumReverseBox.Checked = data.ItmNumReverse;
        }
        /// <summary>
        /// Starts from a fresh WeighSettingData, not the loaded one, so every value is taken from
        /// the form. All numeric fields are checked before anything is written. One non-integer
        /// shows a message, leaves the file unchanged and keeps the dialog open.
        /// </summary>
        private void okbtn_Click(object sender, EventArgs e)
        {
            WeighSettingData data= new WeighSettingData();
            bool noerror = true;
            data.StartChar = StartCharBox.Text;
            data.EndChar = EndCharBox.Text;
            if (CanParseInt(NumStartBox.Text)) data.NumStart = TryParseInt(NumStartBox.Text);
            else noerror = false;
            if (CanParseInt(NumEndBox.Text)) data.NumEnd = TryParseInt(NumEndBox.Text);
            else noerror = false;
            data.NumReverse = NumReverseBox.Checked;
            if (CanParseInt(NumDotBox.Text)) data.NumDot = TryParseInt(NumDotBox.Text);
            else noerror = false;
            if (CanParseInt(NumPositiveBox.Text)) data.NumPositive = TryParseInt(NumPositiveBox.Text);
            else noerror = false;
            data.PositiveChar= PositiveCharBox.Text;
            if (CanParseInt(NumStableBox.Text)) data.NumStable = TryParseInt(NumStableBox.Text);
            else noerror = false;
            data.StableChar= StableCharBox.Text;

            if (CanParseInt(ItmNumStartBox.Text)) data.ItmNumStart = TryParseInt(ItmNumStartBox.Text);
            else noerror = false;
            if (CanParseInt(ItmNumEndBox.Text)) data.ItmNumEnd = TryParseInt(ItmNumEndBox.Text);
            else noerror = false;
            data.ItmNumReverse = ItmNumReverseBox.Checked;
            if (!noerror)
            {
                 MessageBox.Show("请在位数项中输入数字!");
                 return;
            }
            else 
            {
                ManagerHelper.WriteConfig(data);
                // Setting DialogResult closes the dialog when it is shown modally and reports OK
                // to the caller.
                this.DialogResult = DialogResult.OK;
            }
        }

        bool CanParseInt(String txt) 
        {
            int num;
            return int.TryParse(txt, out num);
        }

        /// <summary>
        /// Only called after CanParseInt has succeeded on the same text, so the 0 fallback is not
        /// reached from okbtn_Click.
        /// </summary>
        int TryParseInt(String txt)
        {
            int num;
            if (int.TryParse(txt, out num))
            {
                return num;
            }
            else return 0;
        }
    }
}
