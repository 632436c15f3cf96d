/*
 * Maps one recipe header for a device: ID, code, version, name, line, type, use and verify flags,
 * total weight and error, end time, remark, an attached user, GroupBags, IF_FLAG and validity. It
 * only holds values; Total_Weight and Total_Error are stored as given and are not summed from any
 * material lines.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    [Serializable]
    public class Pmt_recipe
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
        private string _recipe_Code;
        public string Recipe_Code
        {
            get { return _recipe_Code; }
            set { _recipe_Code = value; }
        }
        private string _version;
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }
        private string _recipe_Name;
        public string Recipe_Name
        {
            get { return _recipe_Name; }
            set { _recipe_Name = value; }
        }
        private string _mixer_line;
        public string Mixer_line
        {
            get { return _mixer_line; }
            set { _mixer_line = value; }
        }
        /// <summary>
        /// Flags and counts are nullable ints, and null differs from 0; for example, a test like
        /// Recipe_Used == 1 is false for null.
        /// </summary>
        private int? _recipe_type;
        public int? Recipe_type
        {
            get { return _recipe_type; }
            set { _recipe_type = value; }
        }
        private int? _recipe_Used;
        public int? Recipe_Used
        {
            get { return _recipe_Used; }
            set { _recipe_Used = value; }
        }
        private int? _recipe_Verify;
        public int? Recipe_Verify
        {
            get { return _recipe_Verify; }
            set { _recipe_Verify = value; }
        }
        /// <summary>
        /// decimal? keeps the totals free of binary rounding, while the per-material amounts in
        /// Pmt_weigh are double?, so comparing a total with their sum crosses numeric types.
        /// </summary>
        private decimal? _total_Weight;
        public decimal? Total_Weight
        {
            get { return _total_Weight; }
            set { _total_Weight = value; }
        }
        private decimal? _total_Error;
        public decimal? Total_Error
        {
            get { return _total_Error; }
            set { _total_Error = value; }
        }
        /// <summary>
        /// The end time is a string, like the dates in the plan entities, and is not parsed here.
        /// </summary>
        private string _end_datetime;
        public string End_datetime
        {
            get { return _end_datetime; }
            set { _end_datetime = value; }
        }
        private string _remark;
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        private int? _attach_User;
        public int? Attach_User
        {
            get { return _attach_User; }
            set { _attach_User = value; }
        }
        private int? _groupBags;
        public int? GroupBags
        {
            get { return _groupBags; }
            set { _groupBags = value; }
        }
        private int? _iF_FLAG;
        public int? IF_FLAG
        {
            get { return _iF_FLAG; }
            set { _iF_FLAG = value; }
        }
        private int? _validity;
        public int? Validity
        {
            get { return _validity; }
            set { _validity = value; }
        }
    }
}
