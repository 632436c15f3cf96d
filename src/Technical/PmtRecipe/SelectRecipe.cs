/*
 * Loads weighing parameters for the row selected in the Base_RecipeMaterial grid. Run requires
 * that control to be a DataGridView. DoWork acts only when exactly one row is selected: it reads
 * recipe_Id from the row, queries RecipeHelper with the trimmed id and an empty string as the
 * second argument, and binds the result to the Base_CratParam grid. DataListShow turns pmt_Weighs
 * into a three-column string table of material name, set weight and set error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Zenrolor.Action.Base;
using ICSharpCode.Core;
using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan;
using System.Data;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe
{
    public class SelectRecipe : ChemicalWeighingAction, IAction
    {
        private RuntimeParameter _runtime;
        private DbMCControl _materialGridControl = null;
        private DbMCControl _cratParamGridControl = null;
        private Pmt_recipe pmt_Recipe = null;
        private List<Pmt_weigh> pmt_Weighs = null;

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;
            DbMCControl materialControl = GetDbMCControlByKey(DataSourceFactory.MCDbType.Basic, "Base_RecipeMaterial").FirstOrDefault();
            if (materialControl == null || !(materialControl.BaseControl is DataGridView))
            {
                LoggingService<RefreshAction>.Error("｛配方管理—删除配方｝缺少配方管理控件...");
                return;
            }
            _materialGridControl = materialControl;
            DoWork();
        }

        protected void DoWork()
        {
            DataGridView dgv = _materialGridControl.BaseControl as DataGridView;
            // Zero or several selected rows leave the parameter grid unchanged.
            if (dgv.SelectedRows.Count == 1)
            {
                string material_Id = null;
                #region 加载称量参数
                // The parameter control is looked up on every selection, not cached from an
                // earlier run.
                DbMCControl control = GetDbMCControlByKey(DataSourceFactory.MCDbType.Basic, "Base_CratParam").FirstOrDefault();
                if (control == null || !(control.BaseControl is DataGridView))
                {
                    LoggingService<RefreshAction>.Error("｛配方管理—选择配方｝缺少配方物料显示控件...");
                    return;
                }
                _cratParamGridControl = control;
                DataGridView dgv_crat = _cratParamGridControl.BaseControl as DataGridView;
                // Cells are read by column name, so the material grid must have columns named
                // recipe_Id and material_Id.
                string recipe_Id = dgv.SelectedRows[0].Cells["recipe_Id"].Value as string;
                material_Id = dgv.SelectedRows[0].Cells["material_Id"].Value as string;
                // material_Id is read above, but the query receives an empty string in its place.
                DataTable dt_crat = RecipeHelper.GerCratParamByRecipeAndMaterial(recipe_Id.Trim(), "");
                lock ("")
                {
                    // A null query result keeps the previous binding instead of clearing the grid.
                    if (_cratParamGridControl != null && dt_crat != null)
                    {
                        // The source is cleared to null before the new table is assigned.
                        _cratParamGridControl.BaseControl.BindDataSource = null;
                        _cratParamGridControl.BaseControl.BindDataSource = dt_crat;
                    }
                }
                #endregion
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// 加载自动上传列表
        /// </summary>
        private System.Data.DataTable DataListShow()
        {
            System.Data.DataTable table = null;
            // With pmt_Weighs null or empty the method returns null, not an empty table.
            if (pmt_Weighs != null && pmt_Weighs.Count > 0)
            {
                table = new System.Data.DataTable();
                System.Data.DataColumn dc_materialName = new System.Data.DataColumn("Material_Name", Type.GetType("System.String"));
                System.Data.DataColumn dc_Set_Weight = new System.Data.DataColumn("Set_Weight", Type.GetType("System.String"));
                System.Data.DataColumn dc_Set_Error = new System.Data.DataColumn("Set_Error", Type.GetType("System.String"));
                table.Columns.Add(dc_materialName);
                table.Columns.Add(dc_Set_Weight);
                table.Columns.Add(dc_Set_Error);
                for (int i = 0; i < pmt_Weighs.Count; i++)
                {
                    DataRow dr = table.NewRow();
                    Base_MaterialInfo materialInfo = PlanHelper.GetPmt_material(pmt_Weighs[i].Material_ID);
                    // A weigh whose material lookup fails or has no name is skipped with continue
                    // before the row is added. For example, three weighs with the middle material
                    // unknown give two rows.
                    if (materialInfo != null && materialInfo.materialName != null)
                    {
                        dr["Material_Name"] = materialInfo.materialName;
                    }
                    else
                    {
                        continue;
                    }
                    // Weight and error are stored as text through ToString, matching the
                    // string-typed columns created above.
                    dr["Set_Weight"] = pmt_Weighs[i].Set_Weight.ToString();
                    dr["Set_Error"] = pmt_Weighs[i].Set_Error.ToString();
                    table.Rows.Add(dr);
                }
            }
            return table;
        }
    }
}
