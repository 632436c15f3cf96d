/*
 * Serializable record of one save: set and actual values as floats, plus integer counts,
 * positions, speeds and times. LotSaveHelper.InsertGHSaveData writes each property without change
 * into the Record_SaveDataInfo column of the same name; the one exception is RecordTime, which
 * goes to Record_Time.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    [Serializable()]
    public class RecordSaveDataInfo
    {
        public string PlanId { get; set; }
        public string SaveCode { get; set; }
        public int SaveFinishedNum { get; set; }
        public int SaveRow { get; set; }
        public int SaveCol { get; set; }
        public float SaveVCCSet { get; set; }
        public float SaveVCCAct { get; set; }
        public float SaveGFASet { get; set; }
        public float SaveGFAAct { get; set; }
        public float Save3thSet { get; set; }
        public float Save3thAct { get; set; }
        public float SaveLevel { get; set; }
        public int SaveFillTime { get; set; }
        public int SaveSpeed1 { get; set; }
        public int SaveSpeed2 { get; set; }
        public int SaveTime { get; set; }
        public DateTime RecordTime { get; set; }
        public float SaveVCC2thSet { get; set; }
        public float SaveVCC2thAct { get; set; }
        public float SaveGFA2thSet { get; set; }
        public float SaveGFA2thAct { get; set; }
    }
}
