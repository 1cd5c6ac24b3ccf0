/*
 * Exposes dictionary reads and table updates to callers outside the dictionary layer. Item data is
 * passed straight through to SpiDataCoordinator. Primary-key columns come from MySQL's
 * information_schema for the current database. An item update is split into one OrmUpdateCommand
 * per column, each aimed at the table the dictionary gives for that attribute.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Melradex.DataModel.DataDictionary.DataCoordinator;
using Melradex.DataModel.EntitiesFramework;
using Melradex.DataModel.EntitiesFramework.Core;
using Melradex.Shared.DataConnection;

namespace Spi.Services.Basic
{
    public class SpiBasicServices
    {
        private readonly SpiDataCoordinator m_Dictionary = new SpiDataCoordinator();

        public string GetItemData(string sItemName, string sKey, bool bRetrieve)
        {
            return m_Dictionary.GetItemData(sItemName, sKey, bRetrieve);
        }

        /// <summary>
        /// The columns of the table's primary key, in key order.
        /// </summary>
        public void GetTablePrimaryKey(string sTableName, ref string[] sKeys)
        {
            // Restricting to database() and the constraint named PRIMARY limits the result to this
            // schema's primary key; a table without one gives an empty array.
            DataTable dtKeys = SqlExecuter.Instance.Query(
                "select column_name from information_schema.key_column_usage"
                + " where table_schema = database() and table_name = @p0 and constraint_name = 'PRIMARY' order by ordinal_position", sTableName);
            sKeys = dtKeys.Rows.Cast<DataRow>().Select(row => row[0].ToString()).ToArray();
        }

        /// <summary>
        /// Updates the item's record on the rows the filter selects: each column in the table
        /// the dictionary gives as that attribute's base table.
        /// </summary>
        public void ExternalUpdateItemsFrameworkItem(string sItemName, string sUpdateMode, List<KeyValuePair<string, object>> filterDetails, List<KeyValuePair<string, object>> columnDetails)
        {
            foreach (KeyValuePair<string, object> column in columnDetails)
            {
                // column.Key serves both as the attribute name looked up here and as the column
                // name written into SET. An unknown attribute gives an empty table name, so that
                // update fails and its exception is rethrown below.
                string sTable = m_Dictionary.GetAttrDataByName(sItemName, column.Key, "BaseTable", false);
                using (OrmUpdateCommand query = OrmCommandUpdateHelper.Update(new OrmExecuter().Session, x => sTable).Column(x => x[column.Key] = column.Value))
                {
                    foreach (KeyValuePair<string, object> key in filterDetails)
                    {
                        // The lambda captures key, so Where reads the current pair on each pass.
                        query.Where(x => x(key.Key) == key.Value);
                    }
                    query.Execute();
                    if (query.LastException != null)
                    {
                        // Updates already run for earlier columns are not undone by this method.
                        throw query.LastException;
                    }
                }
            }
        }
    }
}
