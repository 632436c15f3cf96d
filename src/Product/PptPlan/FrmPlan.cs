/*
 * Modal dialog for a new plan. On load it fills the recipe list from the local database. OK builds
 * a Base_PlanInfo from the selected recipe and the entered amounts and gives it, with the plan
 * count, to the caller. In the shown code the action type changes only the window title.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan.entity;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    /// <summary>
    /// 计划对话框：选择配方，填写计划数、车数、格数、线数和启动方式
    /// </summary>
    public class FrmPlan : Form
    {
        private readonly ActionType _actionType;
        private ComboBox cmbRecipe;
        private NumericUpDown nudPlanAmount;
        private NumericUpDown nudCarAmount;
        private NumericUpDown nudGridAmount;
        private NumericUpDown nudLineAmount;
        private ComboBox cmbRunType;
        private Button btnOk;
        private Button btnCancel;

        /// <summary>
        /// 计划信息
        /// </summary>
        public Base_PlanInfo PlanInfo { get; private set; }

        /// <summary>
        /// 计划数
        /// </summary>
        public int PlanNum { get; private set; }

        public FrmPlan(ActionType actionType)
        {
            _actionType = actionType;
            InitializeComponent();
            // Load is attached after the controls exist, so FrmPlan_Load can bind cmbRecipe.
            this.Load += FrmPlan_Load;
        }

        private void InitializeComponent()
        {
            this.Text = _actionType == ActionType.Add ? "添加计划" : "计划";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(330, 290);

            string[] labels = { "配方：", "计划数：", "车数：", "格数：", "线数：", "启动方式：" };
            for (int i = 0; i < labels.Length; i++)
            {
                this.Controls.Add(new Label { Text = labels[i], Location = new Point(20, 23 + i * 38), Size = new Size(90, 20), TextAlign = ContentAlignment.MiddleRight });
            }
            cmbRecipe = new ComboBox { Name = "cmbRecipe", Location = new Point(115, 20), Size = new Size(190, 24), DropDownStyle = ComboBoxStyle.DropDownList };
            nudPlanAmount = new NumericUpDown { Name = "nudPlanAmount", Location = new Point(115, 58), Size = new Size(190, 24), Minimum = 1, Maximum = 100000, Value = 1 };
            nudCarAmount = new NumericUpDown { Name = "nudCarAmount", Location = new Point(115, 96), Size = new Size(190, 24), Maximum = 10000 };
            nudGridAmount = new NumericUpDown { Name = "nudGridAmount", Location = new Point(115, 134), Size = new Size(190, 24), Maximum = 10000 };
            nudLineAmount = new NumericUpDown { Name = "nudLineAmount", Location = new Point(115, 172), Size = new Size(190, 24), Maximum = 10000 };
            cmbRunType = new ComboBox { Name = "cmbRunType", Location = new Point(115, 210), Size = new Size(190, 24), DropDownStyle = ComboBoxStyle.DropDownList };
            cmbRunType.Items.AddRange(new object[] { "自动", "手动" });
            cmbRunType.SelectedIndex = 0;
            btnOk = new Button { Name = "btnOk", Text = "确定", Location = new Point(115, 250), Size = new Size(85, 28) };
            btnCancel = new Button { Name = "btnCancel", Text = "取消", Location = new Point(220, 250), Size = new Size(85, 28), DialogResult = DialogResult.Cancel };
            btnOk.Click += btnOk_Click;
            this.Controls.AddRange(new Control[] { cmbRecipe, nudPlanAmount, nudCarAmount, nudGridAmount, nudLineAmount, cmbRunType, btnOk, btnCancel });
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }

        /// <summary>
        /// 加载配方列表
        /// </summary>
        private void FrmPlan_Load(object sender, EventArgs e)
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Local);
            if (dbHelper == null)
            {
                // A missing connection throws from the Load handler rather than showing a message.
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            DataTable dt = dbHelper.GetDataTableBySql("select recipe_Id, recipe_Name from Base_RecipeInfo order by recipe_Name");
            cmbRecipe.DisplayMember = "recipe_Name";
            cmbRecipe.ValueMember = "recipe_Id";
            cmbRecipe.DataSource = dt;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            DataRowView recipe = cmbRecipe.SelectedItem as DataRowView;
            // SelectedItem is null when the recipe table is empty, which keeps OK from closing.
            if (recipe == null)
            {
                MessageBox.Show("请选择配方！", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // The plan amount is at least 1 because of the control minimum; car, grid and line
            // amounts may be 0.
            PlanNum = (int)nudPlanAmount.Value;
            // run_Type takes the start-mode index, 0 for 自动 and 1 for 手动;
            // PlcPlanHelper.GHDownloadPlanData only auto-downloads rows with run_Type 0.
            PlanInfo = new Base_PlanInfo
            {
                recipe_Id = recipe["recipe_Id"].ToString(),
                recipe_Name = recipe["recipe_Name"].ToString(),
                plan_Amount = PlanNum,
                car_Amount = (int)nudCarAmount.Value,
                grid_Amount = (int)nudGridAmount.Value,
                line_Amount = (int)nudLineAmount.Value,
                run_Type = cmbRunType.SelectedIndex
            };
            this.DialogResult = DialogResult.OK;
        }
    }
}
