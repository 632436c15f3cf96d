// Stand-in for Zenrolor.Equips: the line's PLC equipment (a device), here memory-backed.
// The equipment is built from an equipment definitions file (Data\MCProject\Equips.xml): equip name and brand, groups
// (block, start, length in words, access) and data items (KeyName "Equip.Var", RunName, start, length, method).
// Each block is a plain array of 16-bit words. "Siemens" brands keep Int32/float high word first, others low word first.
// A background thread runs about once a second: it takes in the PLC values file (one "RunName=value" line each) when
// the file has changed, refreshes the data items' last values, writes the state file (every item "RunName=value") and
// calls the handlers set by SetMinHZReadDataEvent. So a person or a test plays the PLC side while the program runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Zenrolor.Basic;

namespace Zenrolor.Equips
{
    public class Factory
    {
        private static readonly Factory _instance = new Factory();
        public static Factory Instance { get { return _instance; } }

        private readonly object _sync = new object();
        private readonly List<ReadDataHandler> _minHZHandlers = new List<ReadDataHandler>();
        private Thread _cycle;
        private string _definitionsFile;
        private DateTime _valuesFileTime = DateTime.MinValue;
        private long _valuesFileLength = -1;

        public Factory() { AllEquips = new Dictionary<string, BaseEquip>(StringComparer.OrdinalIgnoreCase); }

        public Dictionary<string, BaseEquip> AllEquips { get; private set; }
        /// <summary>The file of "RunName=value" lines a person or a test sets PLC values with.</summary>
        public string ValuesFile { get; private set; }
        /// <summary>The file the stand-in writes every data item's value to after each cycle.</summary>
        public string StateFile { get; private set; }
        /// <summary>Milliseconds between two cycles of the background thread.</summary>
        public int CycleMilliseconds { get; set; }
        internal object Sync { get { return _sync; } }

        /// <summary>Builds the equipment from its definitions file (once per file), clears the PLC memory, and starts the cycle.</summary>
        public void Load(string definitionsFile, string valuesFile, string stateFile)
        {
            lock (_sync)
            {
                string full = Path.GetFullPath(definitionsFile);
                if (!string.Equals(full, _definitionsFile, StringComparison.OrdinalIgnoreCase))
                {
                    AllEquips.Clear();
                    foreach (var e in XElement.Load(full).Elements("Equip"))
                    {
                        var equip = new BaseEquip(this, e);
                        AllEquips[equip.Name] = equip;
                    }
                    _definitionsFile = full;
                }
                foreach (var equip in AllEquips.Values) equip.ClearMemory();
                ValuesFile = valuesFile == null ? null : Path.GetFullPath(valuesFile);
                StateFile = stateFile == null ? null : Path.GetFullPath(stateFile);
                _valuesFileTime = DateTime.MinValue;
                _valuesFileLength = -1;
                if (CycleMilliseconds <= 0) CycleMilliseconds = 1000;
                if (_cycle == null)
                {
                    _cycle = new Thread(CycleLoop) { IsBackground = true, Name = "PLC min-HZ read" };
                    _cycle.Start();
                }
            }
        }

        public IEnumerable<Zenrolor.Equips.BaseInfo.Data> AllData
        {
            get { return AllEquips.Values.SelectMany(e => e.Group.Values).SelectMany(g => g.Data.Values); }
        }

        public Zenrolor.Equips.BaseInfo.Data FindByKeyName(string keyName)
        {
            return AllData.FirstOrDefault(d => string.Equals(d.KeyName, keyName, StringComparison.OrdinalIgnoreCase));
        }

        public Zenrolor.Equips.BaseInfo.Data FindByRunName(string runName)
        {
            return AllData.FirstOrDefault(d => string.Equals(d.RunName, runName, StringComparison.OrdinalIgnoreCase));
        }

        public bool Read(string dataKeyName, out int[] dataValue)
        {
            var data = FindByKeyName(dataKeyName);
            dataValue = data == null ? null : data.Group.Equip.ReadWords(data);
            return data != null;
        }

