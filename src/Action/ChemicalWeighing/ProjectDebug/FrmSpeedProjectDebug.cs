using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Basic;

namespace Zenrolor.Action.ChemicalWeighing.ProjectDebug
{
    /// <summary>
    /// 工程调试：速度设置，将设定速度写入PLC变量
    /// </summary>
    public class FrmSpeedProjectDebug : Form
    {
        private readonly Label lblPlcName = new Label();
        private readonly Label lblPlcValue = new Label();
        private readonly Label lblNewValue = new Label();
        private readonly TextBox txtValue = new TextBox();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        public FrmSpeedProjectDebug()
        {
            this.Text = "工程调试";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(320, 150);

            lblPlcName.Name = "lblPlcName";
            lblPlcName.SetBounds(20, 15, 280, 22);
            lblPlcValue.Name = "lblPlcValue";
            lblPlcValue.SetBounds(20, 42, 280, 22);
            lblNewValue.Name = "lblNewValue";
            lblNewValue.Text = "设定速度：";
            lblNewValue.SetBounds(20, 72, 80, 22);
            txtValue.Name = "txtValue";
            txtValue.SetBounds(100, 69, 120, 22);
            btnOK.Name = "btnOK";
            btnOK.Text = "确定";
            btnOK.SetBounds(120, 108, 80, 28);
            btnOK.Click += btnOK_Click;
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "取消";
            btnCancel.SetBounds(215, 108, 80, 28);
            btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[] { lblPlcName, lblPlcValue, lblNewValue, txtValue, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        /// <summary>
        /// 窗体标题
        /// </summary>
        public string FormText
        {
            set { this.Text = value; }
        }

        private string _plcName;
        /// <summary>
        /// PLC变量名称（RunName）
        /// </summary>
        public string PlcName
        {
            set
            {
                _plcName = value;
                lblPlcName.Text = "速度变量：" + value;
            }
        }

        /// <summary>
        /// 当前速度
        /// </summary>
        public string PlcValue
        {
            set
            {
                lblPlcValue.Text = "当前速度：" + value;
                txtValue.Text = value;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            int value;
            if (!int.TryParse(txtValue.Text.Trim(), out value))
            {
                MessageBox.Show("请输入正确的速度值!", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (!BasePlcHelper.Instance.PlcWriteByRunName(_plcName, new object[] { value }))
            {
                LoggingService<DJF_DebugAction>.Warn(string.Format("速度设置失败：{0}={1}", _plcName, value));
                MessageBox.Show("速度设置失败!", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            LoggingService<DJF_DebugAction>.Debug(string.Format("速度设置：{0}={1}", _plcName, value));
            this.DialogResult = DialogResult.OK;
        }
    }
}
