/*
 * Holds one shift: a nullable id and class, a name, and start and end times kept as strings.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    /// <summary>
    /// 班次和时间
    /// </summary>
    [Serializable]
    public class Pmt_Shiftime
    {
        #region Modal

        public Pmt_Shiftime()
        {
        }

        #endregion

        #region Propery &Field

        private int? _shift_id;
        private string _shift_name;
        /// <summary>
        /// Start and end are plain strings; nothing here parses them or checks that the end comes
        /// after the start.
        /// </summary>
        private string _shift_st;
        private string _shift_et;
        private int? _shift_class;

        public int? Shift_id
        {
            set { _shift_id = value; }
            get { return _shift_id; }
        }

        public string Shift_name
        {
            set { _shift_name = value; }
            get { return _shift_name; }
        }

        public string Shift_st
        {
            set { _shift_st = value; }
            get { return _shift_st; }
        }

        public string Shift_et
        {
            set { _shift_et = value; }
            get { return _shift_et; }
        }

        public int? Shift_class
        {
            set { _shift_class = value; }
            get { return _shift_class; }
        }

        #endregion
    }
}
