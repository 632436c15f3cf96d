/*
 * Holds one plan in the same shape as LR_plan, with a Recipe_ID and a Plan_StateText added, and is
 * marked [Serializable] where LR_plan is not. Nothing here converts to or from LR_plan.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    [Serializable]
    public class RT_Plan
    {
        private int? _dosing_Id;
        public int? Dosing_Id
        {
            get { return _dosing_Id; }
            set { _dosing_Id = value; }
        }
        private string _plan_Id;
        public string Plan_Id
        {
            get { return _plan_Id; }
            set { _plan_Id = value; }
        }
        private string _equip_Code;
        public string Equip_Code
        {
            get { return _equip_Code; }
            set { _equip_Code = value; }
        }
        private int? _plan_Serial;
        public int? Plan_Serial
        {
            get { return _plan_Serial; }
            set { _plan_Serial = value; }
        }
        /// <summary>
        /// Recipe_ID and Recipe_Code are separate strings; setting one does not fill the other.
        /// </summary>
        private string _recipe_ID;
        public string Recipe_ID
        {
            get { return _recipe_ID; }
            set { _recipe_ID = value; }
        }
        private string _recipe_Code;
        public string Recipe_Code
        {
            get { return _recipe_Code; }
            set { _recipe_Code = value; }
        }
        private string _recipe_Name;
        public string Recipe_Name
        {
            get { return _recipe_Name; }
            set { _recipe_Name = value; }
        }
        private string _version;
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }
        private string _mixer_Line;
        public string Mixer_Line
        {
            get { return _mixer_Line; }
            set { _mixer_Line = value; }
        }
        private int? _recipe_Type;
        public int? Recipe_Type
        {
            get { return _recipe_Type; }
            set { _recipe_Type = value; }
        }
        private string _shift_Id;
        public string Shift_Id
        {
            get { return _shift_Id; }
            set { _shift_Id = value; }
        }
        private string _shift_Class;
        public string Shift_Class
        {
            get { return _shift_Class; }
            set { _shift_Class = value; }
        }
        /// <summary>
        /// The planned and finished counts are nullable and are not checked against each other.
        /// </summary>
        private int? _plan_Num;
        public int? Plan_Num
        {
            get { return _plan_Num; }
            set { _plan_Num = value; }
        }
        private int? _real_Num;
        public int? Real_Num
        {
            get { return _real_Num; }
            set { _real_Num = value; }
        }
        private int? _duration_Time;
        public int? Duration_Time
        {
            get { return _duration_Time; }
            set { _duration_Time = value; }
        }
        /// <summary>
        /// The dates are strings, so compare them only after parsing unless their format is
        /// fixed-width.
        /// </summary>
        private string _start_Date;
        public string Start_Date
        {
            get { return _start_Date; }
            set { _start_Date = value; }
        }
        private string _end_Date;
        public string End_Date
        {
            get { return _end_Date; }
            set { _end_Date = value; }
        }
        private string _weight_Man;
        public string Weight_Man
        {
            get { return _weight_Man; }
            set { _weight_Man = value; }
        }
        private string _stock_Man;
        public string Stock_Man
        {
            get { return _stock_Man; }
            set { _stock_Man = value; }
        }
        private string _plan_Batch;
        public string Plan_Batch
        {
            get { return _plan_Batch; }
            set { _plan_Batch = value; }
        }
        private int? _plan_State;
        public int? Plan_State
        {
            get { return _plan_State; }
            set { _plan_State = value; }
        }
        /// <summary>
        /// This text is independent of Plan_State: changing the number leaves the text as it was,
        /// so whoever sets one has to set the other.
        /// </summary>
        private string _plan_StateText;
        public string Plan_StateText
        {
            get { return _plan_StateText; }
            set { _plan_StateText = value; }
        }
        private string _plan_Date;
        public string Plan_Date
        {
            get { return _plan_Date; }
            set { _plan_Date = value; }
        }
        private int? _iF_FLAG;
        public int? IF_FLAG
        {
            get { return _iF_FLAG; }
            set { _iF_FLAG = value; }
        }
    }
}
