/*
 * Reads PLC mapping definitions from Data/MCProject/PlcSchema.xml under the application startup
 * folder and turns them into PlcRecipeReader or PlcWriter objects. Each public method loads the
 * file afresh on every call and walks configuration, then a named section, then the elements whose
 * name equals the requested table name. It builds one object per such element, with one item per
 * non-comment child. Attribute lookups go through the ToValue overloads, which match names
 * ignoring case and fall back to a default when an attribute is missing or does not parse. Reader
 * items use only their own attributes, while writer items inherit field and equip from their
 * parent element when left blank.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ICSharpCode.Core;

namespace Zenrolor.Action.ChemicalWeighing
{
    public class PlcSchemaHelper
    {
        /// <summary>
        /// Created on first Instance access; the helper keeps no other state, so every result
        /// depends only on the file contents at the time of the call.
        /// </summary>
        private static PlcSchemaHelper _instance = null;
        private PlcSchemaHelper()
        {
        }
        
        public static PlcSchemaHelper Instance
        {
            get 
            {
                if (_instance == null)
                {
                    _instance = new PlcSchemaHelper();
                }
                return _instance;
            }
        }

        private string getPlcSchemaPath()
        {
            string configPath;
            // Application.StartupPath is the folder of the running executable, so the schema file
            // must sit in Data/MCProject beneath it.
            configPath = System.Windows.Forms.Application.StartupPath;
            return System.IO.Path.Combine(configPath, "Data", "MCProject", "PlcSchema.xml");           
        }

        private string ToValue(XmlNode node, string key, string defaultValue)
        {
            // The first attribute whose name matches key, ignoring case, wins and is returned as
            // written; a missing attribute gives defaultValue.
            foreach (XmlAttribute i in node.Attributes)
            {
                if (i.Name.Equals(key, StringComparison.CurrentCultureIgnoreCase))
                {
                    return i.Value;
                }
            }
            return defaultValue;
        }
        private int ToValue(XmlNode node, string key, int defaultValue)
        {
            int result = 0;
            string strValue = this.ToValue(node, key, string.Empty);
            // Blank or non-numeric text gives defaultValue; for example, count="3" yields 3, while
            // count="x" or no count attribute yields the default of 1 that callers pass.
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                if (int.TryParse(strValue, out result))
                {
                    return result;
                }
            }
            return defaultValue;
        }
        private bool ToValue(XmlNode node, string key, bool defaultValue)
        {
            bool result = false;
            string strValue = this.ToValue(node, key, string.Empty);
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                // bool.TryParse accepts only true or false in any letter case, so "1" or "yes"
                // return defaultValue.
                if (bool.TryParse(strValue, out result))
                {
                    return result;
                }
            }
            return defaultValue;
        }

        #region 配方数据转换
        
        //获取本地数据库读取配方数据表
        public List<PlcRecipeReader> GetCWSSPlcReader(string tableName)
        {
            lock (string.Empty)
            {
                List<PlcRecipeReader> result = new List<PlcRecipeReader>();
                XmlDocument doc = new XmlDocument();
                // A null XmlResolver stops the loader from fetching external DTDs or entities
                // referenced by the file.
                doc.XmlResolver = null;
                // Load throws if the file is missing or malformed; the exception is not caught
                // here and reaches the caller.
                doc.Load(getPlcSchemaPath());
                // Iterating the document visits the top-level nodes, such as an XML declaration,
                // comments and the root; only a root named configuration is explored.
                foreach (XmlNode node in doc)
                {
                    if (node.NodeType == XmlNodeType.Comment)
                    {

                    }
                    else if (node.Name.Equals("configuration", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Only direct children of the root are examined, so a section nested any
                        // deeper is not found.
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            if (childNode.NodeType == XmlNodeType.Comment)
                            {

                            }
                            else if (childNode.Name.Equals("CWSSPlcSaveRead", StringComparison.CurrentCultureIgnoreCase))
                            {
                                // Only the CWSSPlcSaveRead section feeds readers. Every child
                                // whose element name matches tableName, ignoring case, becomes one
                                // PlcRecipeReader, so duplicate elements give several readers and
                                // no match gives an empty list.
                                foreach (XmlNode schemaNode in childNode.ChildNodes)
                                {
                                    if (schemaNode.NodeType == XmlNodeType.Comment)
                                    {

                                    }
                                    else if (schemaNode.Name.Equals(tableName, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        PlcRecipeReader _obj = new PlcRecipeReader();
                                        // Header attributes are targetTable, equip (stored as
                                        // PlcFiledName), count (default 1) and type (default 0);
                                        // EquipBrand is not read from the file and keeps its empty
                                        // default.
                                        _obj.TargetTable = this.ToValue(schemaNode, "targetTable", string.Empty);
                                        _obj.PlcFiledName = this.ToValue(schemaNode, "equip", string.Empty);
                                        _obj.ThisCount = this.ToValue(schemaNode, "count", 1);
                                        _obj.ThisType = this.ToValue(schemaNode, "type", 0);
                                        // Comment children are skipped, so annotations inside a
                                        // table element do not create items.
                                        foreach (XmlNode itemNodes in schemaNode.ChildNodes)
                                        {
                                            if (itemNodes.NodeType == XmlNodeType.Comment)
                                            {

                                            }
                                            else
                                            {
                                                // Every non-comment child becomes an item whatever
                                                // its element name; missing attributes give shifting
                                                // 0, default 0, len 1, an empty datatype and
                                                // multiply 1.
                                                PlcRecipeReaderItem _item = new PlcRecipeReaderItem();
                                                _item.DataFieldName = this.ToValue(itemNodes, "field", string.Empty);
                                                _item.PlcFiledName = this.ToValue(itemNodes, "equip", string.Empty);
                                                _item.PlcShifting = this.ToValue(itemNodes, "shifting", 0);
                                                _item.DefaultValue = this.ToValue(itemNodes, "default", 0);
                                                _item.ValueLen = this.ToValue(itemNodes, "len", 1);
                                                _item.DataType = this.ToValue(itemNodes, "datatype", string.Empty);
                                                _item.Multiply = this.ToValue(itemNodes, "multiply", 1);
                                                _obj.ItemList.Add(_item);
                                            }
                                        }
                                        result.Add(_obj);
                                    }
                                }
                            }
                        }
                    }
                }
                // Returns an empty list, not null, when nothing matches.
                return result;
            }
        }
        #endregion

        #region 配方写
        //获取本地数据库写入配方数据表
        public List<PlcWriter> GetPlcWriter(string tableName)
        {
            // Same walk as GetCWSSPlcReader, but over the PlcPlanAndRecipeWrite section and
            // building PlcWriter objects.
            List<PlcWriter> result = new List<PlcWriter>();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(getPlcSchemaPath());
            foreach (XmlNode node in doc)
            {
                if (node.NodeType == XmlNodeType.Comment)
                {

                }
                else if (node.Name.Equals("configuration", StringComparison.CurrentCultureIgnoreCase))
                {
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        if (childNode.NodeType == XmlNodeType.Comment)
                        {

                        }
                        else if (childNode.Name.Equals("PlcPlanAndRecipeWrite", StringComparison.CurrentCultureIgnoreCase))
                        {
                            foreach (XmlNode schemaNode in childNode.ChildNodes)
                            {
                                if (schemaNode.NodeType == XmlNodeType.Comment)
                                {

                                }
                                else if (schemaNode.Name.Equals(tableName, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    PlcWriter _obj = new PlcWriter();
                                    // The writer header carries equip and field, which act as
                                    // fallbacks for its items; count defaults to 1 and type to 0.
                                    _obj.EquipRunName = this.ToValue(schemaNode, "equip", string.Empty);
                                    _obj.DataFieldName = this.ToValue(schemaNode, "field", string.Empty);
                                    _obj.ThisCount = this.ToValue(schemaNode, "count", 1);
                                    _obj.ThisType = this.ToValue(schemaNode, "type", 0);
                                    foreach (XmlNode itemNodes in schemaNode.ChildNodes)
                                    {
                                        if (itemNodes.NodeType == XmlNodeType.Comment)
                                        {

                                        }
                                        else
                                        {
                                            PlcWriteItem _item = new PlcWriteItem();
                                            _item.DataFieldName = this.ToValue(itemNodes, "field", string.Empty);
                                            // A blank item field inherits the header's field; for
                                            // example, with header field="Recipe", an item lacking
                                            // field gets DataFieldName Recipe.
                                            if (string.IsNullOrWhiteSpace(_item.DataFieldName))
                                            {
                                                _item.DataFieldName = _obj.DataFieldName;
                                            }
                                            _item.EquipRunName = this.ToValue(itemNodes, "equip", string.Empty);
                                            // Equip is inherited the same way, so items can omit
                                            // equip when they all use the header's device.
                                            if (string.IsNullOrWhiteSpace(_item.EquipRunName))
                                            {
                                                _item.EquipRunName = _obj.EquipRunName;
                                            }
                                            _item.PlcShifting = this.ToValue(itemNodes, "shifting", 0);
                                            _item.DefaultValue = this.ToValue(itemNodes, "default", 0);
                                            _item.ValueLen = this.ToValue(itemNodes, "len", 1);
                                            _item.DataType = this.ToValue(itemNodes, "datatype", string.Empty);
                                            _item.Multiply = this.ToValue(itemNodes, "multiply", 1);
                                            // Items are added in document order, so the list order
                                            // follows the XML.
                                            _obj.SchemaList.Add(_item);
                                        }
                                    }
                                    result.Add(_obj);
                                }
                            }
                        }
                    }
                }
            }
            // Returns an empty list when the section or the table element is absent.
            return result;
        }
        #endregion
        #region 物料数据
        //获取本地数据库写入配方数据表
        public List<PlcWriter> GetMaterialPlcWriter(string tableName)
        {
            // Reads the same PlcPlanAndRecipeWrite section with the same attribute and inheritance
            // rules as GetPlcWriter, so the same tableName yields an equivalent list.
            List<PlcWriter> result = new List<PlcWriter>();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(getPlcSchemaPath());
            foreach (XmlNode node in doc)
            {
                if (node.NodeType == XmlNodeType.Comment)
                {

                }
                else if (node.Name.Equals("configuration", StringComparison.CurrentCultureIgnoreCase))
                {
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        if (childNode.NodeType == XmlNodeType.Comment)
                        {

                        }
                        else if (childNode.Name.Equals("PlcPlanAndRecipeWrite", StringComparison.CurrentCultureIgnoreCase))
                        {
                            foreach (XmlNode schemaNode in childNode.ChildNodes)
                            {
                                if (schemaNode.NodeType == XmlNodeType.Comment)
                                {

                                }
                                else if (schemaNode.Name.Equals(tableName, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    PlcWriter _obj = new PlcWriter();
                                    _obj.EquipRunName = this.ToValue(schemaNode, "equip", string.Empty);
                                    _obj.DataFieldName = this.ToValue(schemaNode, "field", string.Empty);
                                    _obj.ThisCount = this.ToValue(schemaNode, "count", 1);
                                    _obj.ThisType = this.ToValue(schemaNode, "type", 0);
                                    foreach (XmlNode itemNodes in schemaNode.ChildNodes)
                                    {
                                        if (itemNodes.NodeType == XmlNodeType.Comment)
                                        {

                                        }
                                        else
                                        {
                                            PlcWriteItem _item = new PlcWriteItem();
                                            _item.DataFieldName = this.ToValue(itemNodes, "field", string.Empty);
                                            // A blank item field or equip falls back to the header
                                            // value, as in GetPlcWriter.
                                            if (string.IsNullOrWhiteSpace(_item.DataFieldName))
                                            {
                                                _item.DataFieldName = _obj.DataFieldName;
                                            }
                                            _item.EquipRunName = this.ToValue(itemNodes, "equip", string.Empty);
                                            if (string.IsNullOrWhiteSpace(_item.EquipRunName))
                                            {
                                                _item.EquipRunName = _obj.EquipRunName;
                                            }
                                            _item.PlcShifting = this.ToValue(itemNodes, "shifting", 0);
                                            _item.DefaultValue = this.ToValue(itemNodes, "default", 0);
                                            _item.ValueLen = this.ToValue(itemNodes, "len", 1);
                                            _item.DataType = this.ToValue(itemNodes, "datatype", string.Empty);
                                            _item.Multiply = this.ToValue(itemNodes, "multiply", 1);
                                            _obj.SchemaList.Add(_item);
                                        }
                                    }
                                    result.Add(_obj);
                                }
                            }
                        }
                    }
                }
            }
            // Returns an empty list, not null, when the section or the table element is absent.
            return result;
        }
        #endregion
    }
}
