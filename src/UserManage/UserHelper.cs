/*
 * Deletes a user row by name from Pst_user with a parameterized command on the SqlServer data
 * source. It throws when the factory returns no helper.
 */
using System;
using System.Data;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;

namespace Zenrolor.Action.ChemicalWeighing.UserManage
{
    /// <summary>
    /// 用户管理数据操作
    /// </summary>
    public static class UserHelper
    {
        //删除用户
        public static void DeleteUser(string uName)
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SqlServer);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;
            string sql = @"delete from Pst_user where UName = @UName";
            dbHelper.CommandText = sql;
            // The name is bound as a parameter and is not spliced into the SQL text.
            dbHelper.AddParameter("@UName", uName);
            dbHelper.ExecuteNonQuery();
        }
    }
}
