/*
 * Deletes the user selected in a grid once the operator confirms, then raises a static event so
 * other code can react. Run looks up the user-name column control and the user table control by
 * their SqlServer keys. If either is missing it logs an error and stops; otherwise it hands over
 * to DoWork, which works from the stored runtime and grid control.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using System.Linq;
using ICSharpCode.Core;

namespace Zenrolor.Action.ChemicalWeighing.UserManage
{
    internal class DeleteUserAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// Static, so one subscription hears deletions from every instance. It is raised with a
        /// null sender and empty arguments.
        /// </summary>
        public static event EventHandler OnDeleteUser;

        private RuntimeParameter _runtime;
        public void Run(RuntimeParameter runtime)
        {
            this.RunIni(runtime);
            _runtime = runtime;
            // Only the first control matching each key is used.
            DbMCControl userNameControl = GetDbMCControlByKey(Zenrolor.Basic.DataSourceFactory.MCDbType.SqlServer, "[Pst_user].[UName]").FirstOrDefault();
            DbMCControl userGridControl = GetDbMCControlByKey(Zenrolor.Basic.DataSourceFactory.MCDbType.SqlServer, "[Pst_user]").FirstOrDefault();
            if (userNameControl == null)
            {
                LoggingService<DeleteUserAction>.Error("删除用户失败：未知用户");
                return;
            }
            if (userGridControl == null)
            {
                LoggingService<DeleteUserAction>.Error("删除用户失败：未知列表项");
                return;
            }

            this._userNameControl = userNameControl;
            this._userGridControl = userGridControl;
            this.DoWork();
        }

        DbMCControl _userNameControl = null;
        DbMCControl _userGridControl = null;
        protected void DoWork()
        {
            // Disables the triggering control while the dialog and the delete run, and the finally
            // block turns it back on even after an exception.
            _runtime.BaseControl.MCEnabled = false;
            try
            {
                DataGridView dgv = this._userGridControl.BaseControl as DataGridView;
                // Deletion needs exactly one selected row; none or several rows show an
                // information message instead.
                if (dgv.SelectedRows.Count == 1)
                {
                    string uName = dgv.SelectedRows[0].Cells["UName"].Value as string;
                    string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_UserManage_DeleteUserAction_msg1"));
                    // The resource text is used as a format string, and the user name from the
                    // UName cell fills its placeholder.
                    message = string.Format(message, uName);
                    DialogResult dlgResult = MessageBox.Show(message, LanguageHelper.Caption,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dlgResult == DialogResult.Yes)
                    {
                        // The event is raised only after UserHelper.DeleteUser returns, so a
                        // delete that throws skips the event and goes to the catch block.
                        UserHelper.DeleteUser(uName);
                        //触发删除用户事件
                        if (OnDeleteUser != null)
                        {
                            OnDeleteUser(null, EventArgs.Empty);
                        }
                    }
                }
                else
                {
                    string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_UserManage_DeleteUserAction_msg2"));
                    MessageBox.Show(
                       message, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                // Errors are both logged and shown to the operator as a warning.
                LoggingService<DeleteUserAction>.Error("删除用户异常：" + ex.Message, ex);
                MessageBox.Show(ex.Message, LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                _runtime.BaseControl.MCEnabled = true;
            }
        }
    }
}
