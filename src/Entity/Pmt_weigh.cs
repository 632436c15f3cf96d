/*
 * Maps one material step of a recipe: which recipe and device it belongs to, the step position,
 * the material, and its target weight, tolerance and a further error value.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    [Serializable]
    public class Pmt_weigh
    {
        private string _iD;
        public string ID
        {
            get { return _iD; }
            set { _iD = value; }
        }
        private string _equip_Code;
        public string Equip_Code
        {
            get { return _equip_Code; }
            set { _equip_Code = value; }
        }
        private string _recipe_ID;
        public string Recipe_ID
        {
            get { return _recipe_ID; }
            set { _recipe_ID = value; }
        }
        private int? _weight_Id;
        public int? Weight_Id
        {
            get { return _weight_Id; }
            set { _weight_Id = value; }
        }
        private string _material_ID;
        public string Material_ID
        {
            get { return _material_ID; }
            set { _material_ID = value; }
        }
        /// <summary>
        /// All three amounts are nullable doubles, unlike the float and decimal? used by LR_recipe,
        /// so converting between them needs explicit casts and a rule for null. For example, 0.1
        /// stored as a float reads back as about 0.100000001 when widened to double.
        /// </summary>
        private double? _set_Weight;
        public double? Set_Weight
        {
            get { return _set_Weight; }
            set { _set_Weight = value; }
        }
        private double? _set_Error;
        public double? Set_Error
        {
            get { return _set_Error; }
            set { _set_Error = value; }
        }
        private double? _cpk_Error;
        public double? Cpk_Error
        {
            get { return _cpk_Error; }
            set { _cpk_Error = value; }
        }
    }
}
