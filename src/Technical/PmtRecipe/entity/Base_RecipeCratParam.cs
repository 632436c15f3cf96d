/*
 * Holds one parameter value tied to a recipe id and a material id, along with the parameter's id
 * and name and the editing user and time. The value is kept as text.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity
{
    /// <summary>
    /// 配方参数
    /// </summary>
    public class Base_RecipeCratParam
    {
        public string paramId { get; set; }
        public string paramName { get; set; }
        public string recipeId { get; set; }
        public string materialId { get; set; }
        public string paramValue { get; set; }
        public string editUser { get; set; }
        public DateTime editTime { get; set; }
    }
}
