/*
 * Binds a field name to a data point on the equipment registered in Zenrolor.Equips.Factory and
 * exposes that point's value as Value objects. The constructor runs Init once, which scans every
 * equipment group for a data item whose RunName matches the name and keeps that item's KeyName and
 * Data object. Later reads of LastValue and NowValue search the equipment again by that KeyName
 * and fall back to cached values, so they never return null. Writing LastValue pushes the value
 * into the bound Data and asks its equipment to refresh. The Factory must already hold its
 * equipment when the object is built, or nothing is bound.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    public class DataKeyValue
    {
        public DataKeyValue(string name)
        {
            this.Name = name;
            this.FieldKey = name;
            Init();
        }
        public string Name { get; private set; }
        public string FieldKey { get; private set; }
        /// <summary>
        /// Factory.Instance.AllEquips[i].Group.Data.KeyName
        /// </summary>
        public string EquipKey { get; private set; }
        /// <summary>
        /// 系统对应的值RunName
        /// </summary>
        public string EquipRunName { get; private set; }
        /// <summary>
        /// 设备对应的值
        /// </summary>
        public Zenrolor.Equips.BaseInfo.Data EquipData { get; private set; }

        public string Remark { get; private set; }

        /// <summary>
        /// These fields cache the last result each getter returned; they become the fallbacks when
        /// the equipment no longer yields a value.
        /// </summary>
        private Value setLastValue = null;
        private Value setNowValue = null;
        public Value LastValue
        {
            // The getter tries the stored Data.Value first, then a live device read, then the
            // previous result, and finally Value(null). Both equipment steps wrap whatever they
            // find, so it is the null-content checks that move on to the next source. For example,
            // if the stored value is null but ReadData gives 5, the getter returns and caches
            // Value(5).
            get
            {
                Value value = this.getLastValue();
                if ((value == null || value.ToObject() == null)) value = this.getNowValue();
                if ((value == null || value.ToObject() == null)) value = setLastValue;
                if (value == null) value = new Value(null);
                setLastValue = value;
                return setLastValue;
            }
            // The setter needs a non-null value and a bound EquipData, meaning Init found a match;
            // otherwise the calls below throw NullReferenceException. The raw object is written
            // into the Data item, and then the owning equipment is asked to refresh with it.
            set
            {
                setLastValue = value;
                this.EquipData.Value = value.ToObject();
                this.EquipData.Group.Equip.RefreshEventArgsValue(this.EquipData);
            }
        }
        public Value NowValue
        {
            // getNowValue returns a wrapper even when the device read yields null, so setNowValue
            // and setLastValue are used only when no readable group holds the key.
            get
            {
                Value value = this.getNowValue();
                if (value == null) value = setNowValue;
                if (value == null) value = setLastValue;
                if (value == null) value = new Value(null);
                setNowValue = value;
                return setNowValue;
            }
            // The setter only updates the local cache and writes nothing to the equipment; the
            // next get replaces the cached value whenever a readable group has the key.
            set
            {
                setNowValue = value;
            }
        }

        /// <summary>
        /// Matches RunName case-insensitively under the current culture and keeps scanning after a
        /// hit, so if several Data items share the name, the last one visited wins. With no match,
        /// the three Equip properties stay null.
        /// </summary>
        private void Init()
        {
            foreach (Zenrolor.Equips.BaseEquip equip in Zenrolor.Equips.Factory.Instance.AllEquips.Values)
            {
                foreach (Zenrolor.Equips.BaseInfo.Group group in equip.Group.Values)
                {
                    foreach (Zenrolor.Equips.BaseInfo.Data data in group.Data.Values)
                    {
                        if (data.RunName.Equals(this.FieldKey, StringComparison.CurrentCultureIgnoreCase))
                        {
                            EquipKey = data.KeyName;
                            EquipRunName = data.RunName;
                            EquipData = data;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Data's stored Value without touching the device, taken from the first Read
        /// or ReadWrite group whose item has the same KeyName. The == comparison is exact and
        /// case-sensitive, unlike the match in Init. Returns null when no such item is found.
        /// </summary>
        private Value getLastValue()
        {
            Value value = null;
            foreach (Zenrolor.Equips.BaseEquip equip in Zenrolor.Equips.Factory.Instance.AllEquips.Values)
            {
                foreach (Zenrolor.Equips.BaseInfo.Group group in equip.Group.Values)
                {
                    if (group.Access == System.IO.FileAccess.Read || group.Access == System.IO.FileAccess.ReadWrite)
                    {
                        foreach (Zenrolor.Equips.BaseInfo.Data data in group.Data.Values)
                        {
                            if (data.KeyName == EquipKey) { return new Value(data.Value); }
                        }
                    }


                }
            }
            return value;
        }

        /// <summary>
        /// Performs the same search as getLastValue but calls equip.ReadData on the matched item.
        /// As a result, every NowValue get triggers a read on the equipment, and so does a
        /// LastValue get whenever the stored value is null.
        /// </summary>
        private Value getNowValue()
        {
            Value value = null;
            foreach (Zenrolor.Equips.BaseEquip equip in Zenrolor.Equips.Factory.Instance.AllEquips.Values)
            {
                foreach (Zenrolor.Equips.BaseInfo.Group group in equip.Group.Values)
                {
                    if (group.Access == System.IO.FileAccess.Read || group.Access == System.IO.FileAccess.ReadWrite)
                    {
                        foreach (Zenrolor.Equips.BaseInfo.Data data in group.Data.Values)
                        {
                            if (data.KeyName == EquipKey) { return new Value(equip.ReadData(data)); }
                        }
                    }


                }
            }
            return value;
        }
    }
}
