/*
 * Holds one code-table entry: a type id, an item code, an item name and a remark. All four are
 * strings with no validation, and Serializable lets the .NET runtime serializer include the
 * private fields.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    [Serializable]
    public class SysCode
    {
        private string _typeID;
        private string _itemCode;
        private string _itemName;
        private string _remark;

        public string TypeID
        {
            get { return _typeID; }
            set { _typeID = value; }
        }

        public string ItemCode
        {
            get { return _itemCode; }
            set { _itemCode = value; }
        }

        public string ItemName
        {
            get { return _itemName; }
            set { _itemName = value; }
        }

        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
    }
}
