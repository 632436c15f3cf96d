/*
 * Re-sends an executing plan and its recipe to the PLC. Run requires exactly one selected row in
 * the Base_PlanInfo grid and reads the row's plan id and state text. Only for the state 执行中 does
 * it load the plan and call WriteRecipeInfoToPLC. That method looks up the recipe, its materials
 * and its craft parameters, and writes the plan, recipe and amount tags, three material weights,
 * three speeds, two times and three tolerances, with the recipe-finished flag last. Any exception
 * along the way yields false and a failure dialog.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan.entity;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using Zenrolor.Basic;
using static Zenrolor.Basic.DataSourceFactory;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    class ProductionBudgetAction : ChemicalWeighingAction, IAction
    {
        private DbMCControl _clientGridControl = null;
        /// <summary>
        /// Plan id and state text read from the selected row on each Run; they are overwritten on
        /// every call.
        /// </summary>
        private string selectedPlanId = null;//当前选中计划编码
        private string selectedPlanState = null;//当前选中计划状态
        private RuntimeParameter _runtime;
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;
            LoggingService<ReloadPlanInfo>.Debug( "重传计划信息...");
            // 计划列表网格
            DbMCControl clientGridControl = GetDbMCControlByKey(MCDbType.CW, "Base_PlanInfo").FirstOrDefault();
            // A missing grid is only logged; no dialog is shown.
            if (clientGridControl == null)
            {
                LoggingService<ReloadPlanInfo>.Error( "{生产计划-重传计划信息}  缺少计划列表网格控件...");
                return;
            }
            _clientGridControl = clientGridControl;

            DataGridView clientGrid = _clientGridControl.BaseControl as DataGridView;
            // Any row count other than one shows a prompt and also sets runtime.IsReturn, which
            // the other early returns do not.
            if (clientGrid.SelectedRows.Count != 1)
            {
                string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_ModifyPlanNumAction_msg1_1"));
                MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                _runtime.IsReturn = true;
                return;
            }

            selectedPlanId = clientGrid.SelectedRows[0].Cells["plan_Id"].Value as string;
            // The as string casts yield null when a cell holds a non-string value, and a null
            // state then fails the comparison below.
            selectedPlanState = clientGrid.SelectedRows[0].Cells["plan_state"].Value as string;

            //执行中的计划：才可进行重传计划操作  1：PLC下发成功过   creatTime ！ NULL  才是 执行中的计划
            if (selectedPlanState == "执行中")
            {
                //根据计划编号，获取计划信息
                Base_PlanInfo basePlanInfo = PlanHelper.getPlanInfoByPlanId(selectedPlanId);
                // Success is reported only when every individual PLC write returned true.
                if (WriteRecipeInfoToPLC(basePlanInfo))
                {
                    LoggingService<StopAction>.Debug("{生产计划-计划下传}  计划重传成功...");
                    MessageBox.Show("计划重传成功!");
                }
                else
                {
                    MessageBox.Show("计划重传失败!");
                }
            }
            else
            {
                // Every other state, including a null one, is refused with this prompt.
                MessageBox.Show("仅限重传执行中的计划", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// 往PLC写入配方信息
        /// </summary>
        /// <returns></returns>
        public static bool WriteRecipeInfoToPLC(Base_PlanInfo base_PlanInfo)
        {
            // The writes happen one after another; any exception stops the sequence and returns
            // false through the catch.
            try
            {
                //配方信息
                Base_RecipeInfo base_RecipeInfo = RecipeHelper.GetRecipeById(base_PlanInfo.recipe_Id);
                //计划编号
                int planId = Convert.ToInt32(base_PlanInfo.plan_Id);
                object[] planIdToPLCData = planId.ToSiemensPLCDataArray();
                bool planIdIsSuccess = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_PlanNo, planIdToPLCData);

                //配方编码
                bool recipeCodeIsSuccess = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_RecipeCode, int.Parse(base_PlanInfo.recipe_Id));
                //配方名称
                bool recipeNameIsSuccess = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_RecipeName, int.Parse(base_PlanInfo.recipe_Id));
                //约车车数
                bool rCarNumberIsSuccess = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SetCarNumber, base_PlanInfo.car_Amount);
                //约格数
                bool rGeNumberIsSuccess = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SetGeNumber, base_PlanInfo.grid_Amount);
                //约线数
                bool rLineNumberIsSuccess = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SetLineNumber, base_PlanInfo.line_Amount);

                // The material list is fetched once and searched three times below.
                List<Base_RecipeMaterial> base_RecipeMaterials = RecipeHelper.GetRecipeMaterialInfoByRecipeId(base_RecipeInfo.recipeId);

                //VCC加料量
                Base_RecipeMaterial base_RecipeMaterial_VCC = base_RecipeMaterials.Where(x => x.materialName.Contains("VCC")).FirstOrDefault();
                decimal VCCJLValue = base_RecipeMaterial_VCC.materialWeight;
                // Weights are stored as decimal and narrowed to float for the float write.
                bool VCCJlIsSuccess = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_VCCJl, (float)VCCJLValue);

                //GFA加料量
                Base_RecipeMaterial base_RecipeMaterial_GFA = base_RecipeMaterials.Where(x => x.materialName.Contains("GFA")).FirstOrDefault();
                decimal GFAJLValue = base_RecipeMaterial_GFA.materialWeight;
                bool GFAJlIsSuccess = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_GFAJl, (float)GFAJLValue);

                //树脂加料量
                Base_RecipeMaterial base_RecipeMaterial_SZ = base_RecipeMaterials.Where(x => x.materialName.Contains("树脂")).FirstOrDefault();
                decimal SZJLValue = base_RecipeMaterial_SZ.materialWeight;
                bool SZJlIsSuccess = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SZJl, (float)SZJLValue);

                //搅拌机速度1【输出速度1】
                List<Base_RecipeCratParam> base_RecipeCratParams = RecipeHelper.GetCratParamListByRecipeAndMaterial(base_RecipeInfo.recipeId, string.Empty);
                Base_RecipeCratParam base_RecipeCratParam_HLSD1 = base_RecipeCratParams.Where(x => x.paramName.Contains("混料速度1")).FirstOrDefault();
                // paramValue must be an integer string. For example, "120" is written as 120,
                // while "120.5" makes int.Parse throw and the method returns false.
                int HLSD1 = int.Parse(base_RecipeCratParam_HLSD1.paramValue);
                bool HLSD1IsSuccess = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsd1, HLSD1);

                //搅拌机速度2【输出速度2】
                Base_RecipeCratParam base_RecipeCratParam_HLSD2 = base_RecipeCratParams.Where(x => x.paramName.Contains("混料速度2")).FirstOrDefault();
                int HLSD2 = int.Parse(base_RecipeCratParam_HLSD2.paramValue);
                bool HLSD2IsSuccess = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsd2, HLSD2);

                //混料速度3
                Base_RecipeCratParam base_RecipeCratParam_HLSD3 = base_RecipeCratParams.Where(x => x.paramName.Contains("混料速度3")).FirstOrDefault();
                int HLSD3 = int.Parse(base_RecipeCratParam_HLSD3.paramValue);
                bool HLSD3IsSuccess = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsd3, HLSD3);

                //进料时间
                Base_RecipeCratParam base_RecipeCratParam_JLSJ = base_RecipeCratParams.Where(x => x.paramName.Contains("进料时间")).FirstOrDefault();
                int JLSJValue = int.Parse(base_RecipeCratParam_JLSJ.paramValue);
                bool JLSJIsSuccess = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Jlsj, JLSJValue);

                //混料时间
                Base_RecipeCratParam base_RecipeCratParam_HLSJ = base_RecipeCratParams.Where(x => x.paramName.Contains("混料时间")).FirstOrDefault();
                int HLSJValue = int.Parse(base_RecipeCratParam_HLSJ.paramValue);
                bool HLSJIsSuccess = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsj, HLSJValue);

                //VCC加料误差
                Base_RecipeCratParam base_RecipeCratParam_VCCJLWC = base_RecipeCratParams.Where(x => x.paramName.Contains("VCC加料误差")).FirstOrDefault();
                // Tolerances are parsed as decimal and then narrowed to float, so "0.5" is written
                // as 0.5f. A missing parameter or a non-numeric value throws here.
                decimal VCCJLWCValue = decimal.Parse(base_RecipeCratParam_VCCJLWC.paramValue);
                bool VCCJLWCIsSuccess = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_VCCJlWc, (float)VCCJLWCValue);

                //GFA加料误差
                Base_RecipeCratParam base_RecipeCratParam_GFAJLWC = base_RecipeCratParams.Where(x => x.paramName.Contains("GFA加料误差")).FirstOrDefault();
                decimal GFAJLWCValue = decimal.Parse(base_RecipeCratParam_GFAJLWC.paramValue);
                bool GFAJLWCIsSuccess = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_GFAJlWc, (float)GFAJLWCValue);

                //树脂加料误差
                Base_RecipeCratParam base_RecipeCratParam_SZJLWC = base_RecipeCratParams.Where(x => x.paramName.Contains("树脂加料误差")).FirstOrDefault();
                decimal SZJLWCValue = decimal.Parse(base_RecipeCratParam_SZJLWC.paramValue);
                bool SZJLWCIsSuccess = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SZJlWc, (float)SZJLWCValue);

                //配方完成计算
                object[] rpFinishedData = new object[] { 1 };
                // Because && short-circuits, the finished flag is written only when all seventeen
                // earlier writes succeeded. If any of them failed, the flag is never sent and
                // false is returned, but the writes that succeeded have already reached the PLC.
                bool rpFinishedDataIsSuccess = planIdIsSuccess && recipeCodeIsSuccess && recipeNameIsSuccess && rCarNumberIsSuccess && rGeNumberIsSuccess && rLineNumberIsSuccess
                    && VCCJlIsSuccess && GFAJlIsSuccess && SZJlIsSuccess && HLSD1IsSuccess && HLSD2IsSuccess && HLSD3IsSuccess && JLSJIsSuccess && HLSJIsSuccess
                    && VCCJLWCIsSuccess && GFAJLWCIsSuccess && SZJLWCIsSuccess
                    && BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_RpFinished, rpFinishedData);

                return rpFinishedDataIsSuccess;
            }
            catch (Exception ex)
            {
                // Exceptions from lookups, parsing or null matches land here and are logged.
                // Writes made before the failure stay in the PLC.
                LoggingService<ProductionBudgetAction>.Error("{生产计划-重传计划信息}  计划重传失败..." + ex);
                return false;
            }
        }
    }
}
