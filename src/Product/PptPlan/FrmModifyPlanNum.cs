/*
 * Small modal dialog that shows the current plan count and lets the user enter a new one between 0
 * and 100000. OK stores the entered value in NewPlanNum and closes. Cancel closes without setting
 * it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    /// <summary>
    /// 修改计划数对话框
    /// </summary>
    public class FrmModifyPlanNum : Form
    {
        private NumericUpDown nudNewPlanNum;
        private Button btnOk;
        private Button btnCancel;

        /// <summary>
        /// 新计划数
        /// </summary>
        public int NewPlanNum { get; private set; }

        /// <param name="planNum">原计划数</param>
        public FrmModifyPlanNum(int planNum)
        {
            this.Text = "修改计划数";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(300, 130);

            this.Controls.Add(new Label { Text = "原计划数：" + planNum, Location = new Point(20, 15), Size = new Size(260, 20) });
            this.Controls.Add(new Label { Text = "新计划数：", Location = new Point(20, 50), Size = new Size(80, 20) });
            // The start value is clamped into the control's 0 to 100000 range, because
            // NumericUpDown rejects a Value outside Minimum and Maximum; e.g. 150000 shows as
            // 100000 and -5 as 0.
            nudNewPlanNum = new NumericUpDown { Name = "nudNewPlanNum", Location = new Point(105, 47), Size = new Size(170, 24), Maximum = 100000, Value = Math.Max(0, Math.Min(100000, planNum)) };
            btnOk = new Button { Name = "btnOk", Text = "确定", Location = new Point(105, 88), Size = new Size(80, 28) };
            // Cancel needs no handler: its DialogResult closes the dialog.
            btnCancel = new Button { Name = "btnCancel", Text = "取消", Location = new Point(195, 88), Size = new Size(80, 28), DialogResult = DialogResult.Cancel };
            btnOk.Click += (sender, e) =>
            {
                // NewPlanNum is set only here, so after Cancel it remains 0.
                NewPlanNum = (int)nudNewPlanNum.Value;
                this.DialogResult = DialogResult.OK;
            };
            this.Controls.AddRange(new Control[] { nudNewPlanNum, btnOk, btnCancel });
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }
    }
}
