/*
 * Holds a recipe's header data: id, name, type, a decimal weight, an integer state code, a remark,
 * and the user and time of the last edit.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity
{
    /// <summary>
    /// 配方基本信息
    /// </summary>
    public class Base_RecipeInfo
    {
        public string recipeId { get; set; }
        public string recipeName { get; set; }
        public string recipeType { get; set; }
        public decimal recipeWeight { get; set; }
        public int recipeState { get; set; }
        public string editUser { get; set; }
        public DateTime editTime { get; set; }
        public string remark { get; set; }
    }
}
