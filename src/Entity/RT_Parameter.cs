/*
 * Holds one set of dosing parameters for an equipment code and bin serial. Every numeric value is
 * a nullable int, so null stays distinct from zero. The big and small groups carry the same five
 * settings each, and the class checks no ranges and no order between the speed values.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    [Serializable]
    public class RT_Parameter
    {
        /// <summary>
        /// Serializable marks the private fields, not the properties, for .NET runtime
        /// serialization, so renaming a field changes the serialized form even when the property
        /// name stays the same.
        /// </summary>
        private string _equip_Code;
        private int? _bin_Serial;
        /// <summary>
        /// SetWeight is an int?, so a fractional set weight cannot be stored here.
        /// </summary>
        private int? _setWeight;
        private int? _highSpeed;
        private int? _middleSpeed;
        private int? _lowSpeed;
        private int? _high2Mid_Value;
        private int? _mid2Low_Value;
        private int? _preCloseDoor_Value;
        private int? _big_MaxSpeed;
        private int? _big_MinSpeed;
        private int? _big_Delay;
        private int? _big_Gain;
        private int? _big_F;
        private int? _small_MaxSpeed;
        private int? _small_MinSpeed;
        private int? _small_Delay;
        private int? _small_Gain;
        private int? _small_F;
        private int? _lowSpeedLowLimit;
        private int? _arch_breaking;

        public string Equip_Code
        {
            get { return _equip_Code; }
            set { _equip_Code = value; }
        }

        public int? Bin_Serial
        {
            get { return _bin_Serial; }
            set { _bin_Serial = value; }
        }

        public int? SetWeight
        {
            get { return _setWeight; }
            set { _setWeight = value; }
        }

        /// <summary>
        /// Several property names differ from their fields. High_Speed, Middle_Speed and Low_Speed
        /// wrap _highSpeed, _middleSpeed and _lowSpeed, PreCLoseDoor_Value has a capital L, and
        /// LowSpeedLowerlimit wraps _lowSpeedLowLimit. Code that binds or maps by name must use the
        /// property spelling.
        /// </summary>
        public int? High_Speed
        {
            get { return _highSpeed; }
            set { _highSpeed = value; }
        }

        public int? Middle_Speed
        {
            get { return _middleSpeed; }
            set { _middleSpeed = value; }
        }

        public int? Low_Speed
        {
            get { return _lowSpeed; }
            set { _lowSpeed = value; }
        }

        public int? High2Mid_Value
        {
            get { return _high2Mid_Value; }
            set { _high2Mid_Value = value; }
        }

        public int? Mid2Low_Value
        {
            get { return _mid2Low_Value; }
            set { _mid2Low_Value = value; }
        }

        public int? PreCLoseDoor_Value
        {
            get { return _preCloseDoor_Value; }
            set { _preCloseDoor_Value = value; }
        }

        /// <summary>
        /// The Big_ and Small_ properties form two parallel groups of the same shape; a setting
        /// added to one group is not added to the other.
        /// </summary>
        public int? Big_MaxSpeed
        {
            get { return _big_MaxSpeed; }
            set { _big_MaxSpeed = value; }
        }

        public int? Big_MinSpeed
        {
            get { return _big_MinSpeed; }
            set { _big_MinSpeed = value; }
        }

        public int? Big_Delay
        {
            get { return _big_Delay; }
            set { _big_Delay = value; }
        }

        public int? Big_Gain
        {
            get { return _big_Gain; }
            set { _big_Gain = value; }
        }

        public int? Big_F
        {
            get { return _big_F; }
            set { _big_F = value; }
        }

        public int? Small_MaxSpeed
        {
            get { return _small_MaxSpeed; }
            set { _small_MaxSpeed = value; }
        }

        public int? Small_MinSpeed
        {
            get { return _small_MinSpeed; }
            set { _small_MinSpeed = value; }
        }

        public int? Small_Delay
        {
            get { return _small_Delay; }
            set { _small_Delay = value; }
        }

        public int? Small_Gain
        {
            get { return _small_Gain; }
            set { _small_Gain = value; }
        }

        public int? Small_F
        {
            get { return _small_F; }
            set { _small_F = value; }
        }

        public int? LowSpeedLowerlimit
        {
            get { return _lowSpeedLowLimit; }
            set { _lowSpeedLowLimit = value; }
        }

        public int? Arch_Breaking
        {
            get { return _arch_breaking; }
            set { _arch_breaking = value; }
        }
    }
}