        /// <summary>Raw read of len words of a block (block written "300" or "DB300").</summary>
        public bool Read(string equipName, string block, int start, int len, out short[] dataValue)
        {
            dataValue = null;
            BaseEquip equip;
            int b;
            if (equipName == null || !AllEquips.TryGetValue(equipName, out equip) || !BaseEquip.TryParseBlock(block, out b)) return false;
            dataValue = equip.ReadBlock(b, start, len).Select(w => unchecked((short)w)).ToArray();
            return true;
        }

        public bool ReadByRunName(string runName, out int[] dataValue)
        {
            var data = FindByRunName(runName);
            dataValue = data == null ? null : data.Group.Equip.ReadWords(data);
            return data != null;
        }

        public object ReadLastValue(string dataKeyName)
        {
            var data = FindByKeyName(dataKeyName);
            return data == null ? null : data.Value;
        }

        public bool ReadLastValue(string dataKeyName, out int[] dataValue)
        {
            var data = FindByKeyName(dataKeyName);
            dataValue = data == null ? null : data.LastWords;
            return dataValue != null;
        }

        public string GetEquipBrandByRunName(string runName)
        {
            var data = FindByRunName(runName);
            return data == null ? null : data.Group.Equip.Main.Brand;
        }

        /// <summary>Sets a data item's value (by RunName or KeyName) as the PLC would: encoded by the item's method.</summary>
        public bool SetValue(string name, string value)
        {
            var data = FindByRunName(name) ?? FindByKeyName(name);
            if (data == null) return false;
            data.Group.Equip.WriteValue(data, value);
            return true;
        }

        /// <summary>The value of a data item (by RunName or KeyName), decoded by the item's method.</summary>
        public object GetValue(string name)
        {
            var data = FindByRunName(name) ?? FindByKeyName(name);
            return data == null ? null : data.Group.Equip.ReadData(data);
        }

        public void SetMinHZReadDataEvent(ReadDataHandler handler)
        {
            lock (_minHZHandlers) { _minHZHandlers.Add(handler); }
        }

        public void ClearMinHZReadDataEvent(ReadDataHandler handler)
        {
            lock (_minHZHandlers) { _minHZHandlers.Remove(handler); }
        }

        /// <summary>One cycle: take in the values file, answer the PC's acknowledgements, refresh the last values, write the
        /// state file, call the handlers.</summary>
        public void RunCycle()
        {
            TakeInValuesFile();
            AnswerAcknowledgements();
            foreach (var data in AllData.ToList()) data.Refresh();
            WriteStateFile();
            ReadDataHandler[] handlers;
            lock (_minHZHandlers) { handlers = _minHZHandlers.ToArray(); }
            foreach (var handler in handlers)
            {
                try { handler(this, new ReadEventArgs()); }
                catch (Exception ex) { ICSharpCode.Core.LoggingService.Error("PLC数据读取事件处理异常：" + ex.Message, ex); }
            }
        }

        /// <summary>The PLC's side of a handshake: a signal defined with ResetBy="RunName" is lowered, and the PC's
        /// acknowledgement with it, once the PC has set that acknowledgement.</summary>
        private void AnswerAcknowledgements()
        {
            foreach (var data in AllData.Where(d => !string.IsNullOrEmpty(d.ResetBy)).ToList())
            {
                var ack = FindByRunName(data.ResetBy);
                if (ack == null || Convert.ToInt32(ack.Group.Equip.ReadData(ack)) == 0 || Convert.ToInt32(data.Group.Equip.ReadData(data)) == 0) continue;
                data.Group.Equip.WriteValue(data, "0");
                ack.Group.Equip.WriteValue(ack, "0");
            }
        }

        private void CycleLoop()
        {
            while (true)
            {
                Thread.Sleep(CycleMilliseconds);
                try { RunCycle(); }
                catch (Exception ex) { ICSharpCode.Core.LoggingService.Error("PLC读取周期异常：" + ex.Message, ex); }
            }
        }

