/*
 * Holds one weighing result record as a serializable set of fields, plus a recipe entry whose
 * ToString builds its display text. Both classes only store values and check no ranges or
 * relations between fields.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    /// <summary>
    /// 称量实绩记录
    /// </summary>
    [Serializable]
    public class LR_weigh
    {
        #region Modal

        public LR_weigh()
        {
        }

        #endregion

        #region Property & Field

        private int? _dosing_id;
        private string _plan_id;
        private string _equip_Code;
        private int? _serial_Num;
        private int? _weight_ID;
        private string _material_Code;
        /// <summary>
        /// Real weight and error are plain floats, so an unset record reads 0 rather than null,
        /// unlike the nullable fields around them.
        /// </summary>
        private float _real_weight;
        private float _real_Error;
        /// <summary>
        /// Over-weight and over-error are nullable decimals while the real values above are floats,
        /// so moving a value between them needs an explicit conversion.
        /// </summary>
        private decimal? _over_Weight;
        private decimal? _over_Error;
        private int? _waste_Time;
        private int? _warning_sgn;
        /// <summary>
        /// The weighing time is kept as a string with no parsing or format check.
        /// </summary>
        private string _weight_Time;
        private string _batch_Number;
        private string _recipe_code;

        public int? Dosing_id
        {
            set { _dosing_id = value; }
            get { return _dosing_id; }
        }

        public string Plan_id
        {
            set { _plan_id = value; }
            get { return _plan_id; }
        }

        public string Equip_Code
        {
            set { _equip_Code = value; }
            get { return _equip_Code; }
        }

        public int? Serial_Num
        {
            set { _serial_Num = value; }
            get { return _serial_Num; }
        }

        public int? Weight_ID
        {
            set { _weight_ID = value; }
            get { return _weight_ID; }
        }

        public string Material_Code
        {
            set { _material_Code = value; }
            get { return _material_Code; }
        }

        public float Real_Weight
        {
            set { _real_weight = value; }
            get { return _real_weight; }
        }

        public float Real_Error
        {
            set { _real_Error = value; }
            get { return _real_Error; }
        }

        public decimal? Over_Weight
        {
            set { _over_Weight = value; }
            get { return _over_Weight; }
        }

        public decimal? Over_Error
        {
            set { _over_Error = value; }
            get { return _over_Error; }
        }

        public int? Waste_Time
        {
            set { _waste_Time = value; }
            get { return _waste_Time; }
        }

        public int? Warning_sgn
        {
            set { _warning_sgn = value; }
            get { return _warning_sgn; }
        }

        public string Weight_Time
        {
            set { _weight_Time = value; }
            get { return _weight_Time; }
        }

        public string Batch_Number
        {
            set { _batch_Number = value; }
            get { return _batch_Number; }
        }

        public string Recipe_code
        {
            set { _recipe_code = value; }
            get { return _recipe_code; }
        }

        #endregion
    }

    [Serializable]
    public class SimplePmtRecipe
    {
        public string ID { get; set; }
        public string MaterialGUID { get; set; }
        public string RecipeMaterialCode { get; set; }

        public string RecipeMaterialName { get; set; }

        public string Recipe_Code { get; set; }
        public string Recipe_Name { get; set; }
        public string Recipe_type { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// Starts as an empty string, so ToString falls back to the formatted name until Content is
        /// set to non-empty text.
        /// </summary>
        private string _content = string.Empty;

        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// A non-empty Content is returned as is. Otherwise the text is built from the material and
        /// recipe names, with the version added in brackets only when it is non-empty. For example,
        /// material name A, recipe name B and version 2 give A(B)[2], and with no version A(B). A
        /// null name formats as empty text.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(_content))
            {
                if (string.IsNullOrEmpty(Version))
                {
                    return string.Format("{0}({1})", RecipeMaterialName, Recipe_Name);
                }
                else
                {
                    return string.Format("{0}({1})[{2}]", RecipeMaterialName, Recipe_Name, Version);
                }
            }
            else
            {
                return _content;
            }
        }
    }
}
