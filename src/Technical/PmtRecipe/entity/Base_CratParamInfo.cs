/*
 * Holds one parameter definition row: a uid, a parameter id and a parameter name, all as strings.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity
{
    /// <summary>
    /// 配料机参数定义
    /// </summary>
    public class Base_CratParamInfo
    {
        public string uid { get; set; }
        public string paramId { get; set; }
        public string paramName { get; set; }
    }
}
