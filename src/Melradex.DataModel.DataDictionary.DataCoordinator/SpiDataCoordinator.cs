/*
 * Answers data-dictionary questions by running one parameterised query per call on the shared
 * SqlExecuter session and shaping the DataTable it returns. Single-value lookups go through Value,
 * which reads one column of the first row. List lookups go through Texts and Numbers, which turn
 * one column into an array in row order, so arrays filled from the same table stay index-aligned.
 * Some methods chain lookups: GetAttrEnumByIDEX reads an attribute's column name, then that
 * column's meta DATATYPE, then the codelist. Every query needs a connection already opened on
 * SqlExecuter, or CreateCommand throws.
 */
using System;
using System.Data;
using System.Linq;
using Melradex.Shared.DataConnection;

namespace Melradex.DataModel.DataDictionary.DataCoordinator
{
    /// <summary>
    /// The data dictionary: items, their attributes, relations, lookup tables and codelists.
    /// </summary>
    public interface ISPIDataCoordinator
    {
        void OpenConnection(string sServer, string sDataBase, string sUser, string sPassword, string sDataBaseType);
        void GetDDItemListEX(ref string[] sItemNames, ref int[] nItemIDs, ref string[] sDisplayNames);
        void GetItemAttrListEX(string sItemName, ref string[] sAttrNames, ref string[] sDisplayNames, ref int[] nAttrIDs);
        int GetItemAttributesCount(string sItemName);
        string GetItemData(string sItemName, string sKey, bool bRetrieve);
        string GetAttrDataByID(int nAttrID, string sKey, bool bRetrieve);
        string GetAttrDataByName(string sItemName, string sAttrName, string sKey, bool bRetrieve);
        int GetAttrEnumByIDEX(int nAttrID, ref int[] nListIndex, ref string[] sNumbers, ref string[] sNames, ref string[] sDisplayNames, ref string[] sDescriptions);
        void GetItemRelationsEX(int nItemID, ref string[] sRelationNames, ref int[] nRelationIDs, ref int[] nRelatedItemIDs);
        void GetFirstLevelRelAttr(int nRelationID, ref string[] sKeyNames);
        string GetMetaAttributeDataByName(string sColumnName, string sKey);
        string GetEntityDataByName(string sTableName, string sKey);
        string GetEntityDataByEntityNumber(int nEntityNumber, string sKey);
    }

    /// <summary>
    /// Reads the dictionary tables through the session's connection. A key names a column of the
    /// dictionary table (any case); a value the dictionary does not hold reads as "".
    /// </summary>
    public class SpiDataCoordinator : ISPIDataCoordinator
    {
        /// <summary>
        /// Joins each attribute to its owning item so callers can filter by item name and read
        /// itemname next to the attribute columns; each caller appends its own where clause.
        /// </summary>
        private const string AttributeSql = "select a.*, i.name as itemname from dd_attribute a left join dd_item i on i.itemid = a.itemid";

        /// <summary>
        /// The dictionary is read through the connection SqlExecuter holds; the arguments are not used.
        /// </summary>
        public void OpenConnection(string sServer, string sDataBase, string sUser, string sPassword, string sDataBaseType)
        {
            // A trivial count against dd_item makes a missing connection or dictionary table throw
            // here rather than on a later lookup.
            SqlExecuter.Instance.Query("select count(*) from dd_item");
        }

        public void GetDDItemListEX(ref string[] sItemNames, ref int[] nItemIDs, ref string[] sDisplayNames)
        {
            // Ordering by itemid fixes the row order the three arrays share, so index i of each
            // describes the same item.
            DataTable dtItems = SqlExecuter.Instance.Query("select itemid, name, displayname from dd_item order by itemid");
            sItemNames = Texts(dtItems, "name");
            nItemIDs = Numbers(dtItems, "itemid");
            sDisplayNames = Texts(dtItems, "displayname");
        }

        public void GetItemAttrListEX(string sItemName, ref string[] sAttrNames, ref string[] sDisplayNames, ref int[] nAttrIDs)
        {
            // Filtering on i.name drops attributes with no item, because the left-joined name is
            // null for them and null = @p0 never holds.
            DataTable dtAttributes = SqlExecuter.Instance.Query(AttributeSql + " where i.name = @p0 order by a.attributeid", sItemName);
            sAttrNames = Texts(dtAttributes, "name");
            sDisplayNames = Texts(dtAttributes, "displayname");
            nAttrIDs = Numbers(dtAttributes, "attributeid");
        }

        public int GetItemAttributesCount(string sItemName)
        {
            // Counts the same rows GetItemAttrListEX lists for that name, so the count and the
            // list length agree.
            return SqlExecuter.Instance.Query(AttributeSql + " where i.name = @p0", sItemName).Rows.Count;
        }

        public string GetItemData(string sItemName, string sKey, bool bRetrieve)
        {
            return Value(SqlExecuter.Instance.Query("select * from dd_item where name = @p0", sItemName), sKey);
        }

        public string GetAttrDataByID(int nAttrID, string sKey, bool bRetrieve)
        {
            return Value(SqlExecuter.Instance.Query(AttributeSql + " where a.attributeid = @p0", nAttrID), sKey);
        }

