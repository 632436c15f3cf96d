// Stand-in for Zenrolor.Basic.Service: grid undo/redo service.
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Zenrolor.Basic.Service
{
    public static class UndoRedoService
    {
        public static Dictionary<Control, GridUndoRedoHandler> DicControlEventHandler { get { return null; } }
        public static Stack<OperationCommand> UndoStack { get { return null; } }
    }
    /// <summary>A grid's undo/redo handler: the value type of DicControlEventHandler.</summary>
    public class GridUndoRedoHandler
    {
        public void DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e) { }
    }
    public class OperationCommand
    {
        public OperationCommand(DataGridView grid, DataTable newTable, DataTable oldTable) { }
    }
}
