/*
 * Builds, in code, a fixed-size dialog for one storage bin's feed settings. It has two group
 * boxes, one for big-material and one for small-material feeding, and each holds max speed, min
 * speed and F value spinners. The six NumericUpDown fields are public so the caller can preset and
 * read them; the form itself never reads or stores their values. OK and Cancel close the dialog
 * through their DialogResult alone, so the caller reads the spinners after ShowDialog returns OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Product.StorageBinViewDio
{
    /// <summary>
    /// 料仓参数设置窗口（大料、小料加料强度）
    /// </summary>
    public class StorageBinViewSetForm : Form
    {
        public NumericUpDown numericUpDown_HighMax;
        public NumericUpDown numericUpDown_HighMin;
        public NumericUpDown numericUpDown_BigF;
        public NumericUpDown numericUpDown_LowMax;
        public NumericUpDown numericUpDown_LowMin;
        public NumericUpDown numericUpDown_SmallF;
        private Button btnOk;
        private Button btnCancel;

        /// <summary>
        /// 料仓号
        /// </summary>
        public int SbvNumber { get; private set; }

        /// <param name="sbvNumber">料仓号</param>
        public StorageBinViewSetForm(int sbvNumber)
        {
            SbvNumber = sbvNumber;
            this.Text = "号料仓参数设置";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(460, 210);

            GroupBox gbBig = new GroupBox { Text = "大料加料强度", Location = new Point(10, 10), Size = new Size(215, 140) };
            GroupBox gbSmall = new GroupBox { Text = "小料加料强度", Location = new Point(235, 10), Size = new Size(215, 140) };
            numericUpDown_HighMax = AddRow(gbBig, "最大速度：", "numericUpDown_HighMax", 0);
            numericUpDown_HighMin = AddRow(gbBig, "最小速度：", "numericUpDown_HighMin", 1);
            numericUpDown_BigF = AddRow(gbBig, "F值：", "numericUpDown_BigF", 2);
            numericUpDown_LowMax = AddRow(gbSmall, "最大速度：", "numericUpDown_LowMax", 0);
            numericUpDown_LowMin = AddRow(gbSmall, "最小速度：", "numericUpDown_LowMin", 1);
            numericUpDown_SmallF = AddRow(gbSmall, "F值：", "numericUpDown_SmallF", 2);

            // DialogResult is set on both buttons, so clicking either one, or pressing Enter or
            // Esc, closes the modal dialog with that result; no Click handler checks the values
            // first.
            btnOk = new Button { Name = "btnOk", Text = "确定", Location = new Point(265, 165), Size = new Size(85, 30), DialogResult = DialogResult.OK };
            btnCancel = new Button { Name = "btnCancel", Text = "取消", Location = new Point(360, 165), Size = new Size(85, 30), DialogResult = DialogResult.Cancel };
            this.Controls.AddRange(new Control[] { gbBig, gbSmall, btnOk, btnCancel });
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }

        /// <summary>
        /// Adds one label and one spinner to a row of the group. Rows 0, 1 and 2 give y = 30, 65
        /// and 100 for the label and 27, 62 and 97 for the spinner.
        /// </summary>
        private static NumericUpDown AddRow(GroupBox group, string text, string name, int row)
        {
            group.Controls.Add(new Label { Text = text, Location = new Point(10, 30 + row * 35), Size = new Size(80, 20) });
            // The range is the 16-bit signed range, -32768 to 32767, so a caller that assigns
            // Value outside it gets an ArgumentOutOfRangeException from NumericUpDown.
            NumericUpDown nud = new NumericUpDown { Name = name, Location = new Point(95, 27 + row * 35), Size = new Size(105, 24), Minimum = short.MinValue, Maximum = short.MaxValue };
            group.Controls.Add(nud);
            return nud;
        }
    }
}
