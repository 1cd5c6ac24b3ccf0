/*
 * Caches data-dictionary metadata from an ISPIDataCoordinator in three in-memory DataSets, each
 * holding a single table at index 0: items, the relations of one item, and attributes gathered
 * across items. OpenDD must run first to create the coordinator. GetDDItemList then fills the item
 * table once, and GetRelatedItemList replaces the relation rows for one item.
 * RetrieveAttributeListbyItemId and GetAttributeList add attribute rows item by item as they are
 * needed. Lookup methods translate between IDs, internal names and display names with
 * DataTable.Select filters over these tables, and fall back to coordinator queries for data types,
 * enum lists and reference SQL. Many methods catch exceptions and return "", "-1", -1, null or
 * false instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Melradex.DataModel.DataDictionary;
using Melradex.DataModel.DataDictionary.DataCoordinator;

namespace Melradex.DataModel.Rules
{
    public class ItemService
    {
        /// <summary>
        /// Holds one table with ID (unique Int32), Name and DisplayName, built by CreateItemDsTable
        /// and filled once by GetDDItemList; most name and ID lookups start here.
        /// </summary>
        internal DataSet DsItemList = new DataSet();
        /// <summary>
        /// Holds the ItemID, Name and RelationID rows for the item last passed to
        /// GetRelatedItemList; each reload clears the earlier rows.
        /// </summary>
        internal DataSet DsRelationList = new DataSet();
        /// <summary>
        /// Accumulates attribute rows for every item loaded so far, keyed by a unique ID and tagged
        /// with the owning item's internal name in ItemName; Type is filled in on first use.
        /// </summary>
        internal DataSet DsAttributeList = new DataSet();

        /// <summary>
        /// Stays null until OpenDD. Only GetAttrDataByName checks it; elsewhere a null coordinator
        /// raises NullReferenceException, which the try blocks turn into their fallback values and
        /// the other methods pass on.
        /// </summary>
        internal ISPIDataCoordinator ItemServ;

        /// <summary>
        /// Each of these properties returns null, not an empty sequence, until its table has been
        /// created.
        /// </summary>
        public IEnumerable<DataRow> ItemsList => (DsItemList.Tables.Count > 0) ? DsItemList.Tables[0].AsEnumerable() : null;

        public IEnumerable<DataRow> RelationsList => (DsRelationList.Tables.Count > 0) ? DsRelationList.Tables[0].AsEnumerable() : null;

        public IEnumerable<DataRow> AttributesList => (DsAttributeList.Tables.Count > 0) ? DsAttributeList.Tables[0].AsEnumerable() : null;


        /// <summary>
        /// Forces a full garbage collection and waits for pending finalizers; it leaves ItemServ
        /// and the three DataSets as they are.
        /// </summary>
        public void CloseDD()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        /// <summary>
        /// Returns "" when no coordinator is open or the call throws; otherwise passes all four
        /// arguments through unchanged.
        /// </summary>
        public string GetAttrDataByName(string ItemName, string AttrName, string AttrData, bool RetrieveItem)
        {
            string val = "";
            try
            {
                if (ItemServ != null)
                    val = ItemServ.GetAttrDataByName(ItemName, AttrName, AttrData, RetrieveItem);
            }
            catch { }
            return val;
        }

        /// <summary>
        /// Replaces any existing coordinator and opens it with all five arguments null. Returns ""
        /// on success or the message of an InvalidCastException; any other exception reaches the
        /// caller.
        /// </summary>
        public String OpenDD()
        {
            try
            {
                ItemServ = new SpiDataCoordinator();
                ItemServ.OpenConnection(null, null, null, null, null);
                return "";

            }
            catch (InvalidCastException e)
            {
                return e.Message.ToString(); ;
            }
        }

        /// <summary>
        /// Reads the REFERENCETOATTR property of the attribute; "-1" means the call threw,
        /// including when OpenDD has not run.
        /// </summary>
        public string GetReferencedAttributeName(string sItemName, string sAttribute)
        {
            try
            {
                return ItemServ.GetAttrDataByName(sItemName, sAttribute, "REFERENCETOATTR", false);
            }
            catch
            {
                return "-1";
            }
        }

        public void GetRelationKeyList(long nRelationID, ref Array sKeyList)
        {
            string[] sKeys = null;
            try
            {
                // Convert.ToInt32 throws OverflowException for IDs outside Int32 range; the empty
                // catch swallows it before the conversion into sKeyList runs.
                ItemServ.GetFirstLevelRelAttr(Convert.ToInt32(nRelationID), ref sKeys);
                Global.ConvertStringArray(ref sKeyList, sKeys);
            }
            catch { }
        }
        /// <summary>
        /// Adds the attribute rows of one item, found by ID in the item table, so GetDDItemList
        /// must have built that table or the catch returns silently. Loading is skipped when the
        /// rows cached for the item already reach the coordinator's count; for example, 5 cached
        /// rows against a count of 5 return at once.
        /// </summary>
        public void RetrieveAttributeListbyItemId(long nItemID)
        {
            string sItemName = "";
            try
            {

                // Builds the attribute table only on first use; later calls return -1 and leave
                // the existing rows alone.
                CreateAttributeTable();
                DataRow[] drs = DsItemList.Tables[0].Select("ID = " + nItemID.ToString());
                if (drs.Length == 0)
                    return;

                sItemName = drs[0]["Name"].ToString();
                drs = DsAttributeList.Tables[0].Select("ItemName = '" + sItemName + "'");

                if (drs.Length >= ItemServ.GetItemAttributesCount(sItemName))
                    return; //Attributes already loaded

                string[] ItemAttributes = null;
                string[] sAttDisplay = null;
                int[] AttrId = null;
                // The three arrays are parallel, so AttrId[i] and sAttDisplay[i] describe
                // ItemAttributes[i].
                ItemServ.GetItemAttrListEX(sItemName, ref ItemAttributes, ref sAttDisplay, ref AttrId);

                if (ItemAttributes == null)
                    return; // no attributes returned

                DataRow newrowatt;
                for (long i = 0; i < ItemAttributes.Length; i++)
                {
                    // The ID column is unique and the same attribute ID may already have been
                    // cached, so this check keeps Rows.Add from raising ConstraintException;
                    // entries with a null name are skipped.
                    if (ItemAttributes[i] != null && DsAttributeList.Tables[0].Select("ID = " + AttrId[i]).Length == 0)
                    {
                        newrowatt = DsAttributeList.Tables[0].NewRow();
                        newrowatt["Name"] = ItemAttributes[i];
                        newrowatt["ID"] = AttrId[i];
                        newrowatt["DisplayName"] = sAttDisplay[i];
                        newrowatt["ItemName"] = sItemName;
                        DsAttributeList.Tables[0].Rows.Add(newrowatt);
                    }
                }
            }
            catch { }
        }
        public string GetTableNameforItem(string sIItemName)
        {
            // No try block, so coordinator exceptions reach the caller.
            return ItemServ.GetItemData(sIItemName, "BaseTable", false);
        }
        /// <summary>
        /// Matches the first cached attribute with this internal Name, whatever item it belongs to.
        /// An unset Type is DBNull, whose ToString is "", so DataType is fetched once and stored in
        /// the writable Type column. Returns true only for an exact, case-sensitive "lookup".
        /// </summary>
        public bool IsLookupAttribute(string sAttribute)
        {
            try
            {
                DataRow[] drs = DsAttributeList.Tables[0].Select("Name = '" + sAttribute + "'");
                if (drs.Length == 0)
                    return false;
                if ((drs[0]["Type"].ToString() ?? "") == "")
                    drs[0]["Type"] = ItemServ.GetAttrDataByID(Convert.ToInt32(drs[0]["ID"]), "DataType", false);
                return (drs[0]["Type"].ToString() == "lookup");
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same as IsLookupAttribute but matches on the unique attribute ID, so at most one row can
        /// match.
        /// </summary>
        public bool IsLookupAttributeID(int nAttribute)
        {
            try
            {
                DataRow[] drs = DsAttributeList.Tables[0].Select("ID = " + nAttribute.ToString());
                if (drs.Length == 0)
                    return false;
                if ((drs[0]["Type"].ToString() ?? "") == "")
                    drs[0]["Type"] = ItemServ.GetAttrDataByID(Convert.ToInt32(drs[0]["ID"]), "DataType", false);
                return (drs[0]["Type"].ToString() == "lookup");
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fills Type the same way as IsLookupAttribute and then normalises it through GetTypeName;
        /// returns "" when the attribute is not cached or a call throws.
        /// </summary>
        public string GetDataTypebyAttribute(string sAttribute)
        {
            try
            {
                DataRow[] drs = DsAttributeList.Tables[0].Select("Name = '" + sAttribute + "'");
                if (drs.Length == 0)
                    return "";
                if ((drs[0]["Type"].ToString() ?? "") == "")
                    drs[0]["Type"] = ItemServ.GetAttrDataByID(Convert.ToInt32(drs[0]["ID"]), "DataType", false);
                return GetTypeName(drs[0]["Type"].ToString());
            }
            catch
            {
                return "";
            }

        }
        public string GetLookupName(long nAttributeID)
        {
            // Reads the attribute's ReferenceToAttr property by ID; the ID must fit in Int32 or
            // Convert.ToInt32 throws.
            return ItemServ.GetAttrDataByID(Convert.ToInt32(nAttributeID), "ReferenceToAttr", false);
        }

        public string GetAttributeNameFrom (long nAttributeID)
        {
            // Runs the same coordinator query as GetLookupName.
            return ItemServ.GetAttrDataByID(Convert.ToInt32(nAttributeID), "ReferenceToAttr", false);
        }
        public string IsEnumData(long nAttributeID)
        {
            // Returns the raw IsEnum value from the coordinator without interpreting it.
            return ItemServ.GetAttrDataByID(Convert.ToInt32(nAttributeID), "IsEnum", false);
        }
        /// <summary>
        /// Lower-cases the type and takes the first branch that matches. For example, "NVARCHAR"
        /// contains "char" and gives "string", "Decimal" contains "dec" and gives "float", and
        /// "lookup" reaches the second branch and gives "integer". Unrecognised types give "", and
        /// a null argument throws because there is no try block.
        /// </summary>
        public string GetTypeName(string sType)
        {
            string sTypeName = "";
            sType = sType.ToLower();

            if (sType.Contains("char") || sType.Contains("string") || sType == "text")
                sTypeName = "string";
            else if (sType == "long" || sType.Contains("long") || sType == "lookup")
                sTypeName = "integer";
            else if (sType == "number" || sType == "double" || sType == "real" || sType == "float" || sType.Contains("dec"))
                sTypeName = "float";
            else if (sType == "datetime")
                sTypeName = "datetime";
            else if (sType == "date")
                sTypeName = "date";
            else if (sType == "time")
                sTypeName = "time";
            else if (sType == "lookup")
                sTypeName = sType;
            else if (sType == "enum")
                sTypeName = sType;

            return sTypeName;
        }

        /// <summary>
        /// Returns the display names of an item's attributes. When bRelation is true, sItemName is
        /// a relation name resolved through its ItemID; otherwise it is treated as an item display
        /// name. Either way it is mapped to the internal Name, and an unmatched string is used as
        /// given. Cached rows are returned if present; otherwise attributes are loaded from the
        /// coordinator and cached.
        /// </summary>
        public string[] GetAttributeList(string sItemName, bool bRelation)
        {

            string[] arr = null;
            string[] result = null;
            long i = 0;
            long j = 0;

            try
            {
                DataRow[] dfs;

                if (bRelation)
                {
                    dfs = DsRelationList.Tables[0].Select("Name = '" + sItemName + "'");
                    if (dfs.Length == 0)
                    {
                        // An unknown relation name gives an empty array, not null.
                        arr = new string[0];
                        return arr;
                    }

                    // A relation row without a matching item leaves sItemName as the relation name
                    // for the lookups below.
                    j = Convert.ToInt32(dfs[0]["ItemID"].ToString());
                    dfs = DsItemList.Tables[0].Select("ID = " + j.ToString());
                }
                else
                {
                    dfs = DsItemList.Tables[0].Select("DisplayName = '" + sItemName + "'");
                }

                if (dfs.Length != 0)
                {
                    DataRow dr = dfs[0];
                    sItemName = dr["Name"].ToString();
                }

                // The coordinator's count fixes the array size. If more rows than that are cached
                // for the item, arr[i] goes out of range and the catch returns the names stored so
                // far.
                arr = new string[ItemServ.GetItemAttributesCount(sItemName)];

                CreateAttributeTable();

                // Cached rows may come from RetrieveAttributeListbyItemId, which adds every
                // attribute, while the branch below keeps only displayed ones.
                if (DsAttributeList.Tables[0].Select("ItemName='" + sItemName + "'").Length != 0)
                {
                    foreach (DataRow dr1 in DsAttributeList.Tables[0].Select("ItemName='" + sItemName + "'"))
                    {
                        arr[i] = dr1["DisplayName"].ToString();
                        i = i + 1;
                    }
                }
                else
                {   // Attributes not yet loaded 
                    string[] OutAttrList = null;
                    string[] OutDisplayNameList = null;
                    int[] AttrID = null;
                    int j1 = 0;

                    ItemServ.GetItemAttrListEX(sItemName, ref OutAttrList, ref OutDisplayNameList, ref AttrID);
                    if ((OutAttrList != null) && (OutDisplayNameList != null) && (AttrID != null))
                    {
                        // j1 indexes the parallel arrays and advances for every ID, while i
                        // advances only for displayed attributes. For IDs [10, 11, 12] with 11 not
                        // displayed, arr[0] and arr[1] come from positions 0 and 2.
                        foreach (int iAttributeId in AttrID)
                        {
                            if (ItemServ.GetAttrDataByID(iAttributeId, "IsDisplayed", false) == "Y")
                            {
                                DataRow newrow = DsAttributeList.Tables[0].NewRow();
                                // The internal name comes from a separate query per ID, not from
                                // OutAttrList.
                                string sAttribute = ItemServ.GetAttrDataByID(iAttributeId, "Name", false);
                                newrow["Name"] = sAttribute;
                                // An empty display name falls back to the internal name, both in
                                // the returned array and in the cached row.
                                if ((OutDisplayNameList[j1] ?? "") == "")
                                {
                                    arr[i] = sAttribute;
                                    newrow["DisplayName"] = sAttribute;
                                }
                                else
                                {
                                    arr[i] = OutDisplayNameList[j1];
                                    newrow["DisplayName"] = OutDisplayNameList[j1];
                                }
                                i = i + 1;
                                newrow["ID"] = AttrID[j1];
                                newrow["ItemName"] = sItemName;
                                // Adding an ID that another item has already cached violates the
                                // unique ID column and sends control to the catch block.
                                DsAttributeList.Tables[0].Rows.Add(newrow);
                            }

                            j1 = j1 + 1;
                        }
                    }

                }

                // Both fill paths write arr from index 0 without gaps, so the non-null entries
                // form a prefix. Counting them and copying that prefix trims the array; for
                // example, length 5 with 3 displayed attributes gives a result of length 3.
                i = 0;
                for (long k = 0; k < arr.Length; k++)
                {
                    if (arr[k] != null)
                    {
                        i = i + 1;
                    }
                }
                result = new string[i];
                for (long k = 0; k < i; k++)
                {
                    if (arr[k] != null)
                    {
                        result[k] = arr[k];
                    }
                }
                return result;
            }
            catch
            {
                // Returns null if the failure came before arr was allocated, such as a missing
                // item table; otherwise returns the filled prefix, trimmed the same way.
                if (arr == null || arr.Length == 0)
                {
                    return arr;
                }
                i = 0;
                for (long k = 0; k < arr.Length; k++)
                {
                    if (arr[k] != null)
                    {
                        i = i + 1;
                    }
                }
                result = new string[i];
                for (long k = 0; k < i; k++)
                {
                    if (arr[k] != null)
                    {
                        result[k] = arr[k];
                    }
                }
                return result;
            }
        }
        #region EnumFunctions
        /// <summary>
        /// Fetches the attribute's enum lists, treating a negative return code as failure, and
        /// returns the ListName entry whose ListNumer string equals sIndex exactly. With ListNumer
        /// ["1","2"] and ListName ["A","B"], sIndex "2" gives "B". Returns "-1" when nothing
        /// matches or a call throws.
        /// </summary>
        public string GetEnumText(long nAttrID, string sIndex)
        {
            int[] ListIndex = null;
            string[] ListNumer = null;
            string[] ListName = null;
            string[] ListDisplayName = null;
            string[] ListDescription = null;
            try
            {
                if (ItemServ.GetAttrEnumByIDEX(Convert.ToInt32(nAttrID), ref ListIndex, ref ListNumer, ref ListName, ref ListDisplayName, ref ListDescription) < 0)
                {
                    return "-1";
                }

                for (long i = 0; i < ListName.Length; i++)
                {
                    if ((ListNumer.GetValue(i).ToString() == sIndex))
                    {
                        return ListName.GetValue(i).ToString();
                    }
                }
                return "-1";
            }
            catch
            {
                return "-1";
            }
        }

        /// <summary>
        /// Does the reverse of GetEnumText: it returns the ListNumer string for the first exact
        /// ListName match, or "-1".
        /// </summary>
        public string GetEnumIndex(long nAttrID, string sText)
        {
            int[] ListIndex = null;
            string[] ListNumer = null;
            string[] ListName = null;
            string[] ListDisplayName = null;
            string[] ListDescription = null;
            try
            {
                if (ItemServ.GetAttrEnumByIDEX(Convert.ToInt32(nAttrID), ref ListIndex, ref ListNumer, ref ListName, ref ListDisplayName, ref ListDescription) < 0)
                {
                    return "-1";
                }

                for (long i = 0; i < ListName.Length; i++)
                {
                    if ((ListName.GetValue(i).ToString() == sText))
                    {
                        return ListNumer.GetValue(i).ToString();
                    }
                }
                return "-1";
            }
            catch
            {
                return "-1";
            }
        }

        /// <summary>
        /// Resolves both names from the caches, so the item and its attributes must be loaded
        /// first; a negative item ID uses its absolute value. The REFERENCETOATTR of the attribute
        /// names the referenced attribute, whose ReferencedFromSQL is read first. A null, empty or
        /// "-1" result falls back to the original attribute's ReferenceToSQL. Returns "" rather
        /// than null, and coordinator exceptions reach the caller.
        /// </summary>
        public string GetRefIdSql(long nItemID, long nAttrID)
        {
            string sItemName = "", sQry = "";
            string sQueryToUse = "";
            string sAttributeName = "";

            string sAttrRefToAttr = "";
            sQueryToUse = "ReferencedFromSQL";
            sAttributeName = GetAttributeName2(nAttrID);
            if (nItemID > 0)
            {
                sItemName = GetItemName2(nItemID);
            }
            else
            {
                sItemName = GetItemName2(nItemID * -1);
            }

            sAttrRefToAttr = ItemServ.GetAttrDataByName(sItemName, sAttributeName, "REFERENCETOATTR", false);

            sQry = ItemServ.GetAttrDataByName(sItemName, sAttrRefToAttr, sQueryToUse, false);

            if (sQry == null || sQry == "" || sQry == "-1")
            {
                sQueryToUse = "ReferenceToSQL";
                sQry = ItemServ.GetAttrDataByName(sItemName, sAttributeName, sQueryToUse, false);
            }

            if (sQry == null)
                sQry = "";

            return sQry;
        }
        /// <summary>
        /// Tries ReferencedFromSQL and then ReferenceToSQL on the same attribute ID; unlike
        /// GetRefIdSql, only null or empty triggers the fallback.
        /// </summary>
        public string GetReferenceSql(long nAttrId)
        {
            string sQry = "";
            string sQueryToUse = "";

            sQueryToUse = "ReferencedFromSQL";

            sQry = ItemServ.GetAttrDataByID(Convert.ToInt32(nAttrId), sQueryToUse, false);
            if (sQry == null || sQry == "")
            {
                sQueryToUse = "ReferenceToSQL";
                sQry = ItemServ.GetAttrDataByID(Convert.ToInt32(nAttrId), sQueryToUse, false);
            }

            if (sQry == null)
                sQry = "";

            return sQry;
        }

        /// <summary>
        /// The result length comes from ListIndex and the entries from ListName. Returns null when
        /// the return code is negative; if a call throws after allocation, the partly filled array
        /// is returned.
        /// </summary>
        public string[] GetEnumList(long nAttrId)
        {
            string[] result = null;
            int[] ListIndex = null;
            string[] ListNumer = null;
            string[] ListName = null;
            string[] ListDisplayName = null;
            string[] ListDescription = null;

            try
            {
                if (ItemServ.GetAttrEnumByIDEX(Convert.ToInt32(nAttrId), ref ListIndex, ref ListNumer, ref ListName, ref ListDisplayName, ref ListDescription) < 0)
                {
                    return result;
                }
                result = new string[ListIndex.Length];

                for (long i = 0; i < ListIndex.Length; i++)
                {
                    result[i] = ListName.GetValue(i).ToString();
                }

                return result;
            }
            catch
            {
                return result;
            }
        }
        #endregion
        /// <summary>
        /// Returns the item's DisplayName for an ID, or "" when the item table is missing or has no
        /// match.
        /// </summary>
        public string GetItemName(long nId)
        {
            string sItemName = "";

            try
            {
                if (DsItemList.Tables.Count < 1)
                {
                    return "";
                }

                DataRow[] drs = DsItemList.Tables[0].Select("ID = " + nId.ToString());
                if (drs == null)
                    return sItemName;
                if (drs.Length < 1)
                    return sItemName;

                sItemName = drs[0]["DisplayName"].ToString();

                return sItemName;

            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the internal Name rather than the display name, and makes a negative ID positive
        /// first, so -7 looks up item 7.
        /// </summary>
        public string GetItemName2(long nId)
        {
            string sItemName = "";
            try
            {
                if (nId < 0)
                    nId = nId * -1;

                if (DsItemList.Tables.Count < 1)
                {
                    return "";
                }

                DataRow[] drs = DsItemList.Tables[0].Select("ID = " + nId.ToString());
                if (drs == null)
                    return sItemName;
                if (drs.Length < 1)
                    return sItemName;

                sItemName = drs[0]["Name"].ToString();

                return sItemName;

            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the cached attribute's internal Name. A missing attribute table throws inside
        /// the try block, so the result is "".
        /// </summary>
        public string GetAttributeName2(long nId)
        {
            string sAttributeName = "";
            try
            {
                DataRow[] drs = DsAttributeList.Tables[0].Select("ID = " + nId.ToString());
                if (drs == null)
                    return sAttributeName;
                if (drs.Length < 1)
                    return sAttributeName;

                sAttributeName = drs[0]["Name"].ToString();

                return sAttributeName;

            }
            catch
            {
                return "";
            }

        }
        /// <summary>
        /// Same lookup as GetAttributeName2 but returns DisplayName.
        /// </summary>
        public string GetAttributeName(long nId)
        {
            string sAttributeName = "";
            try
            {
                DataRow[] drs = DsAttributeList.Tables[0].Select("ID = " + nId.ToString());
                if (drs == null)
                    return sAttributeName;
                if (drs.Length < 1)
                    return sAttributeName;

                sAttributeName = drs[0]["DisplayName"].ToString();

                return sAttributeName;

            }
            catch
            {
                return "";
            }

        }
        /// <summary>
        /// Returns -1 when the relation name is not in the table for the current item or the table
        /// does not exist yet.
        /// </summary>
        public long GetRelationId(string sRelation)
        {
            long nRelationID = -1;
            try
            {
                DataRow[] drs = DsRelationList.Tables[0].Select("Name = '" + sRelation + "'");
                if (drs == null)
                    return nRelationID;
                if (drs.Length < 1)
                    return nRelationID;

                nRelationID = Convert.ToInt32(drs[0]["RelationID"]);

                return nRelationID;

            }
            catch
            {
                return -1;
            }

        }

        /// <summary>
        /// Returns the ItemID of the relation's target item, or -1.
        /// </summary>
        public long GetItemIdforRelation(string sRelation)
        {
            long nItemId = -1;
            try
            {
                DataRow[] drs = DsRelationList.Tables[0].Select("Name = '" + sRelation + "'");
                if (drs == null)
                    return nItemId;
                if (drs.Length < 1)
                    return nItemId;

                nItemId = Convert.ToInt32(drs[0]["ItemID"]);

                return nItemId;

            }
            catch
            {
                return -1;
            }

        }
        /// <summary>
        /// Matches on the internal Name and checks that the item table exists; returns -1 when
        /// there is no match.
        /// </summary>
        public long GetItemIdbyName(string sItem)
        {
            long nItemId = -1;
            try
            {
                if ((DsItemList != null) && (DsItemList.Tables.Count > 0))
                {
                    DataRow[] drs = DsItemList.Tables[0].Select("Name = '" + sItem + "'");
                    if (drs == null)
                        return nItemId;
                    if (drs.Length < 1)
                        return nItemId;

                    nItemId = Convert.ToInt32(drs[0]["ID"]);
                }
                return nItemId;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Matches on DisplayName instead of Name; a missing table throws inside the try block and
        /// gives -1.
        /// </summary>
        public long GetItemId(string sItem)
        {
            long nItemId = -1;
            try
            {
                DataRow[] drs = DsItemList.Tables[0].Select("DisplayName = '" + sItem + "'");
                if (drs == null)
                    return nItemId;
                if (drs.Length < 1)
                    return nItemId;

                nItemId = Convert.ToInt32(drs[0]["ID"]);

                return nItemId;

            }
            catch
            {
                return -1;
            }

        }
        /// <summary>
        /// Single quotes are doubled for the Select filter syntax, so a'b is searched as 'a''b'.
        /// sItem is first tried as an item display name and mapped to its internal name. If no
        /// attribute matches and relations are loaded, sItem is then tried as a relation name
        /// mapped through ItemID to the target item before a second search.
        /// </summary>
        public long GetAttributeId(string sItem, string sAttribute)
        {
            long nAttId = -1;
            try
            {
                DataRow[] drs = DsItemList.Tables[0].Select("DisplayName = '" + sItem.Replace("'", "''") + "'");
                if (drs.Length != 0)// it was an item name
                    sItem = drs[0]["Name"].ToString();

                drs = DsAttributeList.Tables[0].Select("DisplayName = '" + sAttribute.Replace("'", "''") + "' and ItemName = '" + sItem.Replace("'", "''") + "'");

                if (drs == null)
                    return nAttId;

                // Without a matching relation, the second search repeats the first with the same
                // item name.
                if ((drs.Length < 1) && DsRelationList.Tables[0].Rows.Count>0)// maybe it is an relation
                {
                    drs = DsRelationList.Tables[0].Select("Name = '" + sItem.Replace("'", "''") + "'");
                    if (drs.Length != 0)// it was a relation name
                    {
                        sItem = drs[0]["ItemID"].ToString();
                        drs = DsItemList.Tables[0].Select("ID = " + sItem);
                        if (drs.Length < 1)
                            return nAttId;
                        sItem = drs[0]["Name"].ToString();
                    }
                    drs = DsAttributeList.Tables[0].Select("DisplayName = '" + sAttribute.Replace("'", "''") + "' and ItemName = '" + sItem.Replace("'", "''") + "'");
                }

                if (drs.Length < 1)
                    return nAttId;

                nAttId = Convert.ToInt32(drs[0]["ID"]);

                return nAttId;

            }
            catch
            {
                return -1;
            }


        }
        /// <summary>
        /// Removes an item's cached attributes, by internal name, so the next load fetches them
        /// again. Select returns an array first, so removing rows does not disturb the loop.
        /// </summary>
        public void ClearItemAttributes(string sItem)
        {
            DataRow[] drs = DsAttributeList.Tables[0].Select("ItemName = '" + sItem + "'");
            foreach (DataRow dr in drs)
            {
                DsAttributeList.Tables[0].Rows.Remove(dr);
            }
        }
        /// <summary>
        /// Queries the coordinator on every call instead of reading the relation table, and returns
        /// the name at the first matching relation ID, or "". Exceptions reach the caller.
        /// </summary>
        public string GetRelationName(long nSourceItemID, long nRelationID)
        {
            string sRelationName = "";
            string[] OutRelationListName = null;
            int[] OutRelationListRelationID = null;
            int[] OutRelationSessionID = null;
            ItemServ.GetItemRelationsEX(Convert.ToInt32(nSourceItemID), ref OutRelationListName, ref OutRelationListRelationID, ref OutRelationSessionID);
            if (OutRelationSessionID == null || OutRelationListRelationID == null)
                return "";
            for (long i = 0; i < OutRelationListRelationID.Length; i++)
            {
                if (Convert.ToInt32(OutRelationListRelationID.GetValue(i)) == nRelationID)
                {
                    sRelationName = OutRelationListName.GetValue(i).ToString();
                    break;
                }
            }
            return sRelationName;
        }

        //---- GetRelatedItemList ----
        public void GetRelatedItemList(long nItemID)
        {
            //Loads the relations of the given item

            string[] OutRelationListName = null;
            int[] OutRelationListRelationID = null;
            int[] OutRelationSessionID = null;

            DataRow newrow;
            try
            {
                // The coordinator is queried before CreateRelationDsTable clears the table, so a
                // failed query leaves the previous item's relations in place. After that, only
                // this item's relations remain cached.
                ItemServ.GetItemRelationsEX(Convert.ToInt32(nItemID), ref OutRelationListName, ref OutRelationListRelationID, ref OutRelationSessionID);
                CreateRelationDsTable();

                if ((OutRelationSessionID == null) || (OutRelationListRelationID == null))
                    return;

                // The three arrays are parallel. Values are written as strings, and the Int32
                // columns convert them when each row is set.
                for (long i = 0; i < OutRelationSessionID.Length; i++)
                {
                        if (OutRelationSessionID.GetValue(i) != null)
                        {
                            newrow = DsRelationList.Tables[0].NewRow();
                            newrow["ItemID"] = OutRelationSessionID.GetValue(i).ToString();
                            newrow["Name"] = OutRelationListName.GetValue(i).ToString();
                            newrow["RelationID"] = OutRelationListRelationID.GetValue(i).ToString();
                            DsRelationList.Tables[0].Rows.Add(newrow);
                        }
                }
            }
            catch { }
        }

        //  GET DD ITEM LIST -----------------
        public long GetDDItemList()
        {
            //Loads a list of all items in the dictionary.

            string[] OutItemList = null;
            int[] OutIDList = null;
            string[] OutDisplayNameList = null;
            string sItem = "";

            try
            {
                // Loads only once: when the table already exists, this returns 0 without
                // refreshing it. If the coordinator returns no list, the empty table stays in
                // place and later calls do not retry.
                if (CreateItemDsTable() == -1)
                {
                    return 0;// dataset created already
                }
                ItemServ.GetDDItemListEX(ref OutItemList, ref OutIDList, ref OutDisplayNameList);
                if (OutItemList == null)
                {
                    return 0;
                }

                for (long i = 0; i < OutItemList.Length; i++)
                {
                    if (OutItemList.GetValue(i) != null)
                    {
                        sItem = OutItemList.GetValue(i).ToString();

                        DataRow newrow = DsItemList.Tables[0].NewRow();
                        newrow["Name"] = sItem;
                        // A repeated ID violates the unique column; the catch then drops the whole
                        // table, returns -1, and lets the next call rebuild it.
                        newrow["ID"] = OutIDList.GetValue(i);
                        newrow["DisplayName"] = OutDisplayNameList.GetValue(i).ToString();
                        DsItemList.Tables[0].Rows.Add(newrow);

                    }
                }
                return 0;
            }
            catch
            {
                // Clearing the tables makes the next call start again from CreateItemDsTable.
                DsItemList.Tables.Clear();
                return -1;
            }
        }

        /// <summary>
        /// Returns -1 when the table exists and 1 when it creates it. ReadOnly columns can be set
        /// on a new row but not changed after it is added. EnumFlag and Type stay writable so the
        /// lookup methods can fill in Type later.
        /// </summary>
        private long CreateAttributeTable()
        {
            DataTable table = new DataTable("Attributes");

            if (DsAttributeList.Tables.Count > 0)
            {
                return -1;
            }

            DataColumn dtColumn = new DataColumn();
            dtColumn.DataType = Type.GetType("System.Int32");
            dtColumn.ColumnName = "ID";
            dtColumn.ReadOnly = true;
            dtColumn.Unique = true;

            table.Columns.Add(dtColumn);

            dtColumn = new DataColumn();
            dtColumn.DataType = Type.GetType("System.String");
            dtColumn.ColumnName = "Name";
            dtColumn.ReadOnly = true;

            table.Columns.Add(dtColumn);

            dtColumn = new DataColumn();
            dtColumn.DataType = Type.GetType("System.String");
            dtColumn.ColumnName = "DisplayName";
            dtColumn.ReadOnly = true;

            table.Columns.Add(dtColumn);

            dtColumn = new DataColumn();
            dtColumn.DataType = Type.GetType("System.String");
            dtColumn.ColumnName = "ItemName";
            dtColumn.ReadOnly = true;

            table.Columns.Add(dtColumn);



            dtColumn = new DataColumn();
            dtColumn.DataType = Type.GetType("System.String");
            dtColumn.ColumnName = "EnumFlag";

            table.Columns.Add(dtColumn);

            dtColumn = new DataColumn();
            dtColumn.DataType = Type.GetType("System.String");
            dtColumn.ColumnName = "Type";

            table.Columns.Add(dtColumn);

            DsAttributeList.Tables.Add(table);

            return 1;

        }
        /// <summary>
        /// Has no unique column, so repeated relations are kept. When the table already exists,
        /// only its rows are cleared.
        /// </summary>
        private void CreateRelationDsTable()  // item id, name, relation id
        {
            DataTable table = new DataTable("Items");

            if (DsRelationList.Tables.Count > 0)
            {
                DsRelationList.Tables[0].Rows.Clear();
                return;
            }

            DataColumn dtColumn = new DataColumn();
            dtColumn.DataType = Type.GetType("System.Int32");
            dtColumn.ColumnName = "ItemID";
            dtColumn.ReadOnly = true;

            table.Columns.Add(dtColumn);

            dtColumn = new DataColumn();
            dtColumn.DataType = Type.GetType("System.String");
            dtColumn.ColumnName = "Name";
            dtColumn.ReadOnly = true;

            table.Columns.Add(dtColumn);

            dtColumn = new DataColumn();
            dtColumn.DataType = Type.GetType("System.Int32");
            dtColumn.ColumnName = "RelationID";
            dtColumn.ReadOnly = true;

            table.Columns.Add(dtColumn);

            DsRelationList.Tables.Add(table);
        }
        /// <summary>
        /// Returns -1 when the table exists, which GetDDItemList uses to skip reloading, and 1
        /// after creating it.
        /// </summary>
        private long CreateItemDsTable()
        {
            DataTable table = new DataTable("Items");



            if (DsItemList.Tables.Count > 0)
            {
                return -1;
            }

            DataColumn dtColumn = new DataColumn();
            dtColumn.DataType = Type.GetType("System.Int32");
            dtColumn.ColumnName = "ID";
            dtColumn.ReadOnly = true;
            dtColumn.Unique = true;


            table.Columns.Add(dtColumn);

            dtColumn = new DataColumn();
            dtColumn.DataType = Type.GetType("System.String");
            dtColumn.ColumnName = "Name";
            dtColumn.ReadOnly = true;

            table.Columns.Add(dtColumn);

            dtColumn = new DataColumn();
            dtColumn.DataType = Type.GetType("System.String");
            dtColumn.ColumnName = "DisplayName";
            dtColumn.ReadOnly = true;

            table.Columns.Add(dtColumn);

            DsItemList.Tables.Add(table);


            return 1;

        }

    }
}
