/*
 * Modal dialog for entering a material's name and code, used both to add a new material and to
 * edit an existing one. The action type given to the constructor picks the window title at load
 * time and, for Modify, pre-fills the two text boxes from the passed material. On OK the inputs
 * are checked for emptiness and for clashes with materials already in the database. Only a valid
 * entry replaces the stored material and sets DialogResult to OK, and callers then read the result
 * through Material.
 */
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using ICSharpCode.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.MaterialManage
{
    public partial class FrmMaterial : Form
    {
        /// <summary>
        /// Defaults to Add, so the parameterless constructor yields an add dialog.
        /// </summary>
        private ActionType _actionType = ActionType.Add;
        private Base_MaterialInfo _material = null;

        public FrmMaterial()
        {
            InitializeComponent();
        }

        public FrmMaterial(ActionType actionType)
        {
            InitializeComponent();
            _actionType = actionType;
        }

        public FrmMaterial(ActionType actionType, Base_MaterialInfo material)
        {
            InitializeComponent();
            _actionType = actionType;
            _material = material;
        }

        /// <summary>
        /// Before a successful OK this is the object given to the constructor, or null in Add mode;
        /// afterwards it is a new object carrying only the entered name and code.
        /// </summary>
        public Base_MaterialInfo Material
        {
            get { return _material; }
        }

        private void FrmMaterial_Load(object sender, EventArgs e)
        {
            InitUI();
            InitData();
        }

        /// <summary>
        /// 初始化主界面
        /// </summary>
        public void InitUI()
        {
            if (_actionType == ActionType.Add)
            {
                this.Text = StringParser.Parse(ResourceService.GetString("Minofen_Action_ChemicalWeighing_MaterialManage_FrmMaterial_Text_Add"));
            }
            else if (_actionType == ActionType.Modify)
            {
                this.Text = StringParser.Parse(ResourceService.GetString("Minofen_Action_ChemicalWeighing_MaterialManage_FrmMaterial_Text_Modify"));
            }

            label1.Text = StringParser.Parse(ResourceService.GetString("Minofen_Action_ChemicalWeighing_MaterialManage_FrmMaterial_label1_Text"));
            label2.Text = StringParser.Parse(ResourceService.GetString("Minofen_Action_ChemicalWeighing_MaterialManage_FrmMaterial_label2_Text"));
        }

        /// <summary>
        /// 初始化需要修改信息的界面
        /// </summary>
        public void InitData()
        {
            // Modify mode needs a material passed in, because its fields are read here without a
            // null check.
            if (_actionType == ActionType.Modify)
            {
                MNameTB.Text = _material.materialName;
                MCodeTB.Text = _material.materialId;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(MNameTB.Text))
            {
                MessageBox.Show("物料名不能为空！！");
                MNameTB.Focus();
            }
            else if (string.IsNullOrEmpty(MCodeTB.Text))
            {
                MessageBox.Show("物料编码不能为空！！");
                MCodeTB.Focus();
            }
            else
            {
                Base_MaterialInfo material = new Base_MaterialInfo()
                {
                    materialName = MNameTB.Text,
                    materialId = MCodeTB.Text
                };
                // Reads every material from the database on each OK press, so clashes are checked
                // against current stored data.
                List<Base_MaterialInfo> material_list = Zenrolor.Action.ChemicalWeighing.MaterialManage.MaterialHelper.getMaterialList();
                // Add mode, or Modify with both fields changed, checks name and code against all
                // rows; e.g. editing (Salt, M01) to (Sugar, M02) fails if any row already has
                // Sugar or M02.
                if (_actionType == ActionType.Add || (_actionType == ActionType.Modify && _material.materialName != material.materialName && _material.materialId != material.materialId))
                {
                    if (material_list.Exists(m => m.materialName == material.materialName))
                    {
                        MessageBox.Show("物料名已存在！！请更换物料名！！");
                        return;
                    }
                    else if (material_list.Exists(u => u.materialId == material.materialId))
                    {
                        MessageBox.Show("物料编码已存在！！请更换物料编码！！");
                        return;
                    }
                }
                // When only one field changed, only that field is checked, so the material's own
                // unchanged value never counts as a clash; with neither changed, no check runs.
                if (_actionType == ActionType.Modify && _material.materialName != material.materialName && _material.materialId == material.materialId)
                {
                    if (material_list.Exists(m => m.materialName == material.materialName))
                    {
                        MessageBox.Show("物料名已存在！！请更换物料名！！");
                        return;
                    }
                }
                if (_actionType == ActionType.Modify && _material.materialName == material.materialName && _material.materialId != material.materialId)
                {
                    if (material_list.Exists(u => u.materialId == material.materialId))
                    {
                        MessageBox.Show("物料编码已存在！！请更换物料编码！！");
                        return;
                    }
                }
                _material = material;
                // Setting DialogResult closes the modal dialog; after any failed check above, the
                // dialog stays open.
                this.DialogResult = DialogResult.OK;
            }

        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
