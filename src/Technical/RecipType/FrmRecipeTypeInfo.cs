/*
 * A modal dialog for entering or editing a recipe type's name and remark. The constructor fixes
 * the mode and, in Modify mode, keeps the type being edited. On Load the title and labels are set
 * from resources and the text boxes are filled. OK validates the name and checks it against every
 * existing type from TechnicalHelper. On success it replaces the held type with a new object built
 * from the text boxes and closes with DialogResult.OK, after which callers read RecipeType.
 */
using ICSharpCode.Core;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Technical.RecipType
{
    public partial class FrmRecipeTypeInfo : Form
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        private ActionType _actionType = ActionType.Add;
        private Base_RecipeType _recipetype = null;
        /// <summary>
        /// In Add mode the passed type is ignored, so RecipeType stays null until OK succeeds. In
        /// Modify mode it returns the original type until then.
        /// </summary>
        public FrmRecipeTypeInfo(ActionType actionType, Base_RecipeType base_RecipeType)
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.CenterScreen;
            if (actionType == ActionType.Modify)
            {
                this._recipetype = base_RecipeType;
            }

            this._actionType = actionType;
        }
        /// <summary>
        /// The designer gives this button DialogResult.Cancel, so callers of ShowDialog receive
        /// Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        public Base_RecipeType RecipeType
        {
            get { return _recipetype; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            
            // Only an empty name is refused; a name made of spaces passes.
            if (string.IsNullOrEmpty(MNameTB.Text))
            {
                MessageBox.Show("配方类别名不能为空！！");
                MNameTB.Focus();
                return;
            }
            // The new object carries only the name and the remark. Its id keeps its default value,
            // so a caller editing a type has to copy the id back.
            Base_RecipeType newtype = new Base_RecipeType()
            {
                recipetype_Name = MNameTB.Text,
                remark = MCodeTB.Text
            };
            //判断别名是否存在
            List<Base_RecipeType> typelist = TechnicalHelper.getRecipeTypeList();
            // The duplicate check runs for every new type and for any edit that changes the name;
            // keeping the same name skips it. For example, editing "A" to "A" passes, while "A" to
            // "B" is refused when "B" already exists. The comparison is exact and case-sensitive.
            if (this._actionType == ActionType.Add
                    || (this._actionType == ActionType.Modify && this._recipetype.recipetype_Name != newtype.recipetype_Name))
            {
                if (typelist.Exists(m => m.recipetype_Name == newtype.recipetype_Name))
                {
                    MessageBox.Show("配方类别名已存在！！请更换配方类别名！！");
                    return;
                }
            }
            if ((this._actionType == ActionType.Modify && this._recipetype.recipetype_Name != newtype.recipetype_Name))
            {
                if (typelist.Exists(m => m.recipetype_Name == newtype.recipetype_Name))
                {
                    MessageBox.Show("配方类别名已存在！！请更换配方类别名！！");
                    return;
                }
            }
            this._recipetype = newtype;
            // Setting DialogResult on a modal form closes it and makes ShowDialog return OK.
            this.DialogResult = DialogResult.OK;
        }

        private void FrmRecipeTypeInfo_Load(object sender, EventArgs e)
        {
            // InitUI and InitData both read _actionType, which the constructor set.
            this.InitUI();
            this.InitData();
        }

        private void InitData()
        {
            this.MNameTB.Text = "" ;
            this.MCodeTB.Text = "" ;
            if (this._actionType == ActionType.Modify)
            {
                this.MNameTB.Text = this._recipetype.recipetype_Name;
                this.MCodeTB.Text = this._recipetype.remark;
            }

        }

        private void InitUI()
        {
            //标题信息
            string titleStr = "";
            // Any mode other than Add or Modify keeps the designer's title.
            if (this._actionType == ActionType.Add)
            {
                titleStr = ResourceService.GetString("Minofen_Action_ChemicalWeighing_MaterialManage_FrmRecipeType_Text_Add");
                this.Text = StringParser.Parse(titleStr);
            }
            else if (this._actionType == ActionType.Modify)
            {
                titleStr = ResourceService.GetString("Minofen_Action_ChemicalWeighing_MaterialManage_FrmRecipeType_Text_Modify");
                this.Text = StringParser.Parse(titleStr);
            }
            //配方类别名
            titleStr = ResourceService.GetString("Minofen_Action_ChemicalWeighing_MaterialManage_FrmRecipeType_label1_Text");
            this.label1.Text = StringParser.Parse(titleStr);
            //备注
            titleStr = ResourceService.GetString("Minofen_Action_ChemicalWeighing_MaterialManage_FrmRecipeType_label2_Text");
            this.label2.Text = StringParser.Parse(titleStr);
        }
    }
}
