/*
 * Sends a production plan chosen in a grid, with its recipe, to the PLC, then follows the plan
 * until the PLC reports it done. Run checks that exactly one row is selected, checks the row's
 * state and four PLC handshake signals, and calls WriteRecipeInfoToPLC. That method writes the
 * plan number, counts, material weights, process parameters and tolerances, and then sets the
 * recipe-finished flag. On success the plan is stored as running with a start time, and
 * DownloadPlan is raised. readPlanState polls the PLC every three seconds, records finished
 * counts, marks plans complete and sends the next auto-start plan through writeToPlc.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan.entity;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using Zenrolor.Basic;
using static Zenrolor.Basic.DataSourceFactory;
using Zenrolor.Controls.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
   /// <summary>
   /// Implements IAction through Run. The four instance fields are filled during a Run call and
   /// read only inside it.
   /// </summary>
   public  class PlanDownloadAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// _runtime and _clientGridControl are assigned only after the plan grid control is found,
        /// so a run without that control leaves their earlier values in place.
        /// </summary>
        private RuntimeParameter _runtime = null;
        private DbMCControl _clientGridControl = null;
        /// <summary>
        /// Plan id and state text from the selected grid row. Each becomes null if its cell value
        /// is not a string, because it is read with "as string".
        /// </summary>
        private string selectedPlanId = null;
        private string selectedPlanState = null;
        /// <summary>
        /// Static, so handlers see downloads from every instance. It is raised with the runtime's
        /// MCRoot as sender and EventArgs.Empty after each download attempt, but only when the PLC
        /// signals were ready.
        /// </summary>
        public static event EventHandler DownloadPlan;
        /// <summary>
        /// Entry point for the action. Every outcome is reported through a log entry, a message box
        /// or the DownloadPlan event; nothing is returned to the caller.
        /// </summary>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            LoggingService<AutoDownloadAction>.Debug("下传计划信息...");
            // Takes the first client grid registered under the key "Base_PlanInfo", or null when
            // there is none.
            DbMCControl control = GetDbMCControlByKey(MCDbType.ClientGrid, "Base_PlanInfo").FirstOrDefault();
            if (control == null)
            {
                LoggingService<PlanDownloadAction>.Error("{生产计划-修改计划信息}  缺少计划列表网格控件...");
            }
            else
            {
                _runtime = runtime;
                _clientGridControl = control;
                // If the grid's base control is not a DataGridView, the cast gives null and the
                // SelectedRows access below throws.
                DataGridView gridView = (_clientGridControl.BaseControl as DataGridView);
                // Zero selected rows and several selected rows are both refused with the same
                // localized message.
                if (gridView.SelectedRows.Count != 1)
                {
                    string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_ModifyPlanNumAction_msg1_1"));
                    MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Only this no-selection exit sets IsReturn. The completed-plan exit below
                    // returns without touching it.
                    _runtime.IsReturn = true;
                    return;
                }
                selectedPlanId = gridView.SelectedRows[0].Cells["plan_Id"].Value as string;
                selectedPlanState = gridView.SelectedRows[0].Cells["plan_state"].Value as string;
                // In effect only the "已完成" (completed) state stops the download. "待执行" and any
                // other state, including null, fall through to the PLC signal check.
                if(selectedPlanState!="待执行")
                {
                    if(selectedPlanState=="已完成")
                    {
                        MessageBox.Show("计划已执行完成请勿重复下传", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                }
                //判断信号是否已准备好
                if (BasePlcHelper.Instance.GH_PC_ConfirmOnline.NowValue.ToInt() == 1 && BasePlcHelper.Instance.GH_PC_ConfirmRemote.NowValue.ToInt() == 1 && BasePlcHelper.Instance.GH_PC_ConfirmReady.NowValue.ToInt() == 1 && BasePlcHelper.Instance.GH_PC_ConfirmRun.NowValue.ToInt() == 0)
                { 
                
                    // Reached only when online, remote and ready each read 1 and run reads 0.
                    Base_PlanInfo base_PlanInfo =  PlanHelper.getPlanInfoByPlanId(selectedPlanId);  
                    // The download reports a single bool. Any failed write or thrown exception
                    // inside gives false, and the plan record is then left unchanged.
                    if (WriteRecipeInfoToPLC(base_PlanInfo)) //计划下传
                    {
                        LoggingService<StopAction>.Debug("{生产计划-计划下传}  计划下传成功...");
                        // State 1 is the same "执行中" (running) value that readPlanState writes. The
                        // start time is local time in the form yyyy-MM-dd HH:mm:ss.
                        base_PlanInfo.plan_State = 1;
                        base_PlanInfo.plan_beginTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        //更新计划信息
                        PlanHelper.UpdateBasePlanStateInfo(base_PlanInfo);
                    }
                    else
                    {
                        MessageBox.Show("计划下传失败!!!");
                    }

                    // Raised after both success and failure, so handlers cannot tell the outcome
                    // from the event alone.
                    if (DownloadPlan != null)
                    {
                        DownloadPlan(_runtime.BaseControl.MCRoot, EventArgs.Empty);
                    }
                }
                else
                {
                    // No event is raised on this path.
                    MessageBox.Show("下位机信号未准备好!!!");
                }
           
                

            }

           
        }
        /// <summary>
        /// 读取配方
        /// </summary>
        /// <returns></returns>
        public string readRecipeId()
        {

            int[] recipeCode;
            // The PLC fills recipeCode, and intArrayToStr turns it into a string of its positive
            // elements, so {12, 0, 5} yields "125".
            BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.ChemicalWeighing_PC_RecipeCode, out recipeCode);
            //读取配方号
            string id = intArrayToStr(recipeCode);
            return id;

        }
        /// <summary>
        /// 循环读取计划状态判断计划是否执行完成
        /// </summary>
        public void readPlanState()
        {
            // Blocks the calling thread. The loop ends only through the break below, after a plan
            // finishes with no auto-start plan after it.
            while (true)
            {
                //获取下位机设置车数
                int[] SetCarNumber;
                BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.ChemicalWeighing_PC_SetCarNumber, out SetCarNumber);
                //获取下位机实际车数
                int[] RealNumber;
                BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveFinishedNum, out RealNumber);
                //计划号
                int[] PlanNo;
                BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.ChemicalWeighing_PC_PlanNo, out PlanNo);
                //计划状态  0表示计划执行完成  1表示计划执行中
                int[] planStatus;
                BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_ConfirmRun, out planStatus);
                // The plan number words are turned into an int by ToSiemensInt32. A value of 0
                // counts as "no plan loaded", and that poll is skipped.
                string planid = DataProcessor.ToSiemensInt32(PlanNo) == 0 ? "" : DataProcessor.ToSiemensInt32(PlanNo).ToString();
                if (planid != "")
                {
                    // The plan is read fresh from the store on every poll. Only RealNumber[0] is
                    // copied into real_Amount.
                    Base_PlanInfo base_PlanInfo = PlanHelper.getPlanInfoByPlanId(planid);
                    //获取下位机实际加工车数
                    base_PlanInfo.real_Amount = RealNumber[0];
                    //如果 计划车数===实际完成车数说明计划完成
                    if (base_PlanInfo.plan_Amount == base_PlanInfo.real_Amount)
                    {
                        // Example: with plan_Amount 5, polls reading 3 and then 4 store state 1.
                        // The poll that reads 5 stores state 2 and moves on to the next plan.
                        base_PlanInfo.plan_State = 2;//已完成
                        //更新数据库
                        PlanHelper.UpdateBasePlanInfo(base_PlanInfo);
                        LoggingService<StopAction>.Info($"{{生产计划-计划下传}}  计划{planid}执行完成...");
                        // The next plan is looked up by this plan's plan_order. A run_Type of 0
                        // means it starts automatically.
                        Base_PlanInfo nextPlan = PlanHelper.getNextPlanInfoByPlanOrder(base_PlanInfo.plan_order);
                        //如果下一个计划的启动类型为自动启动，则下传下一个计划，否则结束循环
                        if (nextPlan != null && nextPlan.run_Type == 0)
                        {
                            // writeToPlc has no try/catch. A missing recipe, material or parameter
                            // throws out of this loop and ends polling.
                            writeToPlc(nextPlan.recipe_Id, nextPlan.plan_Id);
                        }
                        else
                        {
                            // Reached when there is no next plan or it needs a manual start. The
                            // loop stops until readPlanState is called again.
                            break;
                        }
                    }
                    else
                    {
                        base_PlanInfo.plan_State = 1;//执行中
                        PlanHelper.UpdateBasePlanInfo(base_PlanInfo);
                    }
                }
                // Three-second poll interval. It also runs after a plan finishes and the next one
                // is written, so the new plan is first checked on the following pass.
                System.Threading.Thread.Sleep(3000);
            }
        }
        /// <summary>
        /// 计划下传
        /// </summary>
        /// <param name="base_PlanInfo"></param>
        /// <returns></returns>
        public static bool WriteRecipeInfoToPLC(Base_PlanInfo base_PlanInfo)
        {
            // Any exception, including bad numeric text, missing rows or missing parameters, is
            // logged and turned into false.
            try
            {
                Base_RecipeInfo recipe = RecipeHelper.GetRecipeById(base_PlanInfo.recipe_Id);
                // plan_Id must be numeric text. Otherwise Convert.ToInt32 throws and the method
                // returns false.
                int planId = Convert.ToInt32(base_PlanInfo.plan_Id);
                object[] writePLCDataCode = planId.ToSiemensPLCDataArray();
                //计划号
                bool planNoOk = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_PlanNo, writePLCDataCode);
                //配方号recipeId
                bool recipeCodeOk = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_RecipeCode, new object[] { int.Parse(base_PlanInfo.recipe_Id) });
                //配方名称
                bool recipeNameOk = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_RecipeName, new object[] { int.Parse(base_PlanInfo.recipe_Id) });
                //设定车辆
                bool carNumberOk = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SetCarNumber, new object[] { base_PlanInfo.car_Amount });
                //设定格数
                bool gridNumberOk = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SetGeNumber, new object[] { base_PlanInfo.grid_Amount });
                //设定线数
                bool lineNumberOk = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SetLineNumber, new object[] { base_PlanInfo.line_Amount });
                // Weights are taken by position: indexes 0 to 4 go to the VCC, GFA, SZ, second VCC
                // and second GFA slots. The list order therefore decides which weight lands where,
                // and fewer than five materials throws and returns false.
                List<Base_RecipeMaterial> recipeMaterial = RecipeHelper.GetRecipeMaterialInfoByRecipeId(recipe.recipeId);
                //获取配方工艺参数
                Base_RecipeMaterial VCCMaterial = recipeMaterial[0];
                decimal vccjl = VCCMaterial.materialWeight;

                //VCC称量      
                bool vccWeightOk = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_VCCJl, (float)vccjl);
                Base_RecipeMaterial GFAMaterial = recipeMaterial[1];
                decimal gfajl = GFAMaterial.materialWeight;

                //GFA称量
                bool gfaWeightOk = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_GFAJl, (float)gfajl);
                Base_RecipeMaterial SZMaterial = recipeMaterial[2];
                decimal szjl = SZMaterial.materialWeight;

                //SZ称量                
                bool szWeightOk = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SZJl, (float)szjl);
                Base_RecipeMaterial VCCMaterial2 = recipeMaterial[3];
                decimal vccjl2 = VCCMaterial2.materialWeight;

                //VCC称量二
                bool vccWeight2Ok = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_VCC_2th, (float)vccjl2);
                Base_RecipeMaterial GFAMaterial2 = recipeMaterial[4];
                decimal gfajl2 = GFAMaterial2.materialWeight;

                //GFA称量二
                bool gfaWeight2Ok = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_GFA_2th, (float)gfajl2);
                // An empty material argument asks for the recipe's process parameters. Each one
                // below is the first whose name contains the given text.
                List<Base_RecipeCratParam> cratParamList = RecipeHelper.GetCratParamListByRecipeAndMaterial(recipe.recipeId, string.Empty);

                //----工艺参数----
                //混料速度1
                Base_RecipeCratParam Hlsd1 = cratParamList.Where(x => x.paramName.Contains("混料速度1")).FirstOrDefault();
                int hlsd1 = int.Parse(Hlsd1.paramValue);
                bool hlsd1Ok = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsd1, new object[] { hlsd1 });
                //混料速度2
                Base_RecipeCratParam Hlsd2 = cratParamList.Where(x => x.paramName.Contains("混料速度2")).FirstOrDefault();
                int hlsd2 = int.Parse(Hlsd2.paramValue);
                bool hlsd2Ok = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsd2, new object[] { hlsd2 });
                //混料速度3
                Base_RecipeCratParam Hlsd3 = cratParamList.Where(x => x.paramName.Contains("混料速度3")).FirstOrDefault();
                int hlsd3 = int.Parse(Hlsd3.paramValue);
                bool hlsd3Ok = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsd3, new object[] { hlsd3 });
                //进料时间
                Base_RecipeCratParam jlsj = cratParamList.Where(x => x.paramName.Contains("进料时间")).FirstOrDefault();
                int jlsjValue = int.Parse(jlsj.paramValue);
                bool jlsjOk = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Jlsj, new object[] { jlsjValue });
                //混料时间
                Base_RecipeCratParam hlsj = cratParamList.Where(x => x.paramName.Contains("混料时间")).FirstOrDefault();
                int hlsjValue = int.Parse(hlsj.paramValue);
                bool hlsjOk = BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsj, new object[] { hlsjValue });

                //罐A加料误差 ---
                Base_RecipeCratParam VCCjlwc =cratParamList.Where(x => x.paramName.Contains("罐A加料误差")).FirstOrDefault();
                // Tolerances are parsed as decimal and written as float, so values beyond float
                // precision are rounded.
                decimal vccjlwc = decimal.Parse(VCCjlwc.paramValue);
                bool vccJlWcOk = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_VCCJlWc, (float)vccjlwc);
                //罐B加料误差 ---
                Base_RecipeCratParam GFAjlwc = cratParamList.Where(x => x.paramName.Contains("罐B加料误差")).FirstOrDefault();
                decimal gfajlwc = decimal.Parse(GFAjlwc.paramValue);
                bool gfaJlWcOk = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_GFAJlWc, (float)gfajlwc);
                //SZ加料误差 ---
                Base_RecipeCratParam SZjlwc = cratParamList.Where(x => x.paramName.Contains("树脂加料误差")).FirstOrDefault();
                decimal szjlwc = decimal.Parse(SZjlwc.paramValue);
                bool szJlWcOk = BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SZJlWc, (float)szjlwc);

                //配方下传完毕后将确认配方信号值改为1
                int[] rpFinished;
                BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.ChemicalWeighing_PC_RpFinished, out rpFinished);

                // The && chain short-circuits. The final write that sets RpFinished to 1 runs only
                // when every earlier write returned true. All earlier writes are still attempted
                // even if one of them failed.
                bool recipeWritten = planNoOk && recipeCodeOk && recipeNameOk && carNumberOk && gridNumberOk && lineNumberOk && vccWeightOk && gfaWeightOk && szWeightOk && vccWeight2Ok && gfaWeight2Ok
                    && hlsd1Ok && hlsd2Ok && hlsd3Ok && jlsjOk && hlsjOk && vccJlWcOk && gfaJlWcOk && szJlWcOk
                    && BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_RpFinished, new object[] { 1 });
               return recipeWritten;
            }
            catch (Exception e)
            {
                // The exception text is appended to the log message, and the caller only sees
                // false.
                LoggingService<PlanDownloadAction>.Error("{生产计划-计划下传}  计划下传失败..." + e);
                return false;
            }
        }
        /// <summary>
        /// 配方比例工艺参数写入PLC
        /// </summary>
        /// <param name="recipeId">配方号</param>
        /// <param name="planId"></param>
        public void  writeToPlc(string recipeId, string planId)
        {
            

            // Unlike WriteRecipeInfoToPLC, this writes without collecting results, and it matches
            // materials by id rather than by list position.
            Base_RecipeInfo recipeInfo = RecipeHelper.GetRecipeById(recipeId);
            Base_PlanInfo plan = PlanHelper.getPlanInfoByPlanId(planId);
            string recipeName = recipeInfo.recipeName;
            // planId must be numeric text, or Convert.ToInt32 throws to the caller.
            int planid = Convert.ToInt32(planId);
            object[] writePLCDataCode = planid.ToSiemensPLCDataArray();
            //计划号
            BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_PlanNo, writePLCDataCode);
            //配方号recipeId
            BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_RecipeCode, new object[] { int.Parse(recipeId) });
            //配方名称
            BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_RecipeName, recipeName);
            //设定车辆
            BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SetCarNumber, new object[] { plan.car_Amount });
            //设定格数
            BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SetGeNumber, new object[] { plan.grid_Amount });
            //设定线数
            BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SetLineNumber, new object[] { plan.line_Amount });
            List<Base_RecipeMaterial> recipeMaterial = RecipeHelper.GetRecipeMaterialInfoByRecipeId(recipeInfo.recipeId);
            // Parameters are looked up by name substring, as in WriteRecipeInfoToPLC. Here,
            // though, the tolerance names searched are "VCC加料误差" and "GFA加料误差".
            List<Base_RecipeCratParam> cratParamList = RecipeHelper.GetCratParamListByRecipeAndMaterial(recipeInfo.recipeId, string.Empty);
            //混料速度1
            BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsd1, new object[] { int.Parse(cratParamList.Where(x => x.paramName.Contains("混料速度1")).FirstOrDefault().paramValue) });
            //混料速度2
            BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsd2, new object[] { int.Parse(cratParamList.Where(x => x.paramName.Contains("混料速度2")).FirstOrDefault().paramValue) });
            //混料速度3
            BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsd3, new object[] { int.Parse(cratParamList.Where(x => x.paramName.Contains("混料速度3")).FirstOrDefault().paramValue) });
            //进料时间
            BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Jlsj, new object[] { int.Parse(cratParamList.Where(x => x.paramName.Contains("进料时间")).FirstOrDefault().paramValue) });
            //混料时间
            BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsj, new object[] { int.Parse(cratParamList.Where(x => x.paramName.Contains("混料时间")).FirstOrDefault().paramValue) });
            //获取配方工艺参数
            Base_RecipeMaterial VCCMaterial = recipeMaterial.Where(x => x.materialId.Contains("202205280001")).FirstOrDefault();
            // VCCMaterial is the first material whose materialId contains the given id text. With
            // no match it is null and this line throws.
            decimal vccjl = VCCMaterial.materialWeight;

            //VCC称量      
            BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_VCCJl, (float)vccjl);

            Base_RecipeCratParam VCCjlwc = cratParamList.Where(x => x.paramName.Contains("VCC加料误差")).FirstOrDefault();
            // Convert.ToDecimal parses the parameter text with the current culture, just as
            // decimal.Parse does in WriteRecipeInfoToPLC.
            decimal vccjlwc = Convert.ToDecimal(VCCjlwc.paramValue);
            BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_VCCJlWc, (float)vccjlwc);
            // GFA and SZ materials are found the same way by their own id text. Each weight is
            // written first, followed by its tolerance.
            Base_RecipeMaterial GFAMaterial = recipeMaterial.Where(x => x.materialId.Contains("202205280002")).FirstOrDefault();
            decimal gfajl = GFAMaterial.materialWeight;

            //GFA称量
            BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_GFAJl, (float)gfajl);

            Base_RecipeCratParam GFAjlwc = cratParamList.Where(x => x.paramName.Contains("GFA加料误差")).FirstOrDefault();
            decimal gfajlwc = Convert.ToDecimal(GFAjlwc.paramValue);
            BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_GFAJlWc, (float)gfajlwc);
            Base_RecipeMaterial SZMaterial = recipeMaterial.Where(x => x.materialId.Contains("202205280003")).FirstOrDefault();
            decimal szjl = SZMaterial.materialWeight;

            //SZ称量                
            BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SZJl, (float)szjl);
            Base_RecipeCratParam SZjlwc = cratParamList.Where(x => x.paramName.Contains("树脂加料误差")).FirstOrDefault();
            decimal szjlwc = Convert.ToDecimal(SZjlwc.paramValue);
            BasePlcHelper.Instance.PlcWriteFloatByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_SZJlWc, (float)szjlwc);
        }

        /// <summary>
        /// int数组转string
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public string intArrayToStr(int[] array)
        {
            // Builds a digit string from the array. A null array throws at the Length check.
            string strQueryResult = "";

            // An empty array skips the loop and returns "".
            if (array.Length > 0)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    // Zeros and negative elements are dropped, and each kept element is appended
                    // as decimal text with no separator. So {3, 0, -1, 45} gives "345".
                    if (array[i] > 0)
                    {
                        strQueryResult += array[i];

                    }

                }

            }
            return strQueryResult;


        }
    }
}
