/*
 * Wraps one raw object and converts it on demand to int, float, double, DateTime or string. Each
 * conversion treats null and DBNull as missing and returns the given default. Otherwise it parses
 * the object's ToString() text, so results follow the current culture, and bad input yields the
 * default instead of an exception.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    [Serializable]
    public class Value
    {
        private Object value = null;
        public Value(Object obj)
        {
            this.value = obj;
        }

        public object ToObject()
        {
            return value;
        }
        /// <summary>
        /// Parses text rather than casting, so Value(7L).ToInt() gives 7, but Value(3.9).ToInt()
        /// fails to parse "3.9" and returns the default instead of 3.
        /// </summary>
        public int ToInt(int defaultValue)
        {
            int v = defaultValue;

            bool r = false;

            if ((value != null) && (value != DBNull.Value))
            {
                r = Int32.TryParse(value.ToString(), out v);
                if (r) { return v; }
            }

            // TryParse sets v to 0 on failure, which is why the method ends by returning
            // defaultValue rather than v.
            return defaultValue;
        }

        public int ToInt()
        {
            return ToInt(0);
        }


        public float ToFloat(float defaultValue)
        {
            float v = defaultValue;

            bool r = false;

            if ((value != null) && (value != DBNull.Value))
            {
                r = float.TryParse(value.ToString(), out v);
                if (r) { return v; }
            }

            return defaultValue;

        }

        public float ToFloat()
        {
            return ToFloat(0);
        }



        public double ToDouble(double defaultValue)
        {
            double v = defaultValue;

            bool r = false;

            if ((value != null) && (value != DBNull.Value))
            {
                r = double.TryParse(value.ToString(), out v);
                if (r) { return v; }
            }


            return defaultValue;
        }

        public double ToDouble()
        {
            return ToDouble(0);
        }



        public DateTime ToDateTime(DateTime defaultValue)
        {


            DateTime v = defaultValue;

            bool r = false;


            if ((value != null) && (value != DBNull.Value))
            {
                r = DateTime.TryParse(value.ToString(), out v);
                if (r) { return v; }
            }


            return defaultValue;
        }

        /// <summary>
        /// The default is DateTime.Now read at call time, so a missing or unparsable value yields
        /// the current moment rather than a fixed date.
        /// </summary>
        public DateTime ToDateTime()
        {
            return ToDateTime(DateTime.Now);
        }


        /// <summary>
        /// Unlike the numeric conversions, any non-null, non-DBNull object succeeds here, so only
        /// null and DBNull reach the default.
        /// </summary>
        public string ToString(string defaultValue)
        {
            string v = defaultValue;

            {
                if ((value != null) && (value != DBNull.Value))
                {
                    return value.ToString();
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Because this overrides object.ToString, string concatenation and formatting of a Value
        /// show the wrapped value, or an empty string when it is null or DBNull.
        /// </summary>
        public override string ToString()
        {
            return ToString(string.Empty);
        }
    }
}
