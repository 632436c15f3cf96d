/*
 * Re-sends the recipe of a plan that is already running to the PLC when the user triggers it from
 * the plan grid. Run reads the single selected grid row and goes on only when its state text is
 * the running state. It then loads the plan and hands it to WriteRecipeInfoToPLC. On success it
 * stamps a new begin time and saves the plan; on failure it shows a message box.
 * WriteRecipeInfoToPLC pushes plan counts, material weights and process parameters one by one and
 * sets the recipe-finished flag last, turning any exception into false. In the running branch the
 * static ReloadPlan event is raised after either outcome.
 */
using System;
using System.Linq;
using ICSharpCode.Core;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan;
using Zenrolor.Action.Base;
using System.Windows.Forms;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan.entity;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.ChemicalWeighingPlc;
using System.Text;

namespace Zenrolor.Action.ChemicalWeighing.Product
{
    /// <summary>
    /// 重传配方
    /// </summary>
    public class ReloadPlanInfo : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// Kept from the latest Run call once the grid control has been found, so the selection
        /// check can set IsReturn on it.
        /// </summary>
        private RuntimeParameter _runtime;

        /// <summary>
        /// 当重传计划结束后发生
        /// </summary>
        /// <remarks>更新按钮状态和计划界面内容</remarks>
        public static event EventHandler ReloadPlan;

        /// <summary>
        /// 计划列表网格控件
        /// </summary>
        private DbMCControl _clientGridControl = null;
        /// <summary>
        /// Plan id copied from the selected row by the latest Run; the cell is read with an as
        /// string cast, so a non-string cell value yields null.
        /// </summary>
        private string selectedPlanId = null;
        /// <summary>
        /// Compared against the running-state text; a null here falls into the else branch like any
        /// other state.
        /// </summary>
        private string selectedPlanState = null;

        /// <summary>
        /// 重传计划业务逻辑
        /// </summary>
        /// <param name="runtime"></param>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            LoggingService<ReloadPlanInfo>.Debug("重传计划信息...");
            #region MyRegion
            // Takes the first client control registered under the Base_PlanInfo key; an empty
            // result gives null and the check below ends the action.
            DbMCControl clientGridControl = GetDbMCControlByKey(DataSourceFactory.MCDbType.Client, "Base_PlanInfo").FirstOrDefault();

            //如果获取不到控件，退出
            if (clientGridControl == null)
            {
                LoggingService<ReloadPlanInfo>.Error("{生产计划-重传计划信息}  缺少计划列表网格控件...");
                return;
            }
            this._runtime = runtime;
            _clientGridControl = clientGridControl;
            #endregion
            var gridView = _clientGridControl.BaseControl as System.Windows.Forms.DataGridView;

