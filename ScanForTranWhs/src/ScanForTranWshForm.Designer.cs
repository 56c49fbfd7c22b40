using System;
using System.Windows.Forms;
using Camera;
using HttpTransport;
using LannoZo;

namespace ScanForTranWhs
{
    public class ScanForTranWshForm : Form, ICameraDisplay
    {
        private ScanForTranCore _tranWhsCore;
        private DWSCore _dwsCore;
        private HttpRequestCore httpRequestCore;
        private System.ComponentModel.IContainer components = null;
        private NorrarelWebView _webView { get; }
        private Button button1;
        private TextBox textBox1;
        
        public  ScanForTranWshForm(NorrarelWebView norrarelWebView)
        {
            this.InitializeComponent();
            Load += ScanForTranWshForm_Load;
            this._webView = norrarelWebView;
            _tranWhsCore = new ScanForTranCore();
            _tranWhsCore._deviceItemsCore= DeviceItemInject.BindDeviceItemCore(_webView);
            _webView.BindObj("obj_scanforTranWhs", _tranWhsCore);
           
            this._dwsCore = new DWSCore();
            this._webView.BindObj("obj_DWS_Core", (object)this._dwsCore);
            
            this.httpRequestCore = new HttpRequestCore();
            this._webView.BindObj("obj_HttpRequest_Core", (object)this.httpRequestCore);

            
        }

        private void ScanForTranWshForm_Load(object sender, EventArgs e)
        {
            _tranWhsCore.OnLoad();
            _webView.Dock = DockStyle.Fill;
            this.Controls.Add(_webView);
        }

        public void SetParam(LoginData_Return loginData)
        {
            _tranWhsCore.SetLoginData(loginData);
        }

        public bool SetConfigData(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            return _tranWhsCore.SetConfigData(stSoundPath, iSysType, strSystemType);
        }

        public void Display(System.Drawing.Image image)
        {
            try
            {
                _webView.SetNorrarelImage(image);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(580, 190);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(474, 192);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(100, 21);
            this.textBox1.TabIndex = 1;
            this.textBox1.Visible = false;
            // 
            // ScanForTranWshForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ScanForTranWshForm";
            this.Text = "Form1";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

      

    
        #endregion

        private void button1_Click(object sender, EventArgs e)
        {
            _tranWhsCore.CameraStateChangedEvent(new System.Collections.Generic.List<Camera.CameraState>()
            {
                new  Camera.CameraState()
                {
                    Alive = true,
                    CameraKey = Guid.NewGuid().ToString("N"),
                    CameraPtr = IntPtr.Zero,
                    CameraType = "1",
                    MacHigh = 0,
                    MacLow = 0
                },
                new  Camera.CameraState()
                {
                    Alive = true,
                    CameraKey = Guid.NewGuid().ToString("N"),
                    CameraPtr = IntPtr.Zero,
                    CameraType = "1",
                    MacHigh = 0,
                    MacLow = 0
                }
            });
            _tranWhsCore.ReceiveDataEvent(new Camera.Data() { CodeInfo = "R02TYT2819016315061" });
        }
    }
}
