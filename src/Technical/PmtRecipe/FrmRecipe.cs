/*
 * Dialog for adding or modifying a recipe, or saving it under a new id, together with its material
 * rows. The constructors only store the action type and, for modify and save-as, the source
 * recipe. On Load, InitUI sets the title and fills the recipe-type list and the material
 * drop-down; InitData then copies the source recipe into the controls. On confirm, btnOK_Click
 * checks the header, GetRecipeMaterialList turns the grid rows into material records, and
 * SaveRecipeInfo writes the recipe, its materials and, for save-as, copied process parameters.
 * _materialIds maps each offered material name to its id and is shared by the load and save steps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.MaterialManage;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using Zenrolor.Basic;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe
{
    /// <summary>
    /// 配方信息窗体（添加、修改、另存），确认时保存配方及其物料
    /// </summary>
    public class FrmRecipe : Form
    {
        private ActionType _actionType = ActionType.Add;
        /// <summary>
        /// Source recipe for Modify and SaveAs. After a successful save it is replaced by the
        /// record just written.
        /// </summary>
        private Base_RecipeInfo _recipe = null;
        /// <summary>
        /// 物料名称与物料编码对照
        /// </summary>
        private Dictionary<string, string> _materialIds = new Dictionary<string, string>();

        private Label lblRecipeId;
        private Label lblRecipeName;
        private Label lblRecipeType;
        private Label lblRemark;
        private TextBox txtRecipeId;
        private TextBox txtRecipeName;
        private ComboBox cmbRecipeType;
        private TextBox txtRemark;
        private CheckBox chkRecipeState;
        private DataGridView dgvMaterial;
        private DataGridViewComboBoxColumn ColumnMaterial;
        private DataGridViewTextBoxColumn ColumnWeight;
        private DataGridViewTextBoxColumn ColumnPutTime;
        private Button btnOK;
        private Button btnCancel;

        public FrmRecipe(ActionType actionType)
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.CenterScreen;
            _actionType = actionType;
        }

        public FrmRecipe(ActionType actionType, Base_RecipeInfo recipe)
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.CenterScreen;
            _actionType = actionType;
            _recipe = recipe;
        }

        private void InitializeComponent()
        {
            this.lblRecipeId = new Label();
            this.lblRecipeName = new Label();
            this.lblRecipeType = new Label();
            this.lblRemark = new Label();
            this.txtRecipeId = new TextBox();
            this.txtRecipeName = new TextBox();
            this.cmbRecipeType = new ComboBox();
            this.txtRemark = new TextBox();
            this.chkRecipeState = new CheckBox();
            this.dgvMaterial = new DataGridView();
            this.ColumnMaterial = new DataGridViewComboBoxColumn();
            this.ColumnWeight = new DataGridViewTextBoxColumn();
            this.ColumnPutTime = new DataGridViewTextBoxColumn();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMaterial)).BeginInit();
            this.SuspendLayout();
            Font font = new Font("宋体", 10.5F);
            //
            // 配方编码、配方名称、配方类别、备注
            //
            this.lblRecipeId.Text = "配方编码:";
            this.lblRecipeId.Bounds = new Rectangle(20, 22, 80, 21);
            this.txtRecipeId.Name = "txtRecipeId";
            this.txtRecipeId.Bounds = new Rectangle(100, 18, 180, 25);
            this.lblRecipeName.Text = "配方名称:";
            this.lblRecipeName.Bounds = new Rectangle(310, 22, 80, 21);
            this.txtRecipeName.Name = "txtRecipeName";
            this.txtRecipeName.Bounds = new Rectangle(390, 18, 180, 25);
            this.lblRecipeType.Text = "配方类别:";
            this.lblRecipeType.Bounds = new Rectangle(20, 62, 80, 21);
            this.cmbRecipeType.Name = "cmbRecipeType";
            this.cmbRecipeType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbRecipeType.Bounds = new Rectangle(100, 58, 180, 25);
            this.lblRemark.Text = "备注:";
            this.lblRemark.Bounds = new Rectangle(310, 62, 80, 21);
            this.txtRemark.Name = "txtRemark";
            this.txtRemark.Bounds = new Rectangle(390, 58, 180, 25);
            this.chkRecipeState.Name = "chkRecipeState";
            this.chkRecipeState.Text = "启用";
            this.chkRecipeState.Checked = true;
            this.chkRecipeState.Bounds = new Rectangle(100, 96, 120, 24);
            //
            // 配方物料
            //
            this.ColumnMaterial.HeaderText = "物料名称";
            this.ColumnMaterial.Name = "ColumnMaterial";
            this.ColumnMaterial.Width = 220;
            this.ColumnWeight.HeaderText = "物料重量";
            this.ColumnWeight.Name = "ColumnWeight";
            this.ColumnWeight.Width = 140;
            this.ColumnPutTime.HeaderText = "投料时间";
            this.ColumnPutTime.Name = "ColumnPutTime";
            this.ColumnPutTime.Width = 140;
            this.dgvMaterial.Name = "dgvMaterial";
            this.dgvMaterial.Bounds = new Rectangle(20, 130, 550, 250);
            this.dgvMaterial.Columns.AddRange(new DataGridViewColumn[] { this.ColumnMaterial, this.ColumnWeight, this.ColumnPutTime });
            this.dgvMaterial.DataError += (sender, e) => { e.ThrowException = false; };
            //
            // 确认、取消
            //
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "确认";
            this.btnOK.Bounds = new Rectangle(160, 395, 100, 34);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "取消";
            this.btnCancel.Bounds = new Rectangle(330, 395, 100, 34);
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            //
            // FrmRecipe
            //
            this.ClientSize = new Size(590, 445);
            this.Font = font;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmRecipe";
            this.Controls.AddRange(new Control[] { this.lblRecipeId, this.txtRecipeId, this.lblRecipeName, this.txtRecipeName,
                this.lblRecipeType, this.cmbRecipeType, this.lblRemark, this.txtRemark, this.chkRecipeState, this.dgvMaterial, this.btnOK, this.btnCancel });
            this.Load += new EventHandler(this.FrmRecipe_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMaterial)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void FrmRecipe_Load(object sender, EventArgs e)
        {
            // InitUI must run first, because InitData checks and extends the type and material
            // lists that InitUI fills.
            InitUI();
            InitData();
        }

        /// <summary>
        /// 初始化界面：标题、配方类别、物料
        /// </summary>
        private void InitUI()
        {
            if (_actionType == ActionType.Add)
            {
                this.Text = "添加配方";
            }
            else if (_actionType == ActionType.Modify)
            {
                this.Text = "修改配方";
            }
            else if (_actionType == ActionType.SaveAs)
            {
                this.Text = "配方另存为";
            }
            foreach (Base_RecipeType type in TechnicalHelper.getRecipeTypeList())
            {
                this.cmbRecipeType.Items.Add(type.recipetype_Name);
            }
            foreach (Base_MaterialInfo material in MaterialHelper.getMaterialList())
            {
                // If two materials share a name, the later id overwrites the earlier one in the
                // map, and the name is added to the drop-down again.
                _materialIds[material.materialName] = material.materialId;
                this.ColumnMaterial.Items.Add(material.materialName);
            }
        }

        /// <summary>
        /// 修改、另存时显示原配方及其物料
        /// </summary>
        private void InitData()
        {
            // For Add, or when there is no source recipe, every field stays blank and the enable
            // box stays checked from InitializeComponent.
            if (_recipe == null || _actionType == ActionType.Add)
            {
                return;
            }
            // Only Modify copies the id and the name. SaveAs leaves both empty, so the user enters
            // new ones, which btnOK_Click then checks for duplicates.
            if (_actionType == ActionType.Modify)
            {
                //配方编码不可修改
                txtRecipeId.Text = _recipe.recipeId;
                txtRecipeId.ReadOnly = true;
                txtRecipeName.Text = _recipe.recipeName;
            }
            // A type missing from the loaded list is added first, because the drop-down-list style
            // can only select items it holds.
            if (!string.IsNullOrEmpty(_recipe.recipeType) && !cmbRecipeType.Items.Contains(_recipe.recipeType))
            {
                cmbRecipeType.Items.Add(_recipe.recipeType);
            }
            cmbRecipeType.SelectedItem = _recipe.recipeType;
            txtRemark.Text = _recipe.remark;
            chkRecipeState.Checked = _recipe.recipeState == 1;
            foreach (Base_RecipeMaterial item in RecipeHelper.GetRecipeMaterialInfoByRecipeId(_recipe.recipeId))
            {
                // Materials of the recipe that are not in the master list are added to both the
                // map and the drop-down. This lets the combo cell show them and lets saving find
                // their id.
                if (!_materialIds.ContainsKey(item.materialName))
                {
                    _materialIds[item.materialName] = item.materialId;
                    ColumnMaterial.Items.Add(item.materialName);
                }
                // Weight and put time go into the grid as strings; GetRecipeMaterialList parses
                // them back on save.
                dgvMaterial.Rows.Add(item.materialName, item.materialWeight.ToString(), item.putTime.ToString());
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string recipeId = txtRecipeId.Text.Trim();
            string recipeName = txtRecipeName.Text.Trim();
            if (string.IsNullOrEmpty(recipeId))
            {
                MessageBox.Show("配方编码不能为空！！");
                txtRecipeId.Focus();
                return;
            }
            if (string.IsNullOrEmpty(recipeName))
            {
                MessageBox.Show("配方名称不能为空！！");
                txtRecipeName.Focus();
                return;
            }
            if (cmbRecipeType.SelectedItem == null)
            {
                MessageBox.Show("请选择配方类别！！");
                return;
            }
            // Id uniqueness is checked for Add and SaveAs only. A modified recipe keeps its id,
            // and the id box is read-only.
            if (_actionType != ActionType.Modify && RecipeHelper.IsExists(recipeId))
            {
                MessageBox.Show("配方编码已存在！！请更换配方编码！！");
                return;
            }
            // Name uniqueness is checked unless a Modify keeps the old name. For example, renaming
            // recipe A to B in Modify is checked, while keeping A is not.
            if ((_actionType != ActionType.Modify || _recipe.recipeName != recipeName) && RecipeHelper.IsExistsName(recipeName))
            {
                MessageBox.Show("配方名称已存在！！请更换配方名称！！");
                return;
            }
            List<Base_RecipeMaterial> materials = GetRecipeMaterialList(recipeId);
            // Null means a row was wrong, and the user has already been told which.
            if (materials == null)
            {
                return;
            }

            // The total weight is the sum of the row weights: rows of 12.5 and 7.5 give 20.
            Base_RecipeInfo recipe = new Base_RecipeInfo()
            {
                recipeId = recipeId,
                recipeName = recipeName,
                recipeType = cmbRecipeType.SelectedItem.ToString(),
                recipeWeight = materials.Sum(m => m.materialWeight),
                recipeState = chkRecipeState.Checked ? 1 : 0,
                editUser = UserInfo.Instance.UserName,
                editTime = DateTime.Now,
                remark = txtRemark.Text
            };
            // SaveRecipeInfo still reads the old _recipe id for SaveAs, so _recipe is swapped only
            // after it returns.
            SaveRecipeInfo(recipe, materials);
            _recipe = recipe;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 读取界面上的配方物料，填写有误时提示并返回null
        /// </summary>
        private List<Base_RecipeMaterial> GetRecipeMaterialList(string recipeId)
        {
            List<Base_RecipeMaterial> materials = new List<Base_RecipeMaterial>();
            foreach (DataGridViewRow row in dgvMaterial.Rows)
            {
                // Skips the empty placeholder row at the bottom of the grid.
                if (row.IsNewRow)
                {
                    continue;
                }
                if (row.Cells[0].Value == null)
                {
                    MessageBox.Show("未选择物料，请重新填写！");
                    return null;
                }
                string materialName = row.Cells[0].Value.ToString();
                decimal weight = 0;
                // Weight is required and is parsed with the current culture's decimal format.
                if (row.Cells[1].Value == null || !decimal.TryParse(row.Cells[1].Value.ToString(), out weight))
                {
                    MessageBox.Show("未填写[" + materialName + "]物料重量，请重新填写！");
                    return null;
                }
                int putTime = 0;
                // Put time is optional. A blank cell leaves it at 0; otherwise it must be a whole
                // number, so '30' gives 30 and '3.5' is rejected.
                if (row.Cells[2].Value != null && row.Cells[2].Value.ToString().Trim() != string.Empty
                    && !int.TryParse(row.Cells[2].Value.ToString(), out putTime))
                {
                    MessageBox.Show("[" + materialName + "]投料时间填写有误，请重新填写！");
                    return null;
                }
                // Every name offered by the drop-down was added to _materialIds at the same time,
                // so a name chosen there has an id.
                materials.Add(new Base_RecipeMaterial()
                {
                    recipeId = recipeId,
                    materialId = _materialIds[materialName],
                    materialName = materialName,
                    materialWeight = weight,
                    putTime = putTime,
                    editUser = UserInfo.Instance.UserName
                });
            }
            if (materials.Count == 0)
            {
                MessageBox.Show("请添加配方物料！");
                return null;
            }
            // Duplicates are checked by name after all rows are read; two rows naming the same
            // material reject the whole list.
            if (materials.GroupBy(m => m.materialName).Any(g => g.Count() > 1))
            {
                MessageBox.Show("已存在相同物料请勿重复添加！");
                return null;
            }
            return materials;
        }

        /// <summary>
        /// 保存配方、配方物料；另存时复制原配方的工艺参数
        /// </summary>
        private void SaveRecipeInfo(Base_RecipeInfo recipe, List<Base_RecipeMaterial> materials)
        {
            // Modify also goes through InsertRecipe, with the unchanged id.
            RecipeHelper.InsertRecipe(recipe);
            if (_actionType == ActionType.Modify)
            {
                //先删除原配方物料，再按界面重新插入
                RecipeHelper.DelWeighByRecipeID(recipe.recipeId);
            }
            foreach (Base_RecipeMaterial item in materials)
            {
                RecipeHelper.InsertWeigh(item);
            }
            // Each parameter read for the source recipe is retargeted before insert: paramId is
            // cleared, and recipeId and editUser are taken from the new recipe.
            if (_actionType == ActionType.SaveAs)
            {
                List<Base_RecipeCratParam> cratParams = RecipeHelper.GetCratParamListByRecipeAndMaterial(_recipe.recipeId, "");
                if (cratParams != null)
                {
                    foreach (Base_RecipeCratParam item in cratParams)
                    {
                        item.paramId = null;
                        item.recipeId = recipe.recipeId;
                        item.editUser = recipe.editUser;
                        RecipeHelper.InsertCratParam(item);
                    }
                }
            }
        }

        /// <summary>
        /// The form closes without setting DialogResult; a modal form closed this way reports
        /// DialogResult.Cancel to its caller.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
