/*
 * Holds a recipe type record with an integer id, a name, a remark and a record time.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity
{
    /// <summary>
    /// 配方类型
    /// </summary>
    public class Base_RecipeType
    {
        public int recipetype_Id { get; set; }
        public string recipetype_Name { get; set; }
        public string remark { get; set; }
        public DateTime record_Time { get; set; }
    }
}
