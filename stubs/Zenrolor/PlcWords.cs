// Stand-in for Zenrolor.Basic.DataProcessor's PLC word conversions (the PLC is a device: memory-backed stand-in).
using System;

namespace Zenrolor.Basic
{
    public static partial class DataProcessor
    {
        public static int ToSiemensInt32(int[] words) { return 0; }
        public static int ToInt32(int[] words) { return 0; }
        public static float ToSiemensFloat(int[] words) { return 0; }
        public static float ToFloat(int[] words) { return 0; }
        public static string ToString(int[] words) { return null; }
        public static string ToString1(int[] words) { return null; }
        public static short Swap(short value) { return value; }
        public static int[] ParseBinaryValue(int value, int bitCount) { return null; }
        public static object SetBitValue(object oldValue, int startPos, int bitCount, object value) { return null; }
        public static object SetBitValue32(object oldValue, int startPos, int bitCount, object value) { return null; }
        public static object[] ToPLCDataArray(int value) { return null; }
        public static object[] ToPLCDataArray(float value) { return null; }
        public static object[] ToPLCDataArray(string value) { return null; }
        public static object[] ToSiemensPLCDataArray(this int value) { return null; }
        public static object[] ToSiemensPLCDataArray(float value) { return null; }
        public static short[] ToPLCInt16Array(int value) { return null; }
        public static short[] ToPLCInt16Array(float value) { return null; }
        public static short[] ToPLCInt16Array(string value) { return null; }
        public static short[] ToPLCInt16Array(DateTime value) { return null; }
        public static short[] ToSiemensPLCInt16Array(int value) { return null; }
        public static short[] ToSiemensPLCInt16Array(float value) { return null; }
        public static short[] ToPLCInt16ArrayFromTimeStr(string value) { return null; }
    }
}
