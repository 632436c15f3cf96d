/*
 * Provides a borderless progress form, centered on screen, that shows a percentage bar and a line
 * of text. Callers reach it through the static Instance property, which creates and shows a new
 * form whenever none exists or the last one was disposed. Callers set NotifyText before Value, so
 * each progress update repaints the bar and the label together. Destroy closes the shared form and
 * clears the reference.
 */
using ICSharpCode.Core;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;
using Zenrolor.Gui;
using System;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Sys
{
    public class FrmNotify : System.Windows.Forms.Form
    {
        private string _notifyText;
        private int _value;
        private static FrmNotify _instance;
        private ProgressBar pbInfor;
        private Label labInfor;
        private System.ComponentModel.IContainer components = null;

        private FrmNotify()
        {
            InitializeComponent();
            _value = 0;
        }

        public string NotifyText
        {
            get { return _notifyText; }
            set { _notifyText = value; }
        }

        public int Value
        {
            get { return _value; }
            // Values above 100 are clamped to 100, the bar's default maximum, so 130 shows as a
            // full bar. Every assignment repaints using the current NotifyText.
            set
            {
                if (value > 100)
                {
                    value = 100;
                }
                _value = value;
                this.SetProgressBar(_value, this._notifyText);
            }
        }



        /// <summary>
        /// 设值进度和显示的信息
        /// </summary>
        /// <param name="value"></param>
        /// <param name="strInfor"></param>
        public void SetProgressBar(int value, string strInfor)
        {
            labInfor.Text = strInfor;
            pbInfor.Value = value;
            // Refresh forces an immediate repaint, so the text updates even while the calling code
            // keeps the UI thread busy.
            labInfor.Refresh();
        }

        public static FrmNotify Instance
        {
            get
            {
                // Checking IsDisposed as well as null lets a closed form be replaced on the next
                // access instead of returning a disposed instance.
                if (_instance == null || _instance.IsDisposed)
                {
                    _instance = new FrmNotify();
                    _instance.Show();
                }
                return _instance;
            }
        }

        public void Destroy()
        {
            if (_instance != null && !_instance.IsDisposed)
            {
                _instance.Close();
                _instance = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pbInfor = new System.Windows.Forms.ProgressBar();
            this.labInfor = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pbInfor
            // 
            this.pbInfor.Location = new System.Drawing.Point(7, 29);
            this.pbInfor.Name = "pbInfor";
            this.pbInfor.Size = new System.Drawing.Size(295, 20);
            this.pbInfor.TabIndex = 0;
            // 
            // labInfor
            // 
            this.labInfor.AutoSize = true;
            this.labInfor.Location = new System.Drawing.Point(11, 11);
            this.labInfor.Name = "labInfor";
            this.labInfor.Size = new System.Drawing.Size(53, 12);
            this.labInfor.TabIndex = 1;
            this.labInfor.Text = "lblInfor";
            // 
            // FrmNotify
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(312, 59);
            this.Controls.Add(this.labInfor);
            this.Controls.Add(this.pbInfor);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Location = new System.Drawing.Point(60, 300);
            this.Name = "FrmNotify";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmWaiting";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

}
