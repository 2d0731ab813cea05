/*
 * Fills web DropDownList controls from the Passport entity model: one method lists applications,
 * the other lists the modules of one application. Each opens its own PassportEntities context,
 * keeps only rows whose DeletionStateCode equals DeletionStateCode.未删除, and adds one ListItem per
 * row after a leading blank item, so index 0 stands for no selection.
 */
using System.Linq;
using System.Web.UI.WebControls;
using Mellatec.Data.Passport.SqlClient;

namespace Mellatec.Passport.Data
{
    /// <summary>
    /// 返回列表实体
    /// </summary>
    public class ListHelper
    {

        /// <summary>
        /// 绑定应用DropDownList值
        /// </summary>
        public void AppcationDdlDataBind(DropDownList ddl)
        {
            // The blank item is added before the query runs, so it is present even when the query
            // returns no rows or throws; items are not cleared here, so each call appends another
            // blank item and another full list.
            ListItem item = new ListItem("", "");
            ddl.Items.Add(item);

            try
            {
                // The foreach runs the query inside this block, before the context is disposed.
                using (PassportEntities entities = new PassportEntities())
                {
                    var listApp = from e in entities.Applications
                                  where e.DeletionStateCode == DeletionStateCode.未删除
                                  select new
                                  {
                                      e.DeletionStateCode,
                                      e.ApplicationId,
                                      e.ApplicationName
                                  };

                    foreach (var v in listApp)
                    {
                        // The text shows the name and the value holds the id as a string, so
                        // callers must parse SelectedItem.Value to get the id back.
                        ListItem listItem = new ListItem(v.ApplicationName, v.ApplicationId.ToString());
                        ddl.Items.Add(listItem);
                    }
                }

            }
            catch (System.Exception)
            {
                // A bare throw rethrows the same exception with its stack trace; any items added
                // before the failure stay in the list.
                throw;
            }
        }

        /// <summary>
        /// 绑定模块DropDownList值
        /// </summary>
        public void ModulesDdlDataBind(DropDownList ddl, int modId)
        {
            // Clearing first means a repeated call replaces the previous modules instead of adding
            // to them.
            ddl.Items.Clear();
            ListItem item = new ListItem("", "");
            ddl.Items.Add(item);

            try
            {
                using (PassportEntities entities = new PassportEntities())
                {
                    // modId is compared with ApplicationId, so it takes an application id, not a
                    // module id.
                    var listApp = from e in entities.Modules
                                  where e.DeletionStateCode == DeletionStateCode.未删除 && e.ApplicationId == modId
                                  select new
                                  {
                                      e.DeletionStateCode,
                                      e.ModuleID,
                                      e.ModuleName
                                  };

                    foreach (var v in listApp)
                    {
                        ListItem listItem = new ListItem(v.ModuleName, v.ModuleID.ToString());
                        ddl.Items.Add(listItem);
                    }
                }

            }
            catch (System.Exception)
            {
                throw;
            }
        }
    }


}