        private void TakeInValuesFile()
        {
            string file = ValuesFile;
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
            var info = new FileInfo(file);
            if (info.LastWriteTimeUtc == _valuesFileTime && info.Length == _valuesFileLength) return;
            string[] lines;
            try { lines = File.ReadAllLines(file, Encoding.UTF8); }
            catch (IOException) { return; } // being written: taken in next cycle
            _valuesFileTime = info.LastWriteTimeUtc;
            _valuesFileLength = info.Length;
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.Length == 0 || line.StartsWith("#") || eq <= 0) continue;
                string name = line.Substring(0, eq).Trim();
                if (!SetValue(name, line.Substring(eq + 1).Trim()))
                {
                    ICSharpCode.Core.LoggingService.Warn("PLC值文件中的变量不存在：" + name);
                }
            }
        }

        private void WriteStateFile()
        {
            string file = StateFile;
            if (string.IsNullOrEmpty(file)) return;
            var text = new StringBuilder();
            foreach (var data in AllData)
            {
                object value = data.Group.Equip.ReadData(data);
                text.Append(data.RunName).Append('=').Append(Convert.ToString(value, CultureInfo.InvariantCulture)).AppendLine();
            }
            try { File.WriteAllText(file, text.ToString(), Encoding.UTF8); }
            catch (IOException) { }
        }
    }

    public class BaseEquip
    {
        private readonly Factory _factory;
        private readonly Dictionary<int, int[]> _memory = new Dictionary<int, int[]>();

        internal BaseEquip(Factory factory, XElement definition)
        {
            _factory = factory;
            Name = (string)definition.Attribute("Name");
            Main = new Zenrolor.Equips.BaseInfo.Main { Brand = (string)definition.Attribute("Brand") ?? string.Empty };
            Group = new Dictionary<string, Zenrolor.Equips.BaseInfo.Group>(StringComparer.OrdinalIgnoreCase);
            foreach (var g in definition.Elements("Group"))
            {
                var group = new Zenrolor.Equips.BaseInfo.Group(this, g);
                Group[group.Name] = group;
            }
        }

        public string Name { get; private set; }
        public Dictionary<string, Zenrolor.Equips.BaseInfo.Group> Group { get; private set; }
        public Zenrolor.Equips.BaseInfo.Main Main { get; private set; }
        public bool IsSiemens { get { return string.Equals(Main.Brand, "Siemens", StringComparison.OrdinalIgnoreCase); } }

        internal static bool TryParseBlock(string block, out int number)
        {
            number = 0;
            var m = Regex.Match(block ?? string.Empty, @"\d+");
            return m.Success && int.TryParse(m.Value, out number);
        }

        internal void ClearMemory() { lock (_factory.Sync) { _memory.Clear(); } }

        private int[] Block(int block, int minLength)
        {
            int[] words;
            if (!_memory.TryGetValue(block, out words))
            {
                int size = Group.Values.Where(g => g.BlockNumber == block).Select(g => g.Start + g.Length).DefaultIfEmpty(0).Max();
                words = new int[Math.Max(size, minLength)];
                _memory[block] = words;
            }
            if (words.Length < minLength)
            {
                Array.Resize(ref words, minLength);
                _memory[block] = words;
            }
            return words;
        }

        /// <summary>Words 0..65535 of a block.</summary>
        internal int[] ReadBlock(int block, int start, int len)
        {
            lock (_factory.Sync)
            {
                var words = Block(block, start + len);
                var result = new int[len];
                Array.Copy(words, start, result, 0, len);
                return result;
            }
        }

        internal int[] ReadWords(Zenrolor.Equips.BaseInfo.Data data)
        {
            return ReadBlock(data.Group.BlockNumber, data.Group.Start + data.Start, data.Len);
        }

        /// <summary>Polls the equipment once: refreshes the last values of its data items.</summary>
        public bool Read()
        {
            foreach (var group in Group.Values) foreach (var data in group.Data.Values) data.Refresh();
            return true;
        }

        /// <summary>Writes words (any integral value, taken as a 16-bit word) to a block from a start word.</summary>
        public bool Write(int block, int start, object[] data)
        {
            if (data == null || start < 0) return false;
            lock (_factory.Sync)
            {
                var words = Block(block, start + data.Length);
                for (int i = 0; i < data.Length; i++)
                {
                    words[start + i] = Convert.ToInt32(data[i], CultureInfo.InvariantCulture) & 0xFFFF;
                }
            }
            return true;
        }

        /// <summary>The value of a data item decoded by its method (Default_Int16/Int32/Float/String/Bit(n[,count])).</summary>
        public object ReadData(Zenrolor.Equips.BaseInfo.Data data)
        {
            int[] words = ReadWords(data);
            string method = data.Method ?? string.Empty;
            int bitStart, bitCount;
            if (ParseBit(method, out bitStart, out bitCount))
            {
                int value = data.Len == 1 ? (ushort)DataProcessor.Swap(unchecked((short)words[0])) : Int32Of(words);
                return (int)((uint)value >> bitStart & (uint)((1L << bitCount) - 1));
            }
            if (method.Equals("Default_Float", StringComparison.OrdinalIgnoreCase)) return IsSiemens ? DataProcessor.ToSiemensFloat(words) : DataProcessor.ToFloat(words);
            if (method.Equals("Default_Int32", StringComparison.OrdinalIgnoreCase)) return Int32Of(words);
            if (method.Equals("Default_String", StringComparison.OrdinalIgnoreCase)) return DataProcessor.ToString1(words);
            return (int)unchecked((short)words[0]);
        }

        /// <summary>Sets a data item from its text value, encoded by its method (a bit item keeps the word's other bits).</summary>
        internal void WriteValue(Zenrolor.Equips.BaseInfo.Data data, string text)
        {
            string method = data.Method ?? string.Empty;
            int block = data.Group.BlockNumber, start = data.Group.Start + data.Start;
            int bitStart, bitCount;
            lock (_factory.Sync)
            {
                object[] words;
                if (ParseBit(method, out bitStart, out bitCount))
                {
                    int value = int.Parse(text, CultureInfo.InvariantCulture);
                    int[] old = ReadWords(data);
                    if (data.Len == 1)
                    {
                        short swapped = DataProcessor.Swap(unchecked((short)old[0]));
                        short set = (short)DataProcessor.SetBitValue(swapped, bitStart, bitCount, value);
                        words = new object[] { DataProcessor.Swap(set) };
                    }
                    else
                    {
                        int set = (int)DataProcessor.SetBitValue32(Int32Of(old), bitStart, bitCount, value);
                        words = IsSiemens ? DataProcessor.ToSiemensPLCDataArray(set) : DataProcessor.ToPLCDataArray(set);
                    }
                }
                else if (method.Equals("Default_Float", StringComparison.OrdinalIgnoreCase))
                {
                    float value = float.Parse(text, CultureInfo.InvariantCulture);
                    words = IsSiemens ? DataProcessor.ToSiemensPLCDataArray(value) : DataProcessor.ToPLCDataArray(value);
                }
                else if (method.Equals("Default_Int32", StringComparison.OrdinalIgnoreCase))
                {
                    int value = int.Parse(text, CultureInfo.InvariantCulture);
                    words = IsSiemens ? DataProcessor.ToSiemensPLCDataArray(value) : DataProcessor.ToPLCDataArray(value);
                }
                else if (method.Equals("Default_String", StringComparison.OrdinalIgnoreCase))
                {
                    words = new object[data.Len];
                    for (int i = 0; i < words.Length; i++) words[i] = 0;
                    var chars = DataProcessor.ToPLCDataArray(text);
                    Array.Copy(chars, words, Math.Min(chars.Length, words.Length));
                }
                else
                {
                    // plain words: one value, or the item's words separated by ','
                    words = text.Split(',').Select(t => (object)int.Parse(t.Trim(), CultureInfo.InvariantCulture)).Take(data.Len).ToArray();
                }
                Write(block, start, words);
            }
        }

        private int Int32Of(int[] words)
        {
            return IsSiemens ? DataProcessor.ToSiemensInt32(words) : DataProcessor.ToInt32(words);
        }

        private static bool ParseBit(string method, out int start, out int count)
        {
            start = 0;
            count = 1;
            var m = Regex.Match(method, @"^Default_Bit\((\d+)(?:,(\d+))?\)");
            if (!m.Success) return false;
            start = int.Parse(m.Groups[1].Value);
            if (m.Groups[2].Success) count = int.Parse(m.Groups[2].Value);
            return true;
        }

        /// <summary>Pushes a data item's set value (Data.Value) to the PLC.</summary>
        public void RefreshEventArgsValue(Zenrolor.Equips.BaseInfo.Data data)
        {
            if (data.Value != null) WriteValue(data, Convert.ToString(data.Value, CultureInfo.InvariantCulture));
        }
    }

    public class ReadEventArgs : EventArgs { }
    public delegate void ReadDataHandler(object sender, ReadEventArgs e);
}

