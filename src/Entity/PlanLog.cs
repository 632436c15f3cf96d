/*
 * Remembers the most recent plan, shift and class in use, with starting values for a fresh
 * instance.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    [Serializable]
    public class PlanLog
    {
        /// <summary>
        /// LastDate starts at the moment the object is created, not at any plan time.
        /// </summary>
        private DateTime _lastDate = DateTime.Now;
        public DateTime LastDate
        {
            get { return _lastDate; }
            set { _lastDate = value; }
        }
        private string _lastPlanID = string.Empty;
        public string LastPlanID
        {
            get { return _lastPlanID; }
            set { _lastPlanID = value; }
        }
        /// <summary>
        /// The shift and class IDs start at 1 and the text fields at an empty string, so a new
        /// PlanLog never returns null for them unless a caller sets null.
        /// </summary>
        private int _lastShiftID = 1;
        public int LastShiftID
        {
            get { return _lastShiftID; }
            set { _lastShiftID = value; }
        }

        private string _lastShiftName = string.Empty;
        public string LastShiftName
        {
            get { return _lastShiftName; }
            set { _lastShiftName = value; }
        }
        private int _lastClassID = 1;
        public int LastClassID
        {
            get { return _lastClassID; }
            set { _lastClassID = value; }
        }
        private string _lastClassName = string.Empty;
        public string LastClassName
        {
            get { return _lastClassName; }
            set { _lastClassName = value; }
        }
    }
}
