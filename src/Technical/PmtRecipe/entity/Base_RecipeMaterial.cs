/*
 * Holds one material line of a recipe: material id and name, decimal weight, integer put time, and
 * edit user and time, plus an internal paramName field typed as object.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity
{
    /// <summary>
    /// 配方物料信息
    /// </summary>
    public class Base_RecipeMaterial
    {
        public string recipeId { get; set; }
        public string materialId { get; set; }
        public string materialName { get; set; }
        public decimal materialWeight { get; set; }
        public int putTime { get; set; }
        public string editUser { get; set; }
        public DateTime editTime { get; set; }

        internal object paramName;
    }
}