        /// <summary>
        /// The attribute is named by its name or by its column as table.column.
        /// </summary>
        public string GetAttrDataByName(string sItemName, string sAttrName, string sKey, bool bRetrieve)
        {
            // One argument feeds both @p1 references, so either "Name" or "tbl.col" matches; when
            // several rows match, Value reads only the first, and no order is imposed here.
            return Value(SqlExecuter.Instance.Query(AttributeSql + " where i.name = @p0 and (a.name = @p1 or concat(a.basetable, '.', a.columnname) = @p1)", sItemName, sAttrName), sKey);
        }

        /// <returns>the number of codelist entries; -1 when the attribute's column has no codelist</returns>
        public int GetAttrEnumByIDEX(int nAttrID, ref int[] nListIndex, ref string[] sNumbers, ref string[] sNames, ref string[] sDisplayNames, ref string[] sDescriptions)
        {
            // An unknown attribute yields "" for the column name, then no meta row and "" here,
            // which takes the -1 path.
            string sDataType = GetMetaAttributeDataByName(GetAttrDataByID(nAttrID, "ColumnName", false), "DATATYPE");
            // Only a DATATYPE starting with C names a codelist; on the -1 path the ref arrays are
            // left as the caller passed them.
            if (!sDataType.StartsWith("C"))
            {
                return -1;
            }
            // The codelist number is the rest of DATATYPE: "C7" binds "7" to @p0.
            DataTable dtCodelist = SqlExecuter.Instance.Query("select codelist_index, codelist_text from Codelists where codelist_number = @p0 order by codelist_index", sDataType.Substring(1));
            // nListIndex holds positions 0..n-1, while sNumbers holds the stored codelist_index
            // values, which need not run from 0 without gaps.
            nListIndex = Enumerable.Range(0, dtCodelist.Rows.Count).ToArray();
            sNumbers = Texts(dtCodelist, "codelist_index");
            sNames = Texts(dtCodelist, "codelist_text");
            // sDisplayNames and sDescriptions are the same array object as sNames, so a caller
            // writing into one changes all three.
            sDisplayNames = sNames;
            sDescriptions = sNames;
            return dtCodelist.Rows.Count;
        }

        /// <summary>
        /// The relations from or to the item's base table that reach another item.
        /// </summary>
        public void GetItemRelationsEX(int nItemID, ref string[] sRelationNames, ref int[] nRelationIDs, ref int[] nRelatedItemIDs)
        {
            // Joins from the item's base-table entity to each relation touching it at either end,
            // and the case picks the opposite end. For entity 20, both 20→30 and 30→20 yield 30.
            // Then every item whose base table is entity 30's table comes back, one row per such
            // item.
            DataTable dtRelations = SqlExecuter.Instance.Query(
                "select r.relationid, r.name, o.itemid from dd_item i"
                + " join dd_entity e on e.tablename = i.basetable"
                + " join dd_relation r on e.entitynumber in (r.sourceentity, r.destentity)"
                + " join dd_entity oe on oe.entitynumber = case when r.sourceentity = e.entitynumber then r.destentity else r.sourceentity end"
                + " join dd_item o on o.basetable = oe.tablename"
                + " where i.itemid = @p0 order by r.relationid", nItemID);
            sRelationNames = Texts(dtRelations, "name");
            nRelationIDs = Numbers(dtRelations, "relationid");
            nRelatedItemIDs = Numbers(dtRelations, "itemid");
        }

        public void GetFirstLevelRelAttr(int nRelationID, ref string[] sKeyNames)
        {
            SPRelation objRelation = DataPileHelper.Instance.GetRelationByID(nRelationID);
            // A missing relation gives an empty array rather than null, so callers can enumerate
            // the result directly.
            sKeyNames = (objRelation == null) ? new string[0] : objRelation.SOURCE_CORATT_NAMES;
        }

        public string GetMetaAttributeDataByName(string sColumnName, string sKey)
        {
            return Value(SqlExecuter.Instance.Query("select * from dd_meta_attribute where columnname = @p0", sColumnName), sKey);
        }

        public string GetEntityDataByName(string sTableName, string sKey)
        {
            return Value(SqlExecuter.Instance.Query("select * from dd_entity where tablename = @p0", sTableName), sKey);
        }

        public string GetEntityDataByEntityNumber(int nEntityNumber, string sKey)
        {
            return Value(SqlExecuter.Instance.Query("select * from dd_entity where entitynumber = @p0", nEntityNumber), sKey);
        }

        private static string Value(DataTable dtData, string sKey)
        {
            // No row and an unknown column both read as ""; DataColumnCollection.Contains ignores
            // case, so "BaseTable" finds basetable.
            if (dtData.Rows.Count == 0 || !dtData.Columns.Contains(sKey))
            {
                return "";
            }
            // Only the first row counts; a database NULL becomes "" through DBNull.ToString.
            return dtData.Rows[0][sKey].ToString();
        }

        private static string[] Texts(DataTable dtData, string sColumn)
        {
            // NULL cells become "" here in the same way.
            return dtData.Rows.Cast<DataRow>().Select(row => row[sColumn].ToString()).ToArray();
        }

        private static int[] Numbers(DataTable dtData, string sColumn)
        {
            // Convert.ToInt32 throws on a NULL cell or on a value outside the int range.
            return dtData.Rows.Cast<DataRow>().Select(row => Convert.ToInt32(row[sColumn])).ToArray();
        }
    }
}