namespace Zenrolor.Equips.BaseInfo
{
    using System.Xml.Linq;

    public class Main
    {
        public string Brand { get; set; }
    }

    public class Group
    {
        internal Group(Zenrolor.Equips.BaseEquip equip, XElement definition)
        {
            Equip = equip;
            Name = (string)definition.Attribute("Name");
            Block = (string)definition.Attribute("Block");
            int number;
            Zenrolor.Equips.BaseEquip.TryParseBlock(Block, out number);
            BlockNumber = number;
            Start = (int?)definition.Attribute("Start") ?? 0;
            Length = (int?)definition.Attribute("Len") ?? 0;
            Access = (System.IO.FileAccess)Enum.Parse(typeof(System.IO.FileAccess), (string)definition.Attribute("Access") ?? "ReadWrite");
            Data = new Dictionary<string, Data>(StringComparer.OrdinalIgnoreCase);
            foreach (var d in definition.Elements("Data"))
            {
                var data = new Data(this, d);
                Data[data.KeyName] = data;
            }
        }

        public Zenrolor.Equips.BaseEquip Equip { get; private set; }
        public string Name { get; private set; }
        public string Block { get; set; }
        internal int BlockNumber { get; private set; }
        public int Start { get; set; }
        public int Length { get; set; }
        public System.IO.FileAccess Access { get; set; }
        public Dictionary<string, Data> Data { get; private set; }
    }

    public class Data
    {
        internal Data(Group group, XElement definition)
        {
            Group = group;
            RunName = (string)definition.Attribute("RunName");
            KeyName = (string)definition.Attribute("KeyName") ?? group.Equip.Name + "." + RunName;
            Start = (int?)definition.Attribute("Start") ?? 0;
            Len = (int?)definition.Attribute("Len") ?? 1;
            Method = (string)definition.Attribute("Method") ?? "Default_Int16";
            ResetBy = (string)definition.Attribute("ResetBy");
        }

        public Group Group { get; private set; }
        public string KeyName { get; set; }
        public string RunName { get; set; }
        public int Start { get; set; }
        public int Len { get; set; }
        public string Method { get; set; }
        /// <summary>The PC's acknowledgement (RunName) on which the PLC lowers this signal again.</summary>
        public string ResetBy { get; private set; }
        /// <summary>The value last read from the PLC (or set to be pushed by RefreshEventArgsValue).</summary>
        public object Value { get; set; }
        internal int[] LastWords { get; private set; }

        internal void Refresh()
        {
            LastWords = Group.Equip.ReadWords(this);
            Value = Group.Equip.ReadData(this);
        }
    }
}
