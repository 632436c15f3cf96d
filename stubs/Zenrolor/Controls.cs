// Stand-in for Zenrolor.Controls.*: the MC WinForms controls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;

namespace Zenrolor.Controls { internal static class NamespaceMarker { } }

namespace Zenrolor.Controls.Base
{
    public interface IBaseControl
    {
        string MCKey { get; set; }
        object MCValue { get; set; }
        bool MCEnabled { get; set; }
        bool MCVisible { get; set; }
        object MCRoot { get; }
        object BindDataSource { get; set; }
        string ActionDataSource { get; set; }
        DbOptionTypes DbOptionType { get; set; }
        string MCDataSourceID { get; set; }
        bool IsValid { get; }
    }
    public enum DbOptionTypes { Form, Key, KeyNoNullRequired, Load, MinuteTime, NoModify, Query, Select, 保存, 保存并提交 }
}

namespace Zenrolor.Controls.Default
{
    public class MultiColHeaderDgv : DataGridView
    {
        public TreeView myColHeaderTreeView { get; set; }
        public int iNodeLevels { get; set; }
        public List<TreeNode> ColLists { get; }
    }
    public class MCDataGridView : DataGridView, IBaseControl
    {
        public List<DataGridViewColumns> DgvColumn { get; }
        public string MCKey { get; set; }
        public object MCValue { get; set; }
        public bool MCEnabled { get; set; }
        public bool MCVisible { get; set; }
        public object MCRoot { get; }
        public object BindDataSource { get; set; }
        public string ActionDataSource { get; set; }
        public DbOptionTypes DbOptionType { get; set; }
        public string MCDataSourceID { get; set; }
        public bool IsValid { get { return true; } }
    }
    public class DataGridViewColumns
    {
        public string FiledData { get; set; }
        public string DisplayName { get; set; }
    }
    public class SpecialButton2 : Button
    {
        public int SbvNumber { get; set; }
    }
}

namespace Zenrolor.Controls.Default.GCTS
{
    public class XC_GCTS : Control
    {
        public string StatusName { get; set; }
        public object Status { get; set; }
    }
    public class ProjectDebugState_GCTS : Control
    {
        public string StatusName { get; set; }
        public object Status { get; set; }
    }
}

namespace Zenrolor.Controls.Default.Properties { internal static class NamespaceMarker { } }
