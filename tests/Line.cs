using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Gui;

namespace Zenrolor.Action.ChemicalWeighing.Tests
{
    /// <summary>
    /// The line as a person meets it: a fresh database, one screen opened from its definition through the host
    /// stand-in, its controls clicked, and the dialogs that the actions open answered in turn.
    /// </summary>
    public sealed class Line : IDisposable
    {
        /// <summary>
        /// Answers are used in the order the dialogs appear, one per dialog, nested dialogs
        /// included.
        /// </summary>
        private readonly Queue<Func<Form, bool>> _answers = new Queue<Func<Form, bool>>();
        /// <summary>
        /// Dialogs whose answer is queued or still running, so that a later tick does not answer
        /// them a second time.
        /// </summary>
        private readonly HashSet<Form> _answering = new HashSet<Form>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, also inside a modal dialog's loop, so a
        /// click that blocks in ShowDialog still gets its dialog answered.
        /// </summary>
        private readonly Timer _timer = new Timer { Interval = 50 };

        /// <summary>The texts of the dialogs answered so far, in order.</summary>
        public List<string> Dialogs { get; private set; }
        public McScreen Screen { get; private set; }

        static Line()
        {
            // Mono's file dialogs open in the folder they last used, often the desktop: a new machine may have none
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
        }

        public Line(string screenName = null)
        {
            Dialogs = new List<string>();
            // Each line gets a database file of its own, so no test sees another's rows.
            Host.Start(Path.Combine(Path.GetTempPath(), "cw-" + Guid.NewGuid().ToString("N") + ".db"), typeof(ChemicalWeighingAction).Assembly);
            _timer.Tick += (o, e) => AnswerOpenDialog();
            // Started before any screen opens, so dialogs raised while a screen loads are answered
            // too.
            _timer.Start();
            if (screenName != null) Open(screenName);
        }

        public McScreen Open(string screenName)
        {
            Screen = Host.Open(screenName);
            // Lets the screen's load handlers run before the caller looks at it.
            Application.DoEvents();
            return Screen;
        }

        public T Get<T>(string name) where T : Control
        {
            return (T)McScreen.Descendants(Screen).First(c => c.Name == name);
        }

        /// <summary>Clicks a control of the screen as a person would.</summary>
        public void Click(string name)
        {
            var control = Get<Control>(name);
            var button = control as Button;
            // Only buttons have PerformClick; any other control has its protected OnClick raised
            // through reflection.
            if (button != null) button.PerformClick();
            else control.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        /// <summary>Selects grid rows (by index) as a person would.</summary>
        public DataGridView Select(string gridName, params int[] rows)
        {
            var grid = Get<DataGridView>(gridName);
            grid.ClearSelection();
            foreach (int i in rows) grid.Rows[i].Selected = true;
            // CurrentCell must be a visible cell, else the grid throws; setting it can also reset
            // the selection, hence the rows are selected again after it.
            if (rows.Length > 0) grid.CurrentCell = grid.Rows[rows[0]].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
            foreach (int i in rows) grid.Rows[i].Selected = true;
            return grid;
        }

        /// <summary>The next dialog: fill its fields, then press the button with this text.</summary>
        public void Answer(string button, Action<Form> fill = null)
        {
            _answers.Enqueue(form =>
            {
                if (fill != null) fill(form);
                // Mnemonic ampersands are dropped, so "&OK" matches "OK". A missing button counts
                // as no answer and the dialog is cancelled.
                var target = McScreen.Descendants(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == button);
                if (target == null) return false;
                target.PerformClick();
                return true;
            });
        }

        private void AnswerOpenDialog()
        {
            // the innermost dialog waiting for a person: not one whose answer is still running
            var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (form == null || _answering.Contains(form)) return;
            _answering.Add(form);
            // Recorded before it is answered, so Dialogs lists the dialogs in the order they
            // opened, outer before inner.
            Dialogs.Add(TextOf(form));
            // answered from the dialog's own message loop, so that the dialogs it opens are answered in turn
            form.BeginInvoke((MethodInvoker)(() =>
            {
                // With nothing queued, or no such button, the dialog is cancelled so that a test
                // cannot hang on it.
                try { if (_answers.Count == 0 || !_answers.Dequeue()(form)) form.DialogResult = DialogResult.Cancel; }
                finally { _answering.Remove(form); }
            }));
        }

        /// <summary>A dialog's caption and message (a message box keeps its message in a field of its own).</summary>
        public static string TextOf(Form form)
        {
            var texts = new List<string> { form.Text };
            texts.AddRange(form.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(form)).Where(t => !string.IsNullOrEmpty(t)));
            texts.AddRange(McScreen.Descendants(form).OfType<Label>().Select(l => l.Text));
            // Distinct drops a message that also shows on a label.
            return string.Join(" | ", texts.Distinct());
        }

        public static void SetText(Form form, string name, string text)
        {
            McScreen.Descendants(form).First(c => c.Name == name).Text = text;
        }

        public DataTable Query(string sql)
        {
            return DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Local).GetDataTableBySql(sql);
        }

        public void Execute(string sql)
        {
            DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Local).GetDataTableBySql(sql);
        }

        public void Dispose()
        {
            _timer.Stop();
            if (Screen != null) Screen.Close();
            // Lets the close be processed before the next line starts.
            Application.DoEvents();
        }
    }
}
