/*
 * Dialog for entering one alarm parameter (PLC, block, word, bit, message, position) or, in query
 * mode, search criteria that also include an alarm code. On load it sets the title, hides the code
 * field when adding, and fills the PLC list from the equipment factory, with a placeholder first
 * row. The read-only properties give the caller the trimmed inputs. In add mode the OK handler
 * validates them in a fixed order and checks for duplicates through AlarmHelper before closing
 * with OK. In query mode OK closes with no checks.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Basic;

namespace Zenrolor.Action.ChemicalWeighing.Alarm.PmtAlarm
{
    /// <summary>
    /// 报警参数-添加/查询窗体
    /// </summary>
    public class FrmInsert : Form
    {
        /// <summary>
        /// Defaults to Add when the parameterless constructor is used; FrmInsert_Load and
        /// btnOK_Click only branch on whether it equals Query.
        /// </summary>
        private ActionType _actionType = ActionType.Add;

        private Label lblAlarmPLC;
        private Label lblAlarmBlock;
        private Label lblAlarmAddress;
        private Label lblAlarmBit;
        private Label lblAlarmName;
        private Label lblAlarmPosition;
        private Label lblAlarmCode;
        private ComboBox cmbAlarmPLC;
        private TextBox txtAlarmBlock;
        private TextBox txtAlarmAddress;
        private TextBox txtAlarmBit;
        private TextBox txtAlarmName;
        private TextBox txtAlarmPosition;
        private TextBox txtAlarmCode;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// 添加报警参数
        /// </summary>
        public FrmInsert()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 按操作类型打开(添加/查询)
        /// </summary>
        /// <param name="actionType">操作类型</param>
        public FrmInsert(ActionType actionType)
        {
            InitializeComponent();
            // Assigned after InitializeComponent but before the form is shown, so the Load handler
            // already sees the chosen mode.
            _actionType = actionType;
        }

        #region 属性

        /// <summary>
        /// 报警PLC，未选择时为"请选择"
        /// </summary>
        public string AlarmPLC
        {
            // The placeholder row stores the same text as its value, so an untouched combo and a
            // null selection both compare equal to PleaseSelect in btnOK_Click.
            get { return cmbAlarmPLC.SelectedValue == null ? LanguageHelper.PleaseSelect : cmbAlarmPLC.SelectedValue.ToString(); }
        }

        /// <summary>
        /// 报警区域
        /// </summary>
        public string AlarmBlock
        {
            get { return txtAlarmBlock.Text.Trim(); }
        }

        /// <summary>
        /// 报警字，未填写时为-1
        /// </summary>
        public int AlarmAddress
        {
            get { return ToInt(txtAlarmAddress.Text); }
        }

        /// <summary>
        /// 报警位，未填写时为-1
        /// </summary>
        public int AlarmBit
        {
            get { return ToInt(txtAlarmBit.Text); }
        }

        /// <summary>
        /// 报警信息
        /// </summary>
        public string AlarmName
        {
            get { return txtAlarmName.Text.Trim(); }
        }

        /// <summary>
        /// 报警位置
        /// </summary>
        public string AlarmPosition
        {
            get { return txtAlarmPosition.Text.Trim(); }
        }

        /// <summary>
        /// 报警编号(查询用)
        /// </summary>
        public string AlarmCode
        {
            get { return txtAlarmCode.Text.Trim(); }
        }

        #endregion

        /// <summary>
        /// Any text that is not an int, including empty input, becomes -1, which the range checks
        /// in btnOK_Click reject; e.g. "abc" and a typed "-1" both yield -1.
        /// </summary>
        private static int ToInt(string text)
        {
            int value;
            if (int.TryParse(text.Trim(), out value))
            {
                return value;
            }
            return -1;
        }

        private void FrmInsert_Load(object sender, EventArgs e)
        {
            if (_actionType == ActionType.Query)
            {
                this.Text = "查询报警参数";
            }
            else
            {
                this.Text = "添加报警参数";
                lblAlarmCode.Visible = false;
                txtAlarmCode.Visible = false;
            }

            //PLC列表
            DataTable dtb = new DataTable();
            dtb.Columns.Add("ItemName", typeof(string));
            dtb.Columns.Add("ItemValue", typeof(string));
            // Added before the PLC rows so the placeholder is the initial selection.
            dtb.Rows.Add(LanguageHelper.PleaseSelect, LanguageHelper.PleaseSelect);
            foreach (string key in Zenrolor.Equips.Factory.Instance.AllEquips.Keys)
            {
                dtb.Rows.Add(key, key);
            }
            // Display and value members are set before DataSource so the binding uses these
            // columns as soon as the table is attached.
            cmbAlarmPLC.DisplayMember = "ItemName";
            cmbAlarmPLC.ValueMember = "ItemValue";
            cmbAlarmPLC.DataSource = dtb;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (_actionType == ActionType.Query)
            {
                this.DialogResult = DialogResult.OK;
                return;
            }

            // Checks run in order and stop at the first failure, which shows a warning and focuses
            // the offending field; DialogResult stays unset, so the dialog remains open for
            // correction.
            if (AlarmPLC == LanguageHelper.PleaseSelect)
            {
                MessageBox.Show("请选择报警PLC！", LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                cmbAlarmPLC.Focus();
            }
            else if (string.IsNullOrEmpty(AlarmBlock))
            {
                MessageBox.Show("报警区域不能为空！", LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtAlarmBlock.Focus();
            }
            else if (AlarmAddress < 0)
            {
                MessageBox.Show("报警字必须是大于等于0的整数！", LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtAlarmAddress.Focus();
            }
            else if (AlarmBit < 0 || AlarmBit > 15)
            {
                // Only bits 0 to 15 pass; e.g. 16, or unparsable input turned into -1, ends here.
                MessageBox.Show("报警位必须是0到15之间的整数！", LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtAlarmBit.Focus();
            }
            else if (string.IsNullOrEmpty(AlarmName))
            {
                MessageBox.Show("报警信息不能为空！", LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtAlarmName.Focus();
            }
            else if (AlarmHelper.IsExists(AlarmPLC, AlarmBlock, AlarmAddress, AlarmBit))
            {
                // Duplicate checks run only after every field is valid: first the
                // PLC/block/word/bit combination, then the message per PLC, must each be new.
                MessageBox.Show("该PLC区域的报警字、报警位已存在！", LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtAlarmAddress.Focus();
            }
            else if (AlarmHelper.IsExistsAlarmName(AlarmPLC, AlarmName))
            {
                MessageBox.Show("该PLC的报警信息已存在！", LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtAlarmName.Focus();
            }
            else
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Builds the seven label/input pairs in one loop: row i puts the label at y = 24 + 40i and
        /// its input 4 pixels higher at 20 + 40i with TabIndex i, so the alarm code row (i = 6)
        /// sits at 264/260 and the buttons follow at y 310 with tab indexes 7 and 8.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblAlarmPLC = new Label();
            this.lblAlarmBlock = new Label();
            this.lblAlarmAddress = new Label();
            this.lblAlarmBit = new Label();
            this.lblAlarmName = new Label();
            this.lblAlarmPosition = new Label();
            this.lblAlarmCode = new Label();
            this.cmbAlarmPLC = new ComboBox();
            this.txtAlarmBlock = new TextBox();
            this.txtAlarmAddress = new TextBox();
            this.txtAlarmBit = new TextBox();
            this.txtAlarmName = new TextBox();
            this.txtAlarmPosition = new TextBox();
            this.txtAlarmCode = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            Label[] labels = { lblAlarmPLC, lblAlarmBlock, lblAlarmAddress, lblAlarmBit, lblAlarmName, lblAlarmPosition, lblAlarmCode };
            string[] names = { "lblAlarmPLC", "lblAlarmBlock", "lblAlarmAddress", "lblAlarmBit", "lblAlarmName", "lblAlarmPosition", "lblAlarmCode" };
            string[] texts = { "报警PLC:", "报警区域:", "报警字:", "报警位:", "报警信息:", "报警位置:", "报警编号:" };
            Control[] inputs = { cmbAlarmPLC, txtAlarmBlock, txtAlarmAddress, txtAlarmBit, txtAlarmName, txtAlarmPosition, txtAlarmCode };
            string[] inputNames = { "cmbAlarmPLC", "txtAlarmBlock", "txtAlarmAddress", "txtAlarmBit", "txtAlarmName", "txtAlarmPosition", "txtAlarmCode" };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].AutoSize = true;
                labels[i].Location = new Point(30, 24 + i * 40);
                labels[i].Name = names[i];
                labels[i].Text = texts[i];
                inputs[i].Location = new Point(130, 20 + i * 40);
                inputs[i].Size = new Size(220, 25);
                inputs[i].Name = inputNames[i];
                inputs[i].TabIndex = i;
                this.Controls.Add(labels[i]);
                this.Controls.Add(inputs[i]);
            }
            this.cmbAlarmPLC.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(70, 310);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(98, 36);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "确认";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(220, 310);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(98, 36);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // FrmInsert
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(390, 370);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmInsert";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += new EventHandler(this.FrmInsert_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