            //判断是否选中了一行数据
            if (gridView.SelectedRows.Count != 1)
            {
                // Zero selected rows and several selected rows both land here; IsReturn tells the
                // caller the action stopped early.
                var message = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_ModifyPlanNumAction_msg1_1"));
                MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                _runtime.IsReturn = true;
                return;
            }
            //获取选中的行的 计划id
            selectedPlanId = gridView.SelectedRows[0].Cells["plan_Id"].Value as string;
            selectedPlanState = gridView.SelectedRows[0].Cells["plan_state"].Value as string;
            // Only a plan whose state cell holds exactly the running-state text is re-sent; any
            // other value shows the notice in the else branch.
            if (selectedPlanState == "执行中")
            {
                //获取计划明细信息
                Base_PlanInfo base_PlanInfo = PlanHelper.getPlanInfoByPlanId(selectedPlanId);

                // The write runs synchronously; its false result covers both a failed PLC write
                // and any exception caught inside it.
                if (WriteRecipeInfoToPLC(base_PlanInfo))
                {
                    LoggingService<StopAction>.Debug("{生产计划-计划下传}  计划重传成功...");
                    // Only after a successful write, the begin time is reset to the current time
                    // in 24-hour yyyy-MM-dd HH:mm:ss form and then persisted.
                    base_PlanInfo.plan_beginTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    PlanHelper.UpdateBasePlanStateInfo(base_PlanInfo);
                }
                else
                {
                    MessageBox.Show("计划重传失败!");
                }
                //重传计划
                if (ReloadPlan != null)
                {
                    // Raised whenever a running plan was processed, whether the write succeeded or
                    // not, with the root control as sender.
                    ReloadPlan(runtime.BaseControl.MCRoot, EventArgs.Empty);
                }
            }
            else
            {
                MessageBox.Show("仅限重传执行中的计划", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// 将当前配方信息写入PLC
        /// </summary>
        public static bool WriteRecipeInfoToPLC(Base_PlanInfo base_PlanInfo)
        {
            // Everything sits inside one try, so a parse failure, a missing lookup or a PLC
            // exception ends the method with false instead of propagating.
            try
            {
                #region 初始化数据
                // The recipe record supplies recipeId for the material and parameter lookups
                // below.
                Base_RecipeInfo recipeInfo = RecipeHelper.GetRecipeById(base_PlanInfo.recipe_Id);
                // plan_Id must be a numeric string; for example "000000123" converts to 123, which
                // is the value sent as the plan number.
                int iPlanNo = Convert.ToInt32(base_PlanInfo.plan_Id); //计划ID
                object[] objplanNo = new object[9]; //计划ID(数组格式)
                // Splits the first nine characters of plan_Id into one-character strings, e.g.
                // "000000123" gives "0" through "3"; a shorter id makes Substring throw and the
                // catch returns false.
                for (int i = 0; i < 9; i++)
                {
                    objplanNo[i] = base_PlanInfo.plan_Id.Substring(i, 1);
                }
                //配方基础信息
                bool bPcPlanNo = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_PlanNo, iPlanNo.ToSiemensPLCDataArray()); //计划号
                // Each write returns its own success flag, and every write below is attempted in
                // sequence even after an earlier one fails; the flags are only combined at the
                // end.
                bool bPcRecipeCode = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_RecipeCode, int.Parse(base_PlanInfo.recipe_Id)); //配方码
                // The recipe name slot receives the same parsed recipe_Id integer as the recipe
                // code slot.
                bool bPcRecipeName = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_RecipeName, int.Parse(base_PlanInfo.recipe_Id)); //配方名
                bool bPcSetCarNumber = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SetCarNumber, base_PlanInfo.car_Amount); //设置车数
                bool bPcSetGeNumber = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SetGeNumber, base_PlanInfo.grid_Amount); //设置锅数
                bool bPcSetLineNumber = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SetLineNumber, base_PlanInfo.line_Amount); //设置使用线数

                //配方重量
                var recipeDetailList = RecipeHelper.GetRecipeMaterialInfoByRecipeId(recipeInfo.recipeId);
                //本段VCC重量
                Base_RecipeMaterial baseRecipeMaterial = recipeDetailList.Where(x => x.materialName.Contains("VCC")).FirstOrDefault();
                // Uses the first material whose name contains VCC; if none matches, FirstOrDefault
                // yields null, reading materialWeight throws, and the method returns false through
                // the catch.
                decimal decPcVccJl = baseRecipeMaterial.materialWeight;
                // Weights are decimals narrowed to float for the PLC, e.g. 12.5m becomes 12.5f;
                // values with more significant digits than a float holds are rounded.
                bool bPcVccJl = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_VCCJl, (float)decPcVccJl);
                //本段GFA重量
                Base_RecipeMaterial baseRecipeMaterial2 = recipeDetailList.Where(x => x.materialName.Contains("GFA")).FirstOrDefault();
                decimal decPcGfaJl = baseRecipeMaterial2.materialWeight;
                bool bPcGfaJl = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_GFAJl, (float)decPcGfaJl);
                //本段树脂重量
                Base_RecipeMaterial baseRecipeMaterial3 = recipeDetailList.Where(x => x.materialName.Contains("树脂")).FirstOrDefault();
                decimal decPcSzJl = baseRecipeMaterial3.materialWeight;
                bool bPcSzJl = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SZJl, (float)decPcSzJl);
                #endregion 初始化数据

                #region 参数
                // Fetched once with an empty material argument; every parameter below is picked
                // from this list by a substring of its name, with the same null-to-false behaviour
                // as the materials.
                var cratParamList = RecipeHelper.GetCratParamListByRecipeAndMaterial(recipeInfo.recipeId, string.Empty);
                //40-混料速度1
                var baseRecipeCratParam40 = cratParamList.Where(x => x.paramName.Contains("混料速度1")).FirstOrDefault();
                // Speeds and times are integer PLC values, so paramValue must parse with
                // int.Parse; text such as "1.5" throws and the method returns false.
                int paramValue40 = int.Parse(baseRecipeCratParam40.paramValue);
                bool bPcHlsd1 = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsd1, paramValue40);

                //41-混料速度2
                var baseRecipeCratParam41 = cratParamList.Where(x => x.paramName.Contains("混料速度2")).FirstOrDefault();
                int paramValue41 = int.Parse(baseRecipeCratParam41.paramValue);
                bool bPcHlsd2 = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsd2, paramValue41);

                //42-混料速度3
                var baseRecipeCratParam42 = cratParamList.Where(x => x.paramName.Contains("混料速度3")).FirstOrDefault();
                int paramValue42 = int.Parse(baseRecipeCratParam42.paramValue);
                bool bPcHlsd3 = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsd3, paramValue42);

                //43-进料时间
                var baseRecipeCratParam43 = cratParamList.Where(x => x.paramName.Contains("进料时间")).FirstOrDefault();
                int paramValue43 = int.Parse(baseRecipeCratParam43.paramValue);
                bool bPcJlsj = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Jlsj, paramValue43);

                //44-混料时间
                var baseRecipeCratParam44 = cratParamList.Where(x => x.paramName.Contains("混料时间")).FirstOrDefault();
                int paramValue44 = int.Parse(baseRecipeCratParam44.paramValue);
                bool bPcHlsj = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsj, paramValue44);

                //VCC加料误差
                var baseRecipeCratParam45 = cratParamList.Where(x => x.paramName.Contains("VCC加料误差")).FirstOrDefault();
                // Tolerances are parsed as decimal and sent as float, so fractional text such as
                // "0.2" is accepted here, unlike the integer parameters above.
                decimal paramValue45 = decimal.Parse(baseRecipeCratParam45.paramValue);
                bool bPcVCCJlWc = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_VCCJlWc, (float)paramValue45);

                //GFA加料误差
                var baseRecipeCratParam46 = cratParamList.Where(x => x.paramName.Contains("GFA加料误差")).FirstOrDefault();
                decimal paramValue46 = decimal.Parse(baseRecipeCratParam46.paramValue);
                bool bPcGFAJlWc = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_GFAJlWc, (float)paramValue46);

                //树脂加料误差
                var baseRecipeCratParam47 = cratParamList.Where(x => x.paramName.Contains("树脂加料误差")).FirstOrDefault();
                decimal paramValue47 = decimal.Parse(baseRecipeCratParam47.paramValue);
                bool bPcSZJlWc = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SZJlWc, (float)paramValue47);
                #endregion

                //写入配方完成
                bool bPcRpFinished = bPcPlanNo && bPcRecipeCode && bPcRecipeName && bPcSetCarNumber && bPcSetGeNumber && bPcSetLineNumber && bPcVccJl && bPcGfaJl && bPcSzJl
                    && bPcHlsd1 && bPcHlsd2 && bPcHlsd3 && bPcJlsj && bPcHlsj
                    && bPcVCCJlWc && bPcGFAJlWc && bPcSZJlWc
                    && BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_RpFinished, true);
                // Because && short-circuits, the recipe-finished flag is written only when all
                // seventeen earlier writes succeeded, so the PLC is never told the recipe is
                // complete after a partial download.
                if (!bPcRpFinished)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Callers only see false, so Run shows its generic failure box while the detail
                // stays in the log.
                LoggingService<ReloadPlanInfo>.Error("{生产计划-计划下传}  计划重传异常:" + ex.Message, ex);
                return false;
            }

            return true;
        }
    }
}
