// Stand-in for Zenrolor.Equips: PLC equipment, here memory-backed (a device: plain stand-in).
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;

namespace Zenrolor.Equips
{
    public class Factory
    {
        public static Factory Instance { get { return null; } }
        public Dictionary<string, BaseEquip> AllEquips { get { return null; } }
        public bool Read(string dataKeyName, out int[] dataValue) { dataValue = null; return false; }
        public bool Read(string equipName, string block, int start, int len, out short[] dataValue) { dataValue = null; return false; }
        public bool ReadByRunName(string runName, out int[] dataValue) { dataValue = null; return false; }
        public object ReadLastValue(string dataKeyName) { return null; }
        public bool ReadLastValue(string dataKeyName, out int[] dataValue) { dataValue = null; return false; }
        public string GetEquipBrandByRunName(string runName) { return null; }
        public void SetMinHZReadDataEvent(ReadDataHandler handler) { }
        public void ClearMinHZReadDataEvent(ReadDataHandler handler) { }
    }
    public class BaseEquip
    {
        public Dictionary<string, Zenrolor.Equips.BaseInfo.Group> Group { get { return null; } }
        public Zenrolor.Equips.BaseInfo.Main Main { get { return null; } }
        public bool Read() { return false; }
        public bool Write(int block, int start, object[] data) { return false; }
        public object ReadData(Zenrolor.Equips.BaseInfo.Data data) { return null; }
        public void RefreshEventArgsValue(Zenrolor.Equips.BaseInfo.Data data) { }
    }
    public class ReadEventArgs : EventArgs { }
    public delegate void ReadDataHandler(object sender, ReadEventArgs e);
}

namespace Zenrolor.Equips.BaseInfo
{
    public class Main
    {
        public string Brand { get; set; }
    }
    public class Group
    {
        public Zenrolor.Equips.BaseEquip Equip { get; }
        public string Block { get; set; }
        public int Start { get; set; }
        public System.IO.FileAccess Access { get; set; }
        public Dictionary<string, Data> Data { get; }
    }
    public class Data
    {
        public Group Group { get; }
        public string KeyName { get; set; }
        public string RunName { get; set; }
        public int Start { get; set; }
        public int Len { get; set; }
        public string Method { get; set; }
        public object Value { get; set; }
    }
}
