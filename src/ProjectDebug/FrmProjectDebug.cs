/*
 * A small dialog that shows a PLC variable and its current value, takes a new integer and writes
 * it to the PLC by run name. The caller sets PlcName and PlcValue before showing it. OK parses the
 * text, writes through BasePlcHelper and logs under the DJF_DebugAction category. It closes with
 * DialogResult.OK only when the write succeeds. The three constructor strings only change the
 * label text, the messages and the log lines, so a subclass can reuse the whole flow with other
 * wording.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Basic;

namespace Zenrolor.Action.ChemicalWeighing.ProjectDebug
{
    /// <summary>
    /// 工程调试：器件状态设置，将新状态写入PLC变量
    /// </summary>
    public class FrmProjectDebug : Form
    {
        private readonly Label lblPlcName = new Label();
        private readonly Label lblPlcValue = new Label();
        private readonly Label lblNewValue = new Label();
        private readonly TextBox txtValue = new TextBox();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        private readonly string _variable;
        private readonly string _item;
        private readonly string _setting;

        /// <summary>
        /// The public constructor supplies the device-state wording; a subclass passes its own
        /// strings through the protected constructor.
        /// </summary>
        public FrmProjectDebug() : this("器件", "状态", "器件状态") { }

        /// <param name="variable">变量说明</param>
        /// <param name="item">设定项</param>
        /// <param name="setting">设置名称</param>
        protected FrmProjectDebug(string variable, string item, string setting)
        {
            _variable = variable;
            _item = item;
            _setting = setting;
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
            lblNewValue.Text = "设定" + _item + "：";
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
            // Only Cancel closes through DialogResult alone. OK has no DialogResult, so
            // btnOK_Click can keep the dialog open on bad input or a failed write.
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
            // Write-only; replaces the title set in the constructor.
            set { this.Text = value; }
        }

        private string _plcName;
        /// <summary>
        /// PLC变量名称（RunName）
        /// </summary>
        public string PlcName
        {
            // Must be set before OK is clicked, because btnOK_Click writes to _plcName and it
            // stays null until this setter runs.
            set
            {
                _plcName = value;
                lblPlcName.Text = _variable + "变量：" + value;
            }
        }

        /// <summary>
        /// 当前值
        /// </summary>
        public string PlcValue
        {
            // Shows the current value and also pre-fills the input. Clicking OK at once writes the
            // same value back, as long as it parses as an integer.
            set
            {
                lblPlcValue.Text = "当前" + _item + "：" + value;
                txtValue.Text = value;
            }
        }

        /// <summary>
        /// Accepts only a whole number after trimming: ' 12 ' gives 12, while '12.5' or an empty
        /// box shows a warning and keeps the dialog open. A failed write is logged as a warning and
        /// shown as an error. A successful write is logged at debug level and sets DialogResult.OK,
        /// which closes the modal dialog.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            int value;
            if (!int.TryParse(txtValue.Text.Trim(), out value))
            {
                MessageBox.Show("请输入正确的" + _item + "值!", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (!BasePlcHelper.Instance.PlcWriteByRunName(_plcName, new object[] { value }))
            {
                LoggingService<DJF_DebugAction>.Warn(string.Format(_setting + "设置失败：{0}={1}", _plcName, value));
                MessageBox.Show(_setting + "设置失败!", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            LoggingService<DJF_DebugAction>.Debug(string.Format(_setting + "设置：{0}={1}", _plcName, value));
            this.DialogResult = DialogResult.OK;
        }
    }
}
