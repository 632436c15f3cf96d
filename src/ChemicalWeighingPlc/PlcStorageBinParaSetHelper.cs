/*
 * Writes one storage bin's parameters to the PLC, using the writer list configured under a schema
 * key. Each write item names an RT_Parameter property, whose value is read by reflection; when the
 * property is missing or null, the item's default value is sent instead. Every item is attempted
 * even after a failure, and each failure adds a message. The result is true only if all writes
 * succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ICSharpCode.Core;
using Zenrolor.Action.ChemicalWeighing.Entity;

namespace Zenrolor.Action.ChemicalWeighing.ChemicalWeighingPlc
{
    /// <summary>
    /// 料仓参数下传PLC
    /// </summary>
    public static class PlcStorageBinParaSetHelper
    {
        /// <summary>
        /// 按PlcSchema.xml的PlcPlanAndRecipeWrite配置节，将料仓参数写入PLC
        /// </summary>
        /// <param name="msgList">错误信息</param>
        /// <param name="dataKey">配置节名称，如FeederParameter1Data</param>
        /// <param name="rtParameter">料仓参数</param>
        /// <param name="sbvNumber">料仓号</param>
        /// <returns>成功返回true</returns>
        public static bool DownloadStorageBinPara(List<string> msgList, string dataKey, RT_Parameter rtParameter, int sbvNumber)
        {
            List<PlcWriter> writerList = PlcSchemaHelper.Instance.GetPlcWriter(dataKey);
            // A missing or empty configuration is reported as a failure before anything is
            // written.
            if (writerList == null || writerList.Count == 0)
            {
                msgList.Add(string.Format("{0}号料仓参数下传失败：PlcSchema.xml中没有{1}的配置节!", sbvNumber, dataKey));
                return false;
            }

            PropertyInfo[] properties = typeof(RT_Parameter).GetProperties();
            bool result = true;
            foreach (PlcWriter writer in writerList)
            {
                // The brand is resolved per writer from its run name and copied to each item
                // before that item's data is built.
                writer.EquipBrand = Zenrolor.Equips.Factory.Instance.GetEquipBrandByRunName(writer.EquipRunName);
                foreach (PlcWriteItem item in writer.SchemaList)
                {
                    item.EquipBrand = writer.EquipBrand;
                    // Property names must match DataFieldName exactly, including case.
                    PropertyInfo property = properties.FirstOrDefault(p => p.Name == item.DataFieldName);
                    object value = property == null ? null : property.GetValue(rtParameter, null);
                    item.SetValue = value ?? item.DefaultValue;

                    object[] data = item.WriteData().Cast<object>().ToArray();
                    if (!BasePlcHelper.Instance.PlcWriteByRunName(item.EquipRunName, item.PlcShifting, data))
                    {
                        msgList.Add(string.Format("{0}号料仓参数下传失败：写入PLC变量[{1}]偏移{2}（{3}）失败!", sbvNumber, item.EquipRunName, item.PlcShifting, item.DataFieldName));
                        result = false;
                    }
                }
            }
            LoggingService<PlcWriter>.Info(string.Format("{0}号料仓参数下传{1}", sbvNumber, result ? "成功" : "失败"));
            return result;
        }
    }
}
