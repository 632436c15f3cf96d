/*
 * Data access for the Base_MaterialInfo table in the recipe database, shared by the material
 * actions and the dialog. Each method asks DataSourceFactory for the recipe DbHelper and throws
 * when none is available. It then clears old parameters, sets a text command and runs it. Rows are
 * numbered by material_Id in an index_id column, which lets callers fetch a material by its
 * 1-based position. The list methods map rows into Base_MaterialInfo objects.
 */
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using ICSharpCode.Core;
using Zenrolor.Basic;
using Zenrolor.Codd.Entity;
using Zenrolor.Codd.Session;
using System;
using System.Collections.Generic;
using System.Data;

namespace Zenrolor.Action.ChemicalWeighing.MaterialManage
{
    class MaterialHelper
    {
        //查询
        public static DataTable getMaterial()
        {
            // A null helper means no connection, reported as an exception with the shared
            // connect-error text.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Recipe);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;
            // index_id runs 1, 2, 3 in ascending material_Id order and is recomputed on each
            // query, so a row's number shifts when materials are added or removed.
            string sql = @"select row_number() over(order by material_Id) as index_id,* from Base_MaterialInfo";
            dbHelper.CommandText = sql;
            DataTable dt = dbHelper.ToDataTable();
            return dt;
        }
        
        //新增
        public static void addMaterial(Base_MaterialInfo material)
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Recipe);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;
            // Parameters keep the entered values out of the SQL text; remark is passed through
            // from the material object.
            string sql = @"insert into Base_MaterialInfo (material_Id, material_Name, remark) VALUES (@material_Id, @material_Name,@remark)";
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@material_Id", material.materialId);
            dbHelper.AddParameter("@material_Name", material.materialName);
            dbHelper.AddParameter("@remark", material.remark);

            dbHelper.ExecuteNonQuery();
        }

        //修改
        public static void updateMaterial(Base_MaterialInfo material)
        {
            try
            {
                DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Recipe);
                if (dbHelper == null)
                {
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                }
                dbHelper.ClearParameter();
                dbHelper.CommandType = CommandType.Text;
                // Matching on @uid, the material's previous code, lets this one statement also
                // change material_Id itself; e.g. uid M01 with materialId M02 renames the key.
                string sql = @"update Base_MaterialInfo set material_Id = @material_Id,material_Name = @material_Name,remark = @remark where material_Id = @uid";
                dbHelper.CommandText = sql;
                dbHelper.AddParameter("@material_Id", material.materialId);
                dbHelper.AddParameter("@material_Name", material.materialName);
                dbHelper.AddParameter("@remark", material.remark);
                dbHelper.AddParameter("@uid", material.uid);
                dbHelper.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Logged here and rethrown, so callers still see the failure.
                LoggingService.Error("修改物料信息异常：" + ex.Message, ex);
                throw;
            }
        }

        //删除
        public static void deleteMaterial(string id)
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Recipe);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            dbHelper.CommandType = CommandType.Text;
            dbHelper.ClearParameter();
            // Deleting a code that no longer exists matches no rows, so nothing is removed.
            string sql = "DELETE FROM Base_MaterialInfo WHERE material_Id = @material_Id";
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@material_Id", id);
            dbHelper.ExecuteNonQuery();
        }
        #region 配方相关
        /// <summary>
        /// Reads through getMaterial, so it throws the same connection error; index_id is ignored,
        /// and string.Empty is passed as each column's default.
        /// </summary>
        public static List<Base_MaterialInfo> getMaterialList()
        {
            DataTable dt = getMaterial();
            List<Base_MaterialInfo> materialList = new List<Base_MaterialInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                Base_MaterialInfo material = new Base_MaterialInfo()
                {
                    materialId = DataProcessor.RowValue(dr, "material_Id", string.Empty),
                    materialName = DataProcessor.RowValue(dr, "material_Name", string.Empty),
                    remark = DataProcessor.RowValue(dr,"remark",string.Empty)
                };
                materialList.Add(material);
            }
            return materialList;
        }

        /// <summary>
        /// Returns the material at 1-based position canid in material_Id order, as a list of at
        /// most one item because row_number gives each row a distinct index; e.g. canid 1 yields
        /// the lowest code, and a position below 1 or past the end yields an empty list.
        /// </summary>
        public static List<Base_MaterialInfo> GetBaseMaterialInfo(int canid)
        {
            try
            {
                List<Base_MaterialInfo> model = new List<Base_MaterialInfo>();
                DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Recipe);
                if (dbHelper == null)
                {
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                }
                dbHelper.ClearParameter();
                dbHelper.CommandType = CommandType.Text;
                string sql = @"select *from (select row_number() over(order by material_Id) as index_id,* from Base_MaterialInfo) t1 where index_id = @index_id";
                dbHelper.CommandText = sql;
                dbHelper.AddParameter("@index_id", canid);
                DataTable dt = dbHelper.ToDataTable();
                // A null or empty table also yields an empty list.
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        Base_MaterialInfo material = ConvertDataRowToMaterialInfo(dr);
                        model.Add(material);
                    }
                }
                return model;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Copies only code and name, leaving remark unset; a null row gives null.
        /// </summary>
        public static Base_MaterialInfo ConvertDataRowToMaterialInfo(DataRow dr)
        {
            if (dr != null)
            {
                Base_MaterialInfo material = new Base_MaterialInfo();
                material.materialId = DataProcessor.RowValue(dr, "material_Id", string.Empty);
                material.materialName = DataProcessor.RowValue(dr, "material_Name", string.Empty);
                return material;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
