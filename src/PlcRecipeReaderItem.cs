/*
 * Decodes the raw integer words read from a PLC into one recipe field value. A caller sets
 * SetValue, and EquipBrand where needed, then calls GetValue, which dispatches on DataType to a
 * converter for string, DateTime, Int32, float or Int16. An empty or unknown DataType falls back
 * to scaling the first word by Multiply. Each converter first checks SetValue against null and
 * ValueLen and, on a mismatch, logs a warning and returns a fixed fallback instead of throwing.
 * The layout attributes (offset, length, default, scale) come from the PLC schema XML through
 * PlcSchemaHelper.
 */
using System;
using Zenrolor.Basic;
using ICSharpCode.Core;

namespace Zenrolor.Action.ChemicalWeighing
{
    public class PlcRecipeReaderItem
    {
        public PlcRecipeReaderItem()
        {
            EquipBrand = string.Empty;
            DataFieldName = string.Empty;
            PlcFiledName = string.Empty;
            DataType = string.Empty;
            PlcShifting = 0;
            DefaultValue = 0;
            // ValueLen defaults to 1, but the Int32 and float converters need 2 and DateTime needs
            // 6, so those items must set len explicitly.
            ValueLen = 1;
            // Multiply defaults to 1, which leaves GetValue_Null's result unscaled.
            Multiply = 1;
            // SetValue starts null, so calling GetValue before raw data is assigned takes each
            // converter's null fallback.
            SetValue = null;

        }
        /// <summary>
        /// 设备品牌
        /// </summary>
        public string EquipBrand
        {
            get;
            set;
        }
        /// <summary>
        /// 对应配方中的字段
        /// </summary>
        public string DataFieldName
        {
            get;
            set;
        }
        /// <summary>
        /// PLC字段名称
        /// </summary>
        public string PlcFiledName
        {
            get;
            set;
        }
        /// <summary>
        /// PLC数据偏移量
        /// </summary>
        public int PlcShifting
        {
            get;
            set;
        }
        /// <summary>
        /// 默认值
        /// </summary>
        public int DefaultValue
        {
            get;
            set;
        }
        /// <summary>
        /// 值的个数
        /// </summary>
        public int ValueLen
        {
            get;
            set;
        }
        /// <summary>
        /// 数据类型(字符型，日期型，整型，浮点型)
        /// </summary>
        public string DataType
        {
            get;
            set;
        }
        /// <summary>
        /// 浮点数缩小倍数
        /// </summary>
        public int Multiply
        {
            get;
            set;
        }

        /// <summary>
        /// 外部传入的值
        /// </summary>
        public int[] SetValue
        {
            get;
            set;
        }
        /// <summary>
        /// 获取此项值
        /// </summary>
        /// <returns></returns>
        public object GetValue()
        {
            // Comparisons ignore case, so "FLOAT" and "float" pick the same converter. The boxed
            // result type depends on the branch: string, DateTime, int, float, double, or an
            // object array for multi-word Int16.
            if (string.IsNullOrWhiteSpace(this.DataType))
            {
                return GetValue_Null();
            }
            if (this.DataType.Equals("string", StringComparison.CurrentCultureIgnoreCase))
            {
                return GetValue_String1();
            }
            if (this.DataType.Equals("DateTime", StringComparison.CurrentCultureIgnoreCase))
            {
                return GetValue_DateTime();
            }
            if (this.DataType.Equals("Int32", StringComparison.CurrentCultureIgnoreCase))
            {
                return GetValue_Int32();
            }
            if (this.DataType.Equals("float", StringComparison.CurrentCultureIgnoreCase))
            {
                return GetValue_Float();
            }
            if (this.DataType.Equals("Int16", StringComparison.CurrentCultureIgnoreCase))
            {
                return this.GetValue_Int16();
            }
            // An unrecognised DataType, such as "double", is handled exactly like an empty one.
            return GetValue_Null();
        }

