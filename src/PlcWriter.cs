/*
 * Turns one configured value into the array of 16-bit words that is written to a PLC. PlcWriteItem
 * holds a field's settings and a pending SetValue. WriteData picks a converter by DataType; the
 * converter parses SetValue, encodes it and, on some paths, scales it by Multiply. WriteData then
 * fits the outcome to exactly ValueLen words. Encoding of Int32, float, string, date and time
 * values is left to Zenrolor.Basic.DataProcessor, and EquipBrand selects its Siemens variants for
 * Int32 and float. PlcWriter groups a list of these items with brand and run-name settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrolor.Action.ChemicalWeighing
{
    /// <summary>
    /// 写入PLC数据项
    /// </summary>
    public class PlcWriteItem
    {
        /// <summary>
        /// Defaults give a one-word item with no type and a scale of 1, so an untouched item writes
        /// a single zero word through the untyped path. EquipBrand starts empty rather than null
        /// because the Int32 and float converters call Equals on it.
        /// </summary>
        public PlcWriteItem()
        {
            this.EquipBrand = string.Empty;
            this.DataFieldName = string.Empty;

            this.EquipRunName = string.Empty;
            this.DataType = string.Empty;
            this.PlcShifting = 0;
            this.DefaultValue = 0;
            this.ValueLen = 1;
            this.Multiply = 1;
            this.SetValue = null;
        }

        public string EquipBrand { get; set; }
        public string DataFieldName { get; set; }

        public string EquipRunName { get; set; }

        public int PlcShifting { get; set; }

        public int DefaultValue { get; set; }

        public int ValueLen { get; set; }

        public string DataType { get; set; }

        /// <summary>
        /// Integer scale factor that MultiplyData applies on the untyped, string, DateTime and Time
        /// paths only; Int32, float and Int16 values are written unscaled.
        /// </summary>
        public int Multiply { get; set; }

        /// <summary>
        /// The value to write. It is either something whose ToString parses for the chosen type or,
        /// for multi-word Int16, Int32 or float items, a typed array. Null and DBNull count as no
        /// value.
        /// </summary>
        public object SetValue { get; set; }

        /// <summary>
        /// The result is always exactly ValueLen words. Shorter converter output is zero-padded and
        /// longer output is cut: with ValueLen 3, a converter returning 5 words keeps words 0 to 2,
        /// and one returning 2 words leaves word 2 as zero.
        /// </summary>
        public Int16[] WriteData()
        {
            Int16[] result = null;

            Int16[] buff = new Int16[this.ValueLen];
            for (int i = 0; i < buff.Length; i++)
            {
                buff[i] = 0;
            }

            // Type names are matched case-insensitively, and an empty or unrecognised DataType
            // falls back to the untyped numeric path instead of failing.
            if(string.IsNullOrWhiteSpace(this.DataType))
            {
                result = this.WriteData_Null();
            }
            else if(this.DataType.Equals("string", StringComparison.CurrentCultureIgnoreCase))
            {
                result = this.WriteData_string();
            }
            else if (this.DataType.Equals("DateTime", StringComparison.CurrentCultureIgnoreCase))
            {
                result = this.WriteData_DateTime();
            }
            else if (this.DataType.Equals("Time", StringComparison.CurrentCultureIgnoreCase))
            {
                result = this.WriteData_Time();
            }
            else if (this.DataType.Equals("Int32", StringComparison.CurrentCultureIgnoreCase))
            {
                result = this.WriteData_Int32();
            }
            else if (this.DataType.Equals("float", StringComparison.CurrentCultureIgnoreCase))
            {
                result = this.WriteData_float();
            }
            else if (this.DataType.Equals("Int16", StringComparison.CurrentCultureIgnoreCase))
            {
                result = this.WriteData_Int16();
            }
            else
            {
                result = this.WriteData_Null();
            }

            if (result.Length <= this.ValueLen)
            {
                Array.Copy(result, buff, result.Length);
            }
            else
            {
                Array.Copy(result, buff, this.ValueLen);
            }

            return buff;
        }

        /// <summary>
        /// Dropping SetValue makes the next WriteData use each converter's no-value case: zeros for
        /// the numeric types, an empty string passed to the string and Time encoders, and the
        /// current time for DateTime.
        /// </summary>
        public void ClearData()
        {
            this.SetValue = null;
        }

        /// <summary>
        /// Scales each value by Multiply and rounds with Math.Round, which uses banker's rounding
        /// by default, before narrowing to Int16. For example, 1.26 with Multiply 10 gives 12.6 and
        /// writes 13.
        /// </summary>
        private Int16[] MultiplyData(double[] buff)
        {
            Int16[] result = new Int16[buff.Length];
            for (int i = 0; i < buff.Length; i++)
            {
                result[i] = (Int16)Math.Round(buff[i] * this.Multiply);
            }
            return result;
        }

        /// <summary>
        /// Integer counterpart used after string, DateTime and Time encoding. The product is
        /// computed as an int and the cast keeps its low 16 bits, so with the default Multiply of 1
        /// the words pass through unchanged.
        /// </summary>
        private Int16[] MultiplyData(Int16[] buff)
        {
            Int16[] result = new Int16[buff.Length];
            for (int i = 0; i < buff.Length; i++)
            {
                result[i] = (Int16)(buff[i] * this.Multiply);
            }
            return result;
        }

        /// <summary>
        /// Parses SetValue as a double into word 0 only and leaves the remaining ValueLen words
        /// zero. A missing or unparsable value writes 0: "abc" gives 0, while "7" with Multiply 100
        /// gives 700.
        /// </summary>
        private Int16[] WriteData_Null()
        {
            double[] buff = new double[this.ValueLen];
            double dvalue = 0;
            if (this.SetValue != null && this.SetValue != DBNull.Value && double.TryParse(this.SetValue.ToString(), out dvalue))
            {
                buff[0] = dvalue;
            }
            else
            {
                buff[0] = 0;
            }

            return MultiplyData(buff);
        }

        private Int16[] WriteData_Int32()
        {
            Int16[] result = new Int16[this.ValueLen];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = 0;
            }

            Int32 value = 0;
            // ValueLen / 2 == 1 holds for ValueLen 2 or 3, which selects a single value spread
            // over words 0 and 1 (word 2 of a three-word item stays zero). Any other length,
            // including 1, takes the array branch.
            if (this.ValueLen / 2 == 1)
            {
                if (this.SetValue != null && this.SetValue != DBNull.Value && Int32.TryParse(this.SetValue.ToString(), out value))
                {
                    Int16[] buff = new Int16[2] { 0, 0 };
                    if (this.EquipBrand.Equals("Siemens", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Siemens devices get their own two-word layout from the helper, and every
                        // other brand uses the generic one.
                        buff = Zenrolor.Basic.DataProcessor.ToSiemensPLCInt16Array(value);
                    }
                    else
                    {
                        buff = Zenrolor.Basic.DataProcessor.ToPLCInt16Array(value);
                    }
                    result[0] = buff[0];
                    result[1] = buff[1];
                }
            }
            else
            {
                // Each array element fills words i*2 and i*2+1 while both fit. With ValueLen 5 and
                // three values, words 0 to 3 are written, the loop stops at i=2 and word 4 stays
                // zero. With ValueLen 1 the loop stops at once. A SetValue that is not Int32[]
                // leaves every word zero.
                if(this.SetValue is Int32[])
                {
                    Int32[] mValues = this.SetValue as Int32[];
                    for (int i = 0; i < mValues.Length; i++)
                    {
                        if(i*2+1 >= this.ValueLen)
                        {
                            break;
                        }
                        Int16[] buff = new Int16[2] { 0, 0 };
                        if (this.EquipBrand.Equals("Siemens", StringComparison.CurrentCultureIgnoreCase))
                        {
                            buff = Zenrolor.Basic.DataProcessor.ToSiemensPLCInt16Array(mValues[i]);
                        }
                        else
                        {
                            buff = Zenrolor.Basic.DataProcessor.ToPLCInt16Array(mValues[i]);
                        }
                        result[i*2] = buff[0];
                        result[i*2+1] = buff[1];
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Follows the same layout rules as WriteData_Int32, with float parsing and a float[] for
        /// multi-value items.
        /// </summary>
        private Int16[] WriteData_float()
        {
            Int16[] result = new Int16[this.ValueLen];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = 0;
            }

            float value = 0;
            if (this.ValueLen / 2 == 1)
            {
                if (this.SetValue != null && this.SetValue != DBNull.Value && float.TryParse(this.SetValue.ToString(), out value))
                {
                    Int16[] buff = new Int16[2] { 0, 0 };
                    if (this.EquipBrand.Equals("Siemens", StringComparison.CurrentCultureIgnoreCase))
                    {
                        buff = Zenrolor.Basic.DataProcessor.ToSiemensPLCInt16Array(value);
                    }
                    else
                    {
                        buff = Zenrolor.Basic.DataProcessor.ToPLCInt16Array(value);
                    }
                    result[0] = buff[0];
                    result[1] = buff[1];
                }
            }
            else
            {
                if (this.SetValue is float[])
                {
                    float[] mValues = this.SetValue as float[];
                    for (int i = 0; i < mValues.Length; i++)
                    {
                        if (i * 2 + 1 >= this.ValueLen)
                        {
                            break;
                        }
                        Int16[] buff = new Int16[2] { 0, 0 };
                        if (this.EquipBrand.Equals("Siemens", StringComparison.CurrentCultureIgnoreCase))
                        {
                            buff = Zenrolor.Basic.DataProcessor.ToSiemensPLCInt16Array(mValues[i]);
                        }
                        else
                        {
                            buff = Zenrolor.Basic.DataProcessor.ToPLCInt16Array(mValues[i]);
                        }
                        result[i * 2] = buff[0];
                        result[i * 2 + 1] = buff[1];
                    }
                }
            }

            return result;
        }

        private Int16[] WriteData_Int16()
        {
            Int16[] result = new Int16[this.ValueLen];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = 0;
            }

            Int16 value = 0;
            // Only a one-word item parses a scalar. Longer items need an Int16[], copied up to
            // ValueLen elements, and anything else yields zeros.
            if (this.ValueLen == 1)
            {
                if (this.SetValue != null && this.SetValue != DBNull.Value && Int16.TryParse(this.SetValue.ToString(), out value))
                {
                    result[0] = value;
                }
            }
            else
            {
                if(this.SetValue is Int16[])
                {
                    Int16[] mValues = this.SetValue as Int16[];
                    for (int i = 0; i < mValues.Length; i++)
                    {
                        if (i >= this.ValueLen)
                        {
                            break;
                        }
                        result[i] = mValues[i];
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Encodes the text with the shared string helper and fits it into ValueLen words, cutting
        /// long text and padding with zero words before scaling.
        /// </summary>
        private Int16[] WriteData_string()
        {
            string buff = string.Empty;
            if (this.SetValue != null && this.SetValue != DBNull.Value)
            {
                buff = this.SetValue.ToString();
            }

            Int16[] buff1 = Zenrolor.Basic.DataProcessor.ToPLCInt16Array(buff);
            Int16[] result = new Int16[this.ValueLen];
            Array.Copy(buff1, result, Math.Min(buff1.Length, result.Length));

            return MultiplyData(result);
        }

        private Int16[] WriteData_DateTime()
        {
            string buff = string.Empty;
            if (this.SetValue != null && this.SetValue != DBNull.Value)
            {
                buff = this.SetValue.ToString();
            }

            // An empty or unparsable value falls back to the current local time, so a cleared
            // DateTime item still writes a timestamp.
            DateTime dt = DateTime.Now;
            if(!DateTime.TryParse(buff,out dt))
            {
                dt = DateTime.Now;
            }

            Int16[] result = Zenrolor.Basic.DataProcessor.ToPLCInt16Array(dt);

            return MultiplyData(result);
        }

        private Int16[] WriteData_Time()
        {
            string buff = string.Empty;
            if (this.SetValue != null && this.SetValue != DBNull.Value)
            {
                buff = this.SetValue.ToString();
            }

            // Parsing of the time text, including the empty-string case, is left entirely to
            // ToPLCInt16ArrayFromTimeStr.
            Int16[] result = Zenrolor.Basic.DataProcessor.ToPLCInt16ArrayFromTimeStr(buff);

            return MultiplyData(result);
        }
    }

    /// <summary>
    /// Groups the PlcWriteItem entries for one write with shared device settings. SchemaList starts
    /// as an empty list, and DataFieldName, unlike the other strings, is left null by the
    /// constructor.
    /// </summary>
    public class PlcWriter
    {
        public PlcWriter()
        {
            this.EquipBrand = string.Empty;
            this.EquipRunName = string.Empty;
            this.ThisCount = 1;
            this.ThisType = 0;
            this.SchemaList = new List<PlcWriteItem>();
        }

        public string EquipBrand { get; set; }

        public string EquipRunName { get; set; }

        public string DataFieldName { get; set; }

        public int ThisCount { get; set; }

        public int ThisType { get; set; }

        public List<PlcWriteItem> SchemaList { get; set; }
    }
}
