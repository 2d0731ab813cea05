/*
 * Builds Entity SQL text that lists rows of a named ErpEntities set, filtered by deletion state
 * and by the selections in application and module drop-down lists. Both builders start from the
 * same select with a DeletionStateCode filter, append optional conditions, and always end by
 * ordering on CreateOn descending. Index 0 in a drop-down list counts as no selection. Keywords go
 * into a LIKE pattern after EscapeLiteral doubles their single quotes.
 */
using System.Web.UI.WebControls;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Passport.Data
{
    /// <summary>
    /// 查询语句字符串
    /// </summary>
    public class QueryHelper
    {
        /// <summary>
        /// 应用、模块名称查询字符串
        /// </summary>
        /// <param name="ddlAppi">应用DropDownList</param>
        /// <param name="ddlModi">模块DropDownList</param>
        /// <param name="nameString">名称 </param>
        /// <param name="vName">实体名称</param>
        /// <param name="reqId">ID</param>
        public string AppModNameQueryString(string keywords, int deletionStateCode, DropDownList ddlAppi, DropDownList ddlModi, string nameString, string vName, string reqId)
        {
            // For example, vName "Modules" and deletionStateCode 0 give "select value e from
            // ErpEntities.Modules as e where e.DeletionStateCode = 0".
            string qs = string.Format(" select value e from ErpEntities.{0} as e where e.DeletionStateCode = {1} ", vName, deletionStateCode);

            // reqId is appended as raw text after "and e.", so it must be a whole condition on a
            // property; an empty string skips it, while null is not equal to string.Empty and
            // throws at reqId.ToString().
            if (reqId != string.Empty)
            {
                qs += string.Format(" and e.{0} ", reqId.ToString());
            }

            if (ddlAppi.SelectedIndex != 0)
            {
                // The selected value is converted with DataTypeHelper.GetInt before it is written
                // into the text.
                qs += string.Format("and e.ApplicationId={0} ", DataTypeHelper.GetInt(ddlAppi.SelectedItem.Value));
                // The module filter is only checked once an application is chosen, so a module
                // selection without an application is ignored.
                if (ddlModi.SelectedIndex != 0)
                {
                    qs += string.Format(" and e.ModuleID = {0}", DataTypeHelper.GetInt(ddlModi.SelectedItem.Value));
                    if (keywords != string.Empty)
                    {
                        // The keyword gets % on both sides so it matches anywhere in the property
                        // named by nameString; for example, ab'c becomes like '%ab''c%'.
                        qs += string.Format(" and e.{0} like '%{1}%'", nameString, EscapeLiteral(keywords));
                    }
                }
                else
                {
                    if (keywords != string.Empty)
                    {
                        qs += string.Format(" and e.{0} like '%{1}%' ", nameString, EscapeLiteral(keywords));
                    }
                }
            }
            else
            {
                if (keywords != string.Empty)
                {
                    qs += string.Format(" and e.{0} like '%{1}%' ", nameString, EscapeLiteral(keywords));
                }
            }

            // Ordering goes last, after every filter, so the newest rows by CreateOn come first.
            qs += " order by e.CreateOn desc ";

            return qs;
        }

        /// <summary>
        /// 应用名称查询字符串
        /// </summary>
        /// <param name="ddlAppi">应用DropDownList</param>
        /// <param name="nameString">名称 </param>
        /// <param name="vName">实体名称</param>
        /// <param name="reqId">ID</param>
        public string AppNameQueryString(string keywords, int deletionStateCode, DropDownList ddlAppi,  string nameString, string vName, string reqId)
        {
            // Works like AppModNameQueryString without the module list: the keyword filter applies
            // whether or not an application is selected.
            string qs = string.Format(" select value e from ErpEntities.{0} as e where e.DeletionStateCode = {1} ", vName, deletionStateCode);

            if (reqId != string.Empty)
            {
                qs += string.Format(" and e.{0} ", reqId.ToString());
            }

            if (ddlAppi.SelectedIndex != 0)
            {
                qs += string.Format("and e.ApplicationId={0} ", DataTypeHelper.GetInt(ddlAppi.SelectedItem.Value));
               
                    if (keywords != string.Empty)
                    {
                        qs += string.Format(" and e.{0} like '%{1}%' ", nameString, EscapeLiteral(keywords));
                    }
                }
            else
            {
                if (keywords != string.Empty)
                {
                    qs += string.Format(" and e.{0} like '%{1}%' ", nameString, EscapeLiteral(keywords));
                }
            }

            qs += " order by e.CreateOn desc ";

            return qs;
        }

        /// <summary>
        /// 转义字符串常量中的单引号
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            // Doubling each single quote keeps the keyword inside the quoted literal. A null
            // keyword also passes the callers' empty-string check and comes back as null, which
            // string.Format writes as nothing, giving like '%%'.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