        /// <summary>
        /// 数据按照倍数进行缩小
        /// </summary>
        /// <param name="buff"></param>
        private double MultiplyData(double buff)
        {
            double baseBuff = buff;
            // Zero means no scaling, which also avoids a division by zero; for example, raw 1234
            // with Multiply 10 gives 123.4, and with Multiply 0 it stays 1234.
            if (this.Multiply != 0)
            {
                baseBuff = baseBuff / Multiply;
            }
            return baseBuff;
        }
        private double GetValue_Null()
        {
            // With no data, the integer DefaultValue is returned unscaled; otherwise only
            // SetValue[0] is used, scaled, and any further words are ignored.
            if (this.SetValue == null || this.SetValue.Length == 0)
            {
                return this.DefaultValue;
            }
            return MultiplyData(this.SetValue[0]);
        }
        private string GetValue_String()
        {
            if (this.SetValue == null)
            {
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("把PLC数据解析为字符串{0}失败，原因SetValue为NULL!", this.DataFieldName));
                return string.Empty;
            }
            if (this.SetValue.Length != this.ValueLen)
            {
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("把PLC数据解析为字符串{0}失败，原因SetValue.Length!=ValueLen!", this.DataFieldName));
                return string.Empty;
            }
            return DataProcessor.ToString(this.SetValue);
        }
        /// <summary>
        /// Requires exactly ValueLen words before handing the array to DataProcessor.ToString1;
        /// either failed check returns an empty string.
        /// </summary>
        private string GetValue_String1()
        {
            if (this.SetValue == null)
            {
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("把PLC数据解析为字符串{0}失败，原因SetValue为NULL!", this.DataFieldName));
                return string.Empty;
            }
            if (this.SetValue.Length != this.ValueLen)
            {
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("把PLC数据解析为字符串{0}失败，原因SetValue.Length!=ValueLen!", this.DataFieldName));
                return string.Empty;
            }
            return DataProcessor.ToString1(this.SetValue);
        }
        private DateTime GetValue_DateTime()
        {
            if (this.SetValue == null)
            {
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("把PLC数据解析为DateTime:{0}失败，原因SetValue为NULL!", this.DataFieldName));
                return new DateTime(1900, 1, 1, 0, 0, 0);
            }
            if (this.SetValue.Length != this.ValueLen)
            {
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("把PLC数据解析为DateTime:{0}失败，原因SetValue.Length!=ValueLen!", this.DataFieldName));
                return new DateTime(1900, 1, 1, 0, 0, 0);
            }
            // Both length checks must pass, so a DateTime item needs len 6 in the schema; the six
            // words are used in order as year, month, day, hour, minute and second.
            if (this.SetValue.Length != 6)
            {
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("把PLC数据解析为DateTime:{0}失败，原因SetValue.Length!=6!", this.DataFieldName));
                return new DateTime(1900, 1, 1, 0, 0, 0);
            }
            DateTime result = System.DateTime.Now;
            string date = string.Format("{0}-{1}-{2} {3}:{4}:{5}", this.SetValue[0], this.SetValue[1], this.SetValue[2], this.SetValue[3], this.SetValue[4], this.SetValue[5]);
            // Parsing follows the current culture. An impossible combination, such as month 13,
            // falls back to the current time with a warning, whereas the length failures above
            // return the fixed fallback built there.
            if (!System.DateTime.TryParse(date, out result))
            {
                result = System.DateTime.Now;
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("字段[{0}]，把PLC数据解析为DateTime:{1}失败!", this.DataFieldName, date));
            }
            return result;
        }
        private int GetValue_Int32()
        {
            if (this.SetValue == null)
            {
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("把PLC数据解析为Int32:{0}失败，原因SetValue为NULL!", this.DataFieldName));
                return 0;
            }
            if (this.SetValue.Length != this.ValueLen)
            {
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("把PLC数据解析为Int32:{0}失败，原因SetValue.Length!=ValueLen!", this.DataFieldName));
                return 0;
            }
            if (this.SetValue.Length != 2)
            {
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("把PLC数据解析为Int32:{0}失败，原因SetValue.Length!=2!", this.DataFieldName));
                return 0;
            }
            int result = 0;
            // When EquipBrand equals the brand literal tested here, ignoring case, the
            // brand-specific converter is used; any other brand, including the empty default, uses
            // the generic ToInt32.
            if (this.EquipBrand.Equals("Siemens", StringComparison.CurrentCultureIgnoreCase))
            {
                result = DataProcessor.ToSiemensInt32(this.SetValue);
            }
            else
            {
                result = DataProcessor.ToInt32(this.SetValue);
            }
            return result;
        }
        private object GetValue_Int16()
        {
            // With no data, returns an array of ValueLen zeros as objects, so an item with len 3
            // yields {0, 0, 0}.
            if (this.SetValue == null)
            {
                object[] result1 = new object[this.ValueLen];
                for (int i = 0; i < result1.Length; i++)
                {
                    result1[i] = 0;
                }
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("把PLC数据解析为Int16:{0}失败，原因SetValue为NULL!", this.DataFieldName));
                return result1;
            }
            // A length mismatch returns a single boxed 0, not an array.
            if (this.SetValue.Length != this.ValueLen)
            {
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("把PLC数据解析为Int16:{0}失败，原因SetValue.Length!=ValueLen!", this.DataFieldName));
                return 0;
            }
            // A single word returns the int itself; more words return an object-array copy, for
            // example len 2 with words 5 and 7 gives {5, 7}.
            if (this.SetValue.Length == 1)
            {
                return this.SetValue[0];
            }
            object[] result = new object[this.ValueLen];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = SetValue[i];
            }
            return result;
        }
        private float GetValue_Float()
        {
            if (this.SetValue == null)
            {
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("把PLC数据解析为float:{0}失败，原因SetValue为NULL!", this.DataFieldName));
                return 0f;
            }
            if (this.SetValue.Length != this.ValueLen)
            {
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("把PLC数据解析为float:{0}失败，原因SetValue.Length!=ValueLen!", this.DataFieldName));
                return 0f;
            }
            if (this.SetValue.Length != 2)
            {
                LoggingService<PlcRecipeReaderItem>.Warn(string.Format("把PLC数据解析为float:{0}失败，原因SetValue.Length!=2!", this.DataFieldName));
                return 0f;
            }
            float result = 0f;
            // Brand selection mirrors GetValue_Int32; exactly two words are required, and any
            // failed check returns 0f.
            if (this.EquipBrand.Equals("Siemens", StringComparison.CurrentCultureIgnoreCase))
            {
                result = DataProcessor.ToSiemensFloat(this.SetValue);
            }
            else
            {
                result = DataProcessor.ToFloat(this.SetValue);
            }
            return result;
        }
    }
}
