/*
 * A dialog that edits the list of process parameters stored for one recipe, one grid row per
 * parameter name and value. Load fetches the parameter catalogue into cratParamInfos, localises
 * the buttons, then fills rows from stored data; each appended row gets its sequence number and
 * the catalogue names as combo choices in RowsAdded. OK copies the rows into recipeCratParams, and
 * SaveCratParam writes them only if no name repeats. InitCombox must run before any row is added,
 * because RowsAdded reads cratParamInfos.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using Zenrolor.Basic;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe
{
    public partial class SetCratParamForm : Form
    {
        private String recipeId = null;
        private String materialId = null;

        private List<Base_CratParamInfo> cratParamInfos = null;
        /// <summary>
        /// Rebuilt from the grid on every OK press; read by SaveCratParam.
        /// </summary>
        private List<Base_RecipeCratParam> recipeCratParams = null;

        public SetCratParamForm(String recipeId, String materialId)
        {
            InitializeComponent();

            this.StartPosition = FormStartPosition.CenterScreen;
            this.recipeId = recipeId;
            this.materialId = materialId;

            recipeCratParams = new List<Base_RecipeCratParam>();
        }

        private void Form_Load(object sender, EventArgs e)
        {
            this.InitCombox();
            this.InitUi();
            this.InitData();
        }

        /// <summary>
        /// 初始下拉菜单中参数配置信息
        /// </summary>
        public void InitCombox()
        {
            cratParamInfos = PlanHelper.GetAllBaseCratParamInfo();
        }

        /// <summary>
        /// 初始UI界面信息
        /// </summary>
        public void InitUi()
        {
            this.btnOk.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString("Zenrolor_Dialog_btnOK"));
            this.btnCancel.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString("Zenrolor_Dialog_btnCancel"));
        }

        /// <summary>
        /// 初始已设置的数据集合
        /// </summary>
        public void InitData()
        {
            // Stored rows are looked up by recipeId; the second argument is passed empty.
            DataTable dt = RecipeHelper.GetCratParamByRecipeAndMaterial(recipeId, "");

            // With nothing stored, one blank row is still added so the user has a row to edit.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Rows.Add fires RowsAdded, which fills in the combo items for this row before
                    // its values are set below.
                    this.DGVCratParam.Rows.Add();

                    // Grid columns take table columns 0, 2 and 5, in that order. The sequence cell
                    // numbered by RowsAdded is overwritten with table column 0.
                    for (int j = 0; j < this.DGVCratParam.ColumnCount; j++)
                    {
                        if (j == 0)
                        {
                            this.DGVCratParam.Rows[i].Cells[j].Value = dt.Rows[i][0].ToString();
                        }
                        else if (j == 1)
                        {
                            this.DGVCratParam.Rows[i].Cells[j].Value = dt.Rows[i][2].ToString();
                        }
                        else if (j == 2)
                        {
                            this.DGVCratParam.Rows[i].Cells[j].Value = dt.Rows[i][5].ToString();
                        }
                    }
                }
            }
            else
            {
                this.DGVCratParam.Rows.Add();
            }
        }

        private void DGVCratParam_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Clicking any row header appends a row; the "+" header text marks this.
            this.DGVCratParam.Rows.Add();
        }

        private void DGVCratParam_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            this.DGVCratParam.Refresh();
            // With AllowUserToAddRows off, the row just appended is the last one. For example, the
            // third Add gives count 3, so row index 2 is numbered 3.
            int count = this.DGVCratParam.RowCount;

            // With an empty catalogue, the row gets no number and no combo choices, but it is
            // still marked and selected.
            if (cratParamInfos != null && cratParamInfos.Count > 0)
            {
                this.DGVCratParam.Rows[count - 1].Cells[0].Value = count;

                foreach (var item in cratParamInfos)
                {
                    (this.DGVCratParam.Rows[count - 1].Cells[1] as DataGridViewComboEditBoxCell).Items.Add(item.paramName);
                }
            }

            this.DGVCratParam.Rows[count - 1].HeaderCell.Value = "+";
            // Puts the cursor on the new row's name cell.
            this.DGVCratParam.CurrentCell = this.DGVCratParam[1, count - 1];
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Saving is skipped when any row fails validation.
            if (GetCratParamList())
            {
                SaveCratParam();
            }
        }


        /// <summary>
        /// 获取已设置的工艺参数数据
        /// </summary>
        /// <returns></returns>
        public bool GetCratParamList()
        {
            try
            {
                // Cleared first so repeated OK presses don't pile up rows from earlier attempts.
                this.recipeCratParams.Clear();

                for (int i = 0; i < this.DGVCratParam.Rows.Count; i++)
                {
                    Base_RecipeCratParam recipeCratParam = new Base_RecipeCratParam();
                    recipeCratParam.recipeId = this.recipeId;

                    // Starts at 1 because the sequence column is not saved.
                    for (int j = 1; j < this.DGVCratParam.ColumnCount; j++)
                    {
                        if (j == 1)
                        {
                            // The first row with no name stops collection and shows a warning.
                            // Rows before it stay in the list, but the false result keeps them
                            // from being saved.
                            if (this.DGVCratParam.Rows[i].Cells[j].Value == null)
                            {
                                MessageBox.Show("未选择工艺参数名称，请重新填写！", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }

                            String paramName = this.DGVCratParam.Rows[i].Cells[j].Value.ToString();
                            recipeCratParam.paramName = paramName;
                        }
                        else if (j == 2)
                        {
                            if (this.DGVCratParam.Rows[i].Cells[j].Value == null)
                            {
                                MessageBox.Show("未填写[" + recipeCratParam.paramName + "]工艺参数值，请重新填写！", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }

                            recipeCratParam.paramValue = this.DGVCratParam.Rows[i].Cells[j].Value.ToString();
                        }
                    }
                    recipeCratParams.Add(recipeCratParam);
                }
                return true;
            }
            catch(Exception)
            {
                // Any exception during collection just reports failure, with no message.
                return false;
            }

        }

        /// <summary>
        /// 设置工艺参数
        /// </summary>
        #region 保存工艺参数

        public void SaveCratParam()
        {
            // An empty list writes nothing and leaves the dialog open.
            if (recipeCratParams != null && recipeCratParams.Count > 0)
            {
                // Groups rows by name; any group of two or more counts as a duplicate. For
                // example, names A, B, A give group A a count of 2, so nothing is saved.
                bool hasDuplicate = recipeCratParams.GroupBy(i => i.paramName).Where(g => g.Count() > 1).Count() >= 1;
                if (!hasDuplicate)
                {
                    //删除配方已存在的工艺参数
                    RecipeHelper.DeleteCratParam(recipeId);

                    foreach (var item in recipeCratParams)
                    {
                        item.editUser = UserInfo.Instance.UserName;
                        // All stored parameters of the recipe were deleted just above, so these
                        // inserts replace the whole set.
                        RecipeHelper.InsertCratParam(item);
                    }

                    //保存工艺参数后设置 Dialog 返回值
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    MessageBox.Show("已存在相同参数请勿重复添加！", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        #endregion


        /// <summary>
        /// 头部右键菜单添加[增加]
        /// </summary>
        private void toolStripMenuItemAdd_Click(object sender, EventArgs e)
        {
            // The new row is numbered and filled with choices by RowsAdded.
            this.DGVCratParam.Rows.Add();
        }

        /// <summary>
        /// 头部右键菜单添加[删除]
        /// </summary>
        private void toolStripMenuItemDel_Click(object sender, EventArgs e)
        {
            // With no current cell nothing is removed. Remaining rows keep their existing sequence
            // numbers.
            if (this.DGVCratParam.CurrentCell != null)
            {
                this.DGVCratParam.Rows.RemoveAt(this.DGVCratParam.CurrentRow.Index);
            }
        }

    }


}
