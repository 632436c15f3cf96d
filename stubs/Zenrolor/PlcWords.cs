// Stand-in for Zenrolor.Basic.DataProcessor's PLC word conversions (the PLC is a device: memory-backed stand-in).
// A PLC word is 16 bits (read as 0..65535). Siemens keeps a 32-bit value high word first, other brands low word first.
// Text is two characters' bytes a word (UTF-8, first byte high), ended by a 0 byte.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Zenrolor.Basic
{
    public static partial class DataProcessor
    {
        public static int ToSiemensInt32(int[] words) { return (words[0] & 0xFFFF) << 16 | (words[1] & 0xFFFF); }
        public static int ToInt32(int[] words) { return (words[1] & 0xFFFF) << 16 | (words[0] & 0xFFFF); }
        public static float ToSiemensFloat(int[] words) { return BitConverter.ToSingle(BitConverter.GetBytes(ToSiemensInt32(words)), 0); }
        public static float ToFloat(int[] words) { return BitConverter.ToSingle(BitConverter.GetBytes(ToInt32(words)), 0); }

        /// <summary>Words to text, low byte first.</summary>
        public static string ToString(int[] words)
        {
            return TextOf(words.SelectMany(w => new[] { (byte)(w & 0xFF), (byte)(w >> 8 & 0xFF) }));
        }

        /// <summary>Words to text, high byte first (the order ToPLCDataArray(string) writes).</summary>
        public static string ToString1(int[] words)
        {
            return TextOf(words.SelectMany(w => new[] { (byte)(w >> 8 & 0xFF), (byte)(w & 0xFF) }));
        }

        private static string TextOf(IEnumerable<byte> bytes)
        {
            return Encoding.UTF8.GetString(bytes.TakeWhile(b => b != 0).ToArray());
        }

        public static short Swap(short value) { return unchecked((short)((value & 0xFF) << 8 | (value >> 8 & 0xFF))); }

        /// <summary>The bits of a value: [i] = bit i (0/1).</summary>
        public static int[] ParseBinaryValue(int value, int bitCount)
        {
            var bits = new int[bitCount];
            for (int i = 0; i < bitCount; i++) bits[i] = value >> i & 1;
            return bits;
        }

        /// <summary>Replaces bitCount bits from startPos of a 16-bit value; the result is a short.</summary>
        public static object SetBitValue(object oldValue, int startPos, int bitCount, object value)
        {
            return unchecked((short)SetBits(Convert.ToInt64(oldValue, CultureInfo.InvariantCulture), startPos, bitCount, value));
        }

        /// <summary>Replaces bitCount bits from startPos of a 32-bit value; the result is an int.</summary>
        public static object SetBitValue32(object oldValue, int startPos, int bitCount, object value)
        {
            return unchecked((int)SetBits(Convert.ToInt64(oldValue, CultureInfo.InvariantCulture), startPos, bitCount, value));
        }

        private static long SetBits(long old, int startPos, int bitCount, object value)
        {
            long v = value is bool ? ((bool)value ? 1 : 0) : Convert.ToInt64(value, CultureInfo.InvariantCulture);
            long mask = ((1L << bitCount) - 1) << startPos;
            return (old & ~mask) | (v << startPos & mask);
        }

        private static object[] Boxed(short[] words) { return words.Select(w => (object)(w & 0xFFFF)).ToArray(); }

        public static object[] ToPLCDataArray(int value) { return Boxed(ToPLCInt16Array(value)); }
        public static object[] ToPLCDataArray(float value) { return Boxed(ToPLCInt16Array(value)); }
        public static object[] ToPLCDataArray(string value) { return Boxed(ToPLCInt16Array(value)); }
        public static object[] ToSiemensPLCDataArray(this int value) { return Boxed(ToSiemensPLCInt16Array(value)); }
        public static object[] ToSiemensPLCDataArray(float value) { return Boxed(ToSiemensPLCInt16Array(value)); }

        public static short[] ToPLCInt16Array(int value) { return new[] { unchecked((short)value), unchecked((short)(value >> 16)) }; }
        public static short[] ToPLCInt16Array(float value) { return ToPLCInt16Array(BitConverter.ToInt32(BitConverter.GetBytes(value), 0)); }

        /// <summary>Text to words, two bytes a word, first byte high.</summary>
        public static short[] ToPLCInt16Array(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            var words = new short[(bytes.Length + 1) / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                words[i / 2] = unchecked((short)(words[i / 2] | (i % 2 == 0 ? bytes[i] << 8 : bytes[i])));
            }
            return words;
        }

        /// <summary>Date and time to 6 words: year, month, day, hour, minute, second.</summary>
        public static short[] ToPLCInt16Array(DateTime value)
        {
            return new[] { (short)value.Year, (short)value.Month, (short)value.Day, (short)value.Hour, (short)value.Minute, (short)value.Second };
        }

        public static short[] ToSiemensPLCInt16Array(int value) { return new[] { unchecked((short)(value >> 16)), unchecked((short)value) }; }
        public static short[] ToSiemensPLCInt16Array(float value) { return ToSiemensPLCInt16Array(BitConverter.ToInt32(BitConverter.GetBytes(value), 0)); }

        /// <summary>"HH:mm:ss" to 3 words: hour, minute, second.</summary>
        public static short[] ToPLCInt16ArrayFromTimeStr(string value)
        {
            var time = TimeSpan.Parse(value, CultureInfo.InvariantCulture);
            return new[] { (short)time.Hours, (short)time.Minutes, (short)time.Seconds };
        }
    }
}
