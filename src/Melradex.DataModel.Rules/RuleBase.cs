using System;
using System.Linq;
using Melradex.Shared.Log;
using System.Windows.Forms;
using Melradex.Services.Resources;
using Melradex.Shared.DataConnection;
using System.IO;

namespace Melradex.DataModel.Rules
{
    /// <summary>
    /// Instance fields hold access rights and connection data, but all rule data lives in static
    /// fields, so a second RuleBase does not get its own copy of the rules.
    /// </summary>
    public class RuleBase
    {
        /// <summary>
        /// Embedded as a quoted literal in the user_name column of every INSERT and UPDATE built by
        /// SaveData, SaveRuleProperty and SaveRuleCond.
        /// </summary>
        private string sUserName = "";
        public long ConnectionID;
        /// <summary>
        /// Stored by SetAccessRights and read back through the two GetAccessRights properties; no
        /// other member of this class reads them.
        /// </summary>
        private long lAccessRuleManager = 0;
        private long lAccessSystemRule = 0;
        CodeList CodList = new CodeList();
        /// <summary>
        /// Reassigned to a new RuleCondition for every row in GetRuleCondData, so each condition
        /// added to the caller's collection is a separate object.
        /// </summary>
        RuleCondition RuleSingleCond = new RuleCondition();
        /// <summary>
        /// The four shared DataSets each hold one table after RetrieveRuleBase: groups, all rules,
        /// enabled rules only, and rule conditions. Rule edits and saves use DsRuleData only, so
        /// DsEnabledRuleData reflects the database as of the last load.
        /// </summary>
        private static System.Data.DataSet DsGroup = new System.Data.DataSet();
        private static System.Data.DataSet DsRuleData = new System.Data.DataSet();
        private static System.Data.DataSet DsEnabledRuleData = new System.Data.DataSet();
        private static System.Data.DataSet DsRuleCond = new System.Data.DataSet();
        /// <summary>
        /// Work copies of one rule and its conditions. UpdateDsRuleProperty and DuplicateRule read
        /// them; callers fill them through the write-only GetRuleDataTmp and GetRuleCondTmp setters
        /// before calling UpdateDsRuleProperty.
        /// </summary>
        private static RuleData RuleDataTmp = new RuleData();
        private static RuleConditions RuleCondTmp = new RuleConditions();
        public RuleBase()
        {
        }

        
        public void SetAccessRights(long RuleManager, long SystemRule)
        {
            lAccessRuleManager = RuleManager;
            lAccessSystemRule = SystemRule;
        }

        public long GetAccessRightsRuleManager
        {
            get { return lAccessRuleManager; }
        }

        public long GetAccessRightsSystemRule
        {
            get { return lAccessSystemRule; }
        }

        /// <summary>
        /// Despite the name this property only has a setter, and it replaces the static RuleDataTmp
        /// for every instance at once.
        /// </summary>
        public RuleData GetRuleDataTmp
        {
            set { RuleDataTmp = value; }
        }

        public RuleConditions GetRuleCondTmp
        {
            set { RuleCondTmp = value; }
        }

        /// <summary>
        /// These properties hand out the shared DataSets themselves, so a caller changing rows
        /// through them affects every instance and must set DbStat for SaveData to notice the
        /// change.
        /// </summary>
        public System.Data.DataSet GetGroupDset
        {
            get { return DsGroup; }
        }

        public System.Data.DataSet GetRuleData
        {
            get { return DsRuleData; }
        }

        public System.Data.DataSet GetEnabledRuleData
        {
            get { return DsEnabledRuleData; }
        }

        public System.Data.DataSet GetRuleCondition
        {
            get { return DsRuleCond; }
        }

        /// <summary>
        /// Reads the rules/external_validation preference with default N. Only the exact string "Y"
        /// gives true; "y", any other value, or any exception from the resource service gives
        /// false.
        /// </summary>
        public bool ExternalValidationOption()
        {
            bool bResult = false;
            try
            {
                string sEx = new MelradexResourceServices().GetPrefrencesString("rules", "external_validation", "N");
                if (sEx.Equals("Y"))
                    bResult = true;
                else
                    bResult = false;
            }
            catch
            {
                bResult = false;
            }
            return bResult;
        }

        

        /// <summary>
        /// On MSSQL the (NOLOCK) hint is put before the WHERE keyword: "select * from rule_group
        /// where group_id = 1" becomes "select * from rule_group (NOLOCK) where group_id = 1".
        /// Lowercase " where " is replaced everywhere if present, and only otherwise uppercase "
        /// WHERE "; mixed case such as " Where ", or a query with no WHERE, is left as is. Errors
        /// come back in sError, and the returned DataSet may then have no tables.
        /// </summary>
        public System.Data.DataSet GetDataFromSql( string sSql, ref string sError)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                if (SqlExecuter.Instance.ConnectionInfo.DBMS == DatabaseType.MSSQL)
                {
                    if (sSql.Contains(" where "))
                        sSql = sSql.Replace(" where ", " (NOLOCK) where ");
                    else
                        sSql = sSql.Replace(" WHERE ", " (NOLOCK) WHERE ");
                }                    
                sError = GetDataObject(sSql, ref ds,string.Empty);
                return ds;
            }
            catch (Exception Err)
            {
                sError = Err.Message + ". Sql:" + sSql;
                return ds;
            }
        }
 

        /// <summary>
        /// Runs the query, adds the result as a table, then appends a String column DbStat as the
        /// last column and sets it to P in every row. Callers in this class pass a DataSet without
        /// tables, since the column is added to Tables[0]; other methods rely on DbStat being last
        /// when they write Columns.Count - 1. Returns an empty string on success or "SQL incorrect:
        /// " plus the exception message.
        /// </summary>
        public string GetDataObject(string sSql, ref System.Data.DataSet ds, string orderBy)
        {
            try
            {
                System.Data.DataTable o = Melradex.Shared.DataConnection.SqlExecuter.Instance.Query(sSql);
                // The sort only affects DefaultView, for example in a bound grid; the
                // Tables[0].Select results used elsewhere in this class do not follow it.
                if (!string.IsNullOrEmpty(orderBy))
                    o.DefaultView.Sort = orderBy;
                ds.Tables.Add(o);

                ds.Tables[0].Columns.Add();
                ds.Tables[0].Columns[ds.Tables[0].Columns.Count - 1].Caption = "DbStat";
                ds.Tables[0].Columns[ds.Tables[0].Columns.Count - 1].ColumnName = "DbStat";
                ds.Tables[0].Columns[ds.Tables[0].Columns.Count - 1].DataType = System.Type.GetType("System.String");

                foreach (System.Data.DataRow t in ds.Tables[0].Rows)
                    t["DbStat"] = "P";
                return "";
            }
            catch (Exception Err)
            {
                return ("SQL incorrect: " + Err.Message);
            }
        }

        /// <summary>
        /// Maps a database type name to a .NET type name by substring, case-insensitively and in
        /// this order: CHAR gives System.String (e.g. VARCHAR2), then INT, LONG, REAL, FLOAT or DEC
        /// gives System.Decimal, then DATE gives System.DateTime. A name matching none of them,
        /// such as NUMBER, gives an empty string.
        /// </summary>
        private string GetColType(string sDataType)
        {
            if (sDataType.ToUpper().Contains("CHAR"))
            {
                return "System.String";
            }
            else if (sDataType.ToUpper().Contains("INT") || sDataType.ToUpper().Contains("LONG") || sDataType.ToUpper().Contains("REAL")
                || sDataType.ToUpper().Contains("FLOAT") || sDataType.ToUpper().Contains("DEC"))
            {
                return "System.Decimal";
            }
            else if (sDataType.ToUpper().Contains("DATE"))
            {
                return "System.DateTime";
            }
            return "";
        }

        /// <summary>
        /// Reloads all four shared DataSets from the database, so unsaved I, U and D edits are
        /// discarded. Returns 1 on success. At the first failing query it returns -1 with the
        /// message in sErr, and the DataSets meant to load after that query are left without
        /// tables, so lookups reading their Tables[0] will throw.
        /// </summary>
        public long RetrieveRuleBase(ref string sErr)
        {
            try
            {
                // Clear removes the rows but keeps the tables; Tables.Clear then drops them so
                // GetDataObject puts the new result at index 0, where DbStat is added.
                DsGroup.Clear();
                DsGroup.Tables.Clear();
                DsRuleData.Clear();
                DsRuleData.Tables.Clear();
                DsEnabledRuleData.Clear();
                DsEnabledRuleData.Tables.Clear();
                DsRuleCond.Clear();
                DsRuleCond.Tables.Clear();
                sErr = "";
                sErr = GetDataObject("select * from rule_group", ref DsGroup,"parent_id,group_id");
                if (sErr != "") return -1;
                // The explicit column list fixes the order OpenRuleData reads by position (0
                // RULE_ID through 11 RELATION_ID), with DbStat landing at index 12; reordering it
                // changes what OpenRuleData maps.
                sErr = GetDataObject("select RULE_ID, RULE_NAME, RULE_DESC, ENABLE_FLG, PRIORITY, GROUP_ID, STANDALONE_FLG, ITEM1_ID, ITEM2_ID, RULE_TYPE, RULE_LEVEL, RELATION_ID from rule_general where Enable_flg = 'Y'", ref DsEnabledRuleData, "priority");
                if (sErr != "") return -1;
                
                sErr = GetDataObject("select RULE_ID, RULE_NAME, RULE_DESC, ENABLE_FLG, PRIORITY, GROUP_ID, STANDALONE_FLG, ITEM1_ID, ITEM2_ID, RULE_TYPE, RULE_LEVEL, RELATION_ID  from rule_general", ref DsRuleData, "priority");
                if (sErr != "") return -1;
                sErr = GetDataObject("select * from rule_detail", ref DsRuleCond, "condition_type,rule_seq");
                if (sErr != "") return -1;
                return 1;
            }
            catch (Exception Err)
            {
                sErr = Err.Message;
                return -1;
            }
        }

        /// <summary>
        /// Looks the rule up in DsRuleData, including rows flagged D but not yet saved, and returns
        /// 0 when no row matches. A DBNull group_id makes Convert.ToInt32 throw
        /// InvalidCastException.
        /// </summary>
        public long GetRuleGroupID(long nRuleId)
        {
            System.Data.DataRow[] drRow;
            long lGroupID = 0;

            drRow = DsRuleData.Tables[0].Select("rule_id = " + nRuleId.ToString());
            if (drRow.Length < 1) return 0;
            lGroupID = Convert.ToInt32(drRow[0]["group_id"]);
            return lGroupID;
        }

        /// <summary>
        /// Same lookup as GetRuleGroupID, but rule_level goes through Convert.ToInt16, so a value
        /// outside -32768 to 32767 throws OverflowException.
        /// </summary>
        public long GetRuleUserLevel(long nRuleId)
        {
            System.Data.DataRow[] drRow;
            long lRuleLevel = 0;

            drRow = DsRuleData.Tables[0].Select("rule_id = " + nRuleId.ToString());
            if (drRow.Length < 1) return 0;
            lRuleLevel = Convert.ToInt16(drRow[0]["rule_level"]);
            return lRuleLevel;
        }

        /// <summary>
        /// F checks group names in DsGroup and R checks rule names in DsRuleData; any other type
        /// returns true unchecked. The item's own ID is excluded, so renaming group 5 to "Pumps"
        /// returns false only if another group, say 7, already has that name. Quotes are doubled to
        /// keep the filter valid, and DataTable comparisons are case-insensitive unless
        /// CaseSensitive is set, so "pumps" also clashes.
        /// </summary>
        public static bool IsItemUnique(long lItemID, string sItemName, string sItemType)
        {
            System.Data.DataSet oSet = null;
            string sExpression = "";

            if (sItemType == "F")
            {
                oSet = RuleBase.DsGroup;
                sExpression = "group_id <> " + lItemID.ToString() + " and group_name = '" + sItemName.Replace("'", "''") + "'";
            }
            else if (sItemType == "R")
            {
                oSet = RuleBase.DsRuleData;
                sExpression = "rule_id <> " + lItemID.ToString() + " and rule_name = '" + sItemName.Replace("'", "''") + "'";
            }

            if (oSet == null) return true;
            if (oSet.Tables[0].Select(sExpression).Length > 0) return false;
            return true;
        }

        /// <summary>
        /// Serves level-1 rules, while other levels take IDs from GetNextID. It finds the highest
        /// rule_id from 101 to 3999 and adds one, starting at 100 so an empty table yields 101;
        /// with rule_ids 150, 205 and 5000 the result is 206. Rows whose rule_id can't be
        /// converted, such as DBNull, are skipped, rows flagged D still count, and a top ID of 3999
        /// gives 4000.
        /// </summary>
        public static long GetSystemNextID()
        {
            long lOldID = 100;
            long lTmpID = 0;
            System.Data.DataSet oSet = null;

            oSet = RuleBase.DsRuleData;
            for (int i = 0; i < oSet.Tables[0].Rows.Count; i++)
            {
                try
                {
                    lTmpID = Convert.ToInt32(oSet.Tables[0].Rows[i]["rule_id"]);
                }
                catch { continue; }
                if (lTmpID <= 3999 && lTmpID > lOldID)
                    lOldID = lTmpID;

            }
            return lOldID + 1;
        }

        /// <summary>
        /// Like IsItemUnique but with no ID exclusion, so an item's own row counts as a match.
        /// sItemType must be F or R: any other value leaves oSet null and the Select call throws
        /// NullReferenceException.
        /// </summary>
        public bool IsNameExist(string sItemType,string sName)
        {
            string sNameOrID = "";
            System.Data.DataSet oSet = null;

            if (sItemType == "F")
            {
                oSet = RuleBase.DsGroup;
                sNameOrID = "group_name";
            }
            else if (sItemType == "R")
            {
                oSet = RuleBase.DsRuleData;
                sNameOrID = "rule_name";
            }

            if (oSet.Tables[0].Select(sNameOrID + " = '" + sName.Replace("'", "''") + "'").Length > 0)
                return true;
            return false;

        }


        /// <summary>
        /// Appends a pending-insert row with only the ID, name and parent set; every other column
        /// stays DBNull until the save writes it. For a rule the parent goes into group_id. As in
        /// IsNameExist, a type other than F or R throws NullReferenceException at oSet.Tables, and
        /// the result is otherwise true.
        /// </summary>
        public static bool AddNewRow(string sItemType, long lID, string sName, long lParentID)
        {
            string sIDCol = "";
            string sNameCol = "";
            string sParentCol = "";
            System.Data.DataSet oSet = null;

            if (sItemType == "F")
            {
                oSet = RuleBase.DsGroup;
                sIDCol = "group_id";
                sNameCol = "group_name";
                sParentCol = "parent_id";
            }
            else if (sItemType == "R")
            {
                oSet = RuleBase.DsRuleData;
                sIDCol = "rule_id";
                sNameCol = "rule_name";
                sParentCol = "group_id";
            }

            System.Data.DataTable dtTable = oSet.Tables[0];
            System.Data.DataRow oDataRow = dtTable.NewRow();
            oDataRow[sIDCol] = lID;
            oDataRow[sNameCol] = sName;
            oDataRow[sParentCol] = lParentID;
            oDataRow[dtTable.Columns.Count - 1] = "I";
            dtTable.Rows.Add(oDataRow);
            return true;
        }

        public static bool UpdateRuleName(long lID,string sName)
        {
            System.Data.DataRow[] drRow = RuleBase.DsRuleData.Tables[0].Select("rule_id = " + lID.ToString());
            if (drRow.Length == 1)
            {
                if (drRow[0]["DbStat"].ToString() == "P")
                    drRow[0]["DbStat"] = "U";
                drRow[0]["rule_name"] = sName;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Same flag handling as UpdateRuleName but for DsGroup. Only group_name changes here; the
        /// later UPDATE writes parent_id as it stands in the row.
        /// </summary>
        public static bool UpdateGroupData(long lID, string sName)
        {
            System.Data.DataRow[] drRow = RuleBase.DsGroup.Tables[0].Select("group_id = " + lID.ToString());
            if (drRow.Length == 1)
            {
                if (drRow[0]["DbStat"].ToString() == "P")
                    drRow[0]["DbStat"] = "U";

                drRow[0]["group_name"] = sName;
                if (drRow[0]["DbStat"].ToString() == "P")
                    drRow[0]["DbStat"] = "U";
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// SQL function for the current timestamp on the active DBMS, pasted unquoted into the
        /// chg_date slot of the generated statements. Oracle and Adaptive Server Anywhere share
        /// sysdate, and any other type returns an empty string.
        /// </summary>
        private string GetSysDate()
        {
            string sSysDate = "";

            switch (SqlExecuter.Instance.ConnectionInfo.DBMS)
            {
                case DatabaseType.MSSQL:
                    sSysDate = "getdate()";
                    break;
                case DatabaseType.MySql:
                    sSysDate = "now()";
                    break;
                case DatabaseType.Oracle:
                case DatabaseType.AdaptiveServerAnywhere:
                    sSysDate = "sysdate";
                    break;
                default:
                    break;
            }
            return sSysDate;
        }

        /// <summary>
        /// Runs one statement template per row after replacing each ? in turn with the row's value
        /// of the matching sParm column, so sParm and sColType must have one entry per placeholder,
        /// in the same order. For DELETE ... WHERE GROUP_ID = ? and a row with group_id 42, the
        /// statement sent ends GROUP_ID = 42. Each statement sent is also appended to
        /// RulesSyntax.txt in the current directory. Returns false with sErr set on an exception,
        /// or false when a statement affects no rows.
        /// </summary>
        private bool RunSaveSql(string sSql, string[] sParm, string[] sColType, System.Data.DataRow[] Rows,ref string sErr)
        {
            int nPos = 0, i;
            string sNewValue = "";
            string sSqlOrgin = sSql;

            try
            {

                for (int j = 0; j < Rows.Length; j++)
                {
                    sSql = sSqlOrgin;
                    i = 0;
                    nPos = 1;
                    while (nPos > 0)
                    {
                        // The search starts at index 1, so a ? at position 0 would never be
                        // replaced; none of the templates begin with one.
                        nPos = sSql.IndexOf("?", nPos);
                        if (nPos < 1) break;
                        sNewValue = Rows[j][sParm[i]].ToString();
                        // String columns are quoted with inner quotes doubled, so it's becomes
                        // 'it''s'. An empty string value stays '' rather than null, while an empty
                        // value of any other type, such as DBNull, becomes the literal null.
                        if (sColType[i].ToLower().Contains("string"))
                            sNewValue = "'" + sNewValue.Replace("'", "''") + "'";
                        else if (sNewValue == "")
                            sNewValue = "null";
                        sSql = sSql.Substring(0, nPos) + sNewValue + sSql.Substring(nPos + 1);
                        // Moving past the inserted text keeps a ? inside a quoted value from being
                        // taken as the next placeholder.
                        nPos += sNewValue.Length;
                        i++;
                    }
                    // i is reused here for the affected-row count returned by InsertOrUpdate.
                    i = Melradex.Shared.DataConnection.SqlExecuter.Instance.InsertOrUpdate(sSql);
                    string sParmFile = Environment.CurrentDirectory + @"\RulesSyntax.txt";
                    // Both branches write the same line; the file is created on first use and
                    // appended to afterwards.
                    if (File.Exists(sParmFile))
                    {
                        using (StreamWriter w = File.AppendText(sParmFile))
                        {
                            w.WriteLine(sSql);
                            w.Close();
                        }
                    }
                    else
                    {
                        using (StreamWriter w = File.CreateText(sParmFile))
                        {
                            w.WriteLine(sSql);
                            w.Close();
                        }
                    }
                    // Stops at the first statement that affects no rows: earlier rows were already
                    // sent and reset to P, while this row and the rest keep their flags for a
                    // later SaveData.
                    if (i == 0) { return false; }
                    // Saved rows go back to P; a saved delete is removed with DataRow.Delete so
                    // later Select calls no longer return it.
                    if (Rows[j]["DbStat"].ToString() != "D")
                        Rows[j]["DbStat"] = 'P';
                    else
                        Rows[j].Delete();
                }
                return true;
            }
            catch (Exception Err)
            {
                sErr = Err.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes all pending edits in a fixed order: group inserts, group deletes, group updates,
        /// then SaveRuleProperty for rules and SaveRuleCond for conditions. Each step returns false
        /// at its first failure, so later steps are skipped and their flags stay as they were. No
        /// transaction is opened here, so statements already run before a failure stay applied.
        /// </summary>
        public bool SaveData(ref string sErr)
        {
            string sSql = "";
            string[] sParm = null;
            string[] sColType = null;
            System.Data.DataRow[] drRows;
            string sSysDate = "";

            sSysDate = GetSysDate();
            drRows = DsGroup.Tables[0].Select("DbStat = 'I'");
            if (drRows.Length > 0)
            {
                // Only group_id, parent_id and group_name come from the row; the scope columns are
                // fixed at 0, chg_status is 'W', and user_name and chg_date come from sUserName
                // and GetSysDate.
                sSql = "INSERT INTO RULE_GROUP "
             + "(group_id,"
             + "parent_id,"
             + "group_name,"
             + "proj_id,"
             + "plant_id,"
             + "area_id,"
             + "unit_id,"
             + "eng_proj_id,"
             + "eng_ref_id,"
             + "chg_num,"
             + "chg_status,"
             + "user_name,"
             + "chg_date,"
             + "site_id)"
             + " VALUES( "
             + "?,"    //  1
             + "?,"    //  2
             + "?,"    //  3
             + "0,"    //  4
             + "0,"    //  5
             + "0,"    //  6
             + "0,"    //  7
             + "0,"    //  8
             + "0,"    //  9
             + "0,"    //  10
             + "'W',"      //  11
             + "'" + sUserName + "'," //  12
             + sSysDate + "," //  13
             + "0)";   //  14    

                sParm = new string[3];
                sParm[0] = "group_id";
                sParm[1] = "parent_id";
                sParm[2] = "group_name";

                sColType = new string[3];
                // Column types are read from the loaded table so RunSaveSql knows which values to
                // quote.
                sColType[0] = DsGroup.Tables[0].Columns[sParm[0]].DataType.ToString();
                sColType[1] = DsGroup.Tables[0].Columns[sParm[1]].DataType.ToString();
                sColType[2] = DsGroup.Tables[0].Columns[sParm[2]].DataType.ToString();

                if (RunSaveSql(sSql, sParm, sColType, drRows, ref sErr) == false) return false;
            }

            drRows = DsGroup.Tables[0].Select("DbStat = 'D'");
            if (drRows.Length > 0)  // Delete
            {
                sSql = "DELETE FROM RULE_GROUP WHERE GROUP_ID = ?";

                sParm = new string[1];
                sParm[0] = "group_id";


                sColType = new string[1];
                sColType[0] = DsGroup.Tables[0].Columns[sParm[0]].DataType.ToString();

                if (RunSaveSql(sSql, sParm, sColType, drRows, ref sErr) == false) return false;
            }

            drRows = DsGroup.Tables[0].Select("DbStat = 'U'");
            if (drRows.Length > 0)
            {
                // The placeholders run name, parent, ID, which is why sParm lists group_id last,
                // for the WHERE clause.
                sSql = "UPDATE RULE_GROUP SET "
                  + "Group_Name = ?, " //1
                  + "Parent_ID = ?," //2
                  + "user_name = '" + sUserName + "'," //3
                  + "chg_date = " + sSysDate + " "
                   + " WHERE GROUP_ID = ?";
                sParm = new string[3];
                sParm[0] = "group_name";
                sParm[1] = "parent_id";
                sParm[2] = "group_id";

                sColType = new string[3];
                sColType[0] = DsGroup.Tables[0].Columns[sParm[0]].DataType.ToString();
                sColType[1] = DsGroup.Tables[0].Columns[sParm[1]].DataType.ToString();
                sColType[2] = DsGroup.Tables[0].Columns[sParm[2]].DataType.ToString();

                if (RunSaveSql(sSql, sParm, sColType, drRows, ref sErr) == false) return false;
            }

            if (SaveRuleProperty(ref sErr) == false) return false;
            return true;
        }

        /// <summary>
        /// Returns true if any rule sits in the group or in any group below it, including rules
        /// flagged D but not yet saved; child groups are searched depth-first through parent_id.
        /// For group 1 whose child 2 holds rule 150, the direct check fails, the recursion into 2
        /// finds rule 150 and true comes back up. parent_id links must form a tree, since a cycle
        /// would recurse until the stack overflows.
        /// </summary>
        public static bool RuleRefGroup(long lID)
        {
            System.Data.DataSet ds;
            System.Data.DataTable os;
            System.Data.DataRow[] drRow;
            System.Data.DataColumn dcColmn = new System.Data.DataColumn();

            ds = RuleBase.DsRuleData;
            if (ds.Tables[0].Select("group_id = " + lID.ToString()).Length > 0)
                return true;
            ds = RuleBase.DsGroup;
            os = ds.Tables[0];
            drRow = os.Select("parent_id = " + lID.ToString());
            if (drRow.Length < 1) return false;
            foreach (System.Data.DataRow row in drRow)
            {
                dcColmn = os.Columns["group_id"];
                if (RuleRefGroup(Convert.ToInt32(row[dcColmn].ToString())))
                    return true;
            }
            return false;
        }

        public static bool DeleteGroup(long lGroupID, ref string[] del_node, ref long iIndex)
        {
            System.Data.DataSet os;
            System.Data.DataRow[] drRow;
            System.Data.DataColumn dcColmn = new System.Data.DataColumn();

            os = RuleBase.DsRuleData;
            drRow = os.Tables[0].Select("group_id = " + lGroupID.ToString());
            if (drRow.Length > 0)
            {
                foreach (System.Data.DataRow row in drRow)
                {
                    string sKeyNode = "";
                    DeleteRule(Convert.ToInt32(row["rule_id"]), ref sKeyNode);
                }
            }

            os = RuleBase.DsGroup;
            drRow = os.Tables[0].Select("parent_id = " + lGroupID.ToString());
            if (drRow.Length > 0)
            {
                foreach (System.Data.DataRow row in drRow)
                {
                    dcColmn = os.Tables[0].Columns["group_id"];
                    DeleteGroup(Convert.ToInt32(row[dcColmn].ToString()), ref del_node, ref iIndex);
                }
            }

            os = RuleBase.DsGroup;
            drRow = os.Tables[0].Select("group_id = " + lGroupID.ToString());
            if (drRow.Length > 0)
            {
                foreach (System.Data.DataRow row in drRow)
                {
                    // row[0] is the first column of rule_group as returned by select *, so what
                    // lands in del_node depends on that table's column order.
                    del_node[iIndex] = row[0].ToString();
                    iIndex++;
                    if (row["DbStat"].ToString() == "I")
                        row.Delete();
                    else
                        row["DbStat"] = "D";
                }

            }
            return true;
        }

        /// <summary>
        /// Marks one rule and its conditions for deletion, or removes rows still flagged I. keyNode
        /// receives column 0, which is RULE_ID given the select list in RetrieveRuleBase. Returns
        /// false, changing nothing, unless exactly one row has the ID.
        /// </summary>
        public static bool DeleteRule(long lRuleID, ref string keyNode)
        {
            System.Data.DataSet os;
            System.Data.DataRow[] drRow;
            os = RuleBase.DsRuleData;
            drRow = os.Tables[0].Select("rule_id = " + lRuleID.ToString());
            if (drRow.Length == 1)
            {
                keyNode = drRow[0][0].ToString();
                if (drRow[0][os.Tables[0].Columns.Count - 1].ToString() == "I")
                    drRow[0].Delete();
                else
                    drRow[0][os.Tables[0].Columns.Count - 1] = "D";

                //Delete rule cond.
                os = RuleBase.DsRuleCond;
                drRow = os.Tables[0].Select("rule_id = " + lRuleID.ToString());
                if (drRow.Length > 0)
                {
                    foreach (System.Data.DataRow row in drRow)
                    {
                        if (row["DbStat"].ToString() == "I")
                            row.Delete();
                        else
                            row["DbStat"] = "D";
                    }
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Fills objRuleData from the rule row by column position, following the select list in
        /// RetrieveRuleBase, then appends the rule's conditions to objRuleCons. For an nRuleID of 0
        /// or less only RuleEnabled is set to true and 1 is returned, the rest of objRuleData
        /// staying as passed in. A missing or duplicated ID returns -1.
        /// </summary>
        public long OpenRuleData(long nRuleID, ref RuleData objRuleData, ref RuleConditions objRuleCons)
        {

            System.Data.DataRow[] drRow;
            long lStatus = 1;

            objRuleData.RuleEnabled = true;
            if (nRuleID > 0)
            {
                drRow = RuleBase.DsRuleData.Tables[0].Select("rule_id = " + nRuleID.ToString());

                if (drRow.Length != 1) { return -1; }

                // An empty cell leaves the field as it was, except rule type, level and relation,
                // which fall back to 0. The flags are true only for exactly "Y".
                if (drRow[0][0].ToString() != "") objRuleData.RuleID = Convert.ToInt32(drRow[0][0].ToString());
                if (drRow[0][1].ToString() != "") objRuleData.RuleName = drRow[0][1].ToString();
                if (drRow[0][2].ToString() != "") objRuleData.RuleDesc = drRow[0][2].ToString();
                if (drRow[0][3].ToString() == "Y")
                    objRuleData.RuleEnabled = true;
                else
                    objRuleData.RuleEnabled = false;
                if (drRow[0][4].ToString() != "") objRuleData.RulePriority = Convert.ToInt32(drRow[0][4].ToString());
                if (drRow[0][5].ToString() != "") objRuleData.ParentID = Convert.ToInt32(drRow[0][5].ToString());
                if (drRow[0][6].ToString() == "Y")
                    objRuleData.RuleStandalone = true;
                else
                    objRuleData.RuleStandalone = false;

                if (drRow[0][7].ToString() != "") objRuleData.RuleItem1ID = Convert.ToInt32(drRow[0][7].ToString());
                if (drRow[0][8].ToString() != "") objRuleData.RuleItem2ID = Convert.ToInt32(drRow[0][8].ToString());
                if (drRow[0][9].ToString() != "") objRuleData.RuleType = Convert.ToInt32(drRow[0][9].ToString());
                else objRuleData.RuleType = 0;

                if (drRow[0][10].ToString() != "") objRuleData.RuleLevel = Convert.ToInt32(drRow[0][10].ToString());
                else objRuleData.RuleLevel = 0;

                if (drRow[0]["relation_id"].ToString() != "") objRuleData.RelationID = Convert.ToInt32(drRow[0]["relation_id"].ToString());
                else objRuleData.RelationID = 0;

                // The status comes from the condition load, which always returns 1.
                lStatus = GetRuleCondData(nRuleID, ref objRuleCons);
            }
            return lStatus;
        }

        /// <summary>
        /// Appends one RuleCondition per row of the rule not flagged D; the collection is not
        /// cleared first, so conditions are added after whatever it already holds. Returns 1 even
        /// when the rule has no conditions. Text fields such as condition_type and func1 are copied
        /// as they are, with DBNull becoming an empty string.
        /// </summary>
        private long GetRuleCondData(long nRuleID, ref RuleConditions objRuleCons)
        {
            System.Data.DataRow[] drRow;
            long lStatus = 1;

            drRow = DsRuleCond.Tables[0].Select("rule_id = " + nRuleID.ToString()
                + " and DbStat <> 'D'");
            if (drRow.Length < 1) return 1;
            foreach (System.Data.DataRow ifc in drRow)
            {
                RuleSingleCond = new RuleCondition();
                if (ifc["rule_id"].ToString() != "") RuleSingleCond.RuleID = Convert.ToInt32(ifc["rule_id"].ToString());
                if (ifc["rule_detail_id"].ToString() != "") RuleSingleCond.RuleCondID = Convert.ToInt32(ifc["rule_detail_id"].ToString());
                if (ifc["rule_seq"].ToString() != "") RuleSingleCond.RuleSeq = Convert.ToInt32(ifc["rule_seq"].ToString());
                RuleSingleCond.CondType = ifc["condition_type"].ToString();

                if (ifc["item1_id"].ToString() != "") RuleSingleCond.Item1ID = Convert.ToInt32(ifc["item1_id"].ToString());
                if (ifc["attribute1_id"].ToString() != "") RuleSingleCond.Attribute1ID = Convert.ToInt32(ifc["attribute1_id"].ToString());
                RuleSingleCond.Func1 = ifc["func1"].ToString();
                if (ifc["start1"].ToString() != "") RuleSingleCond.Start1 = Convert.ToInt32(ifc["start1"].ToString());
                if (ifc["len1"].ToString() != "") RuleSingleCond.Len1 = Convert.ToInt32(ifc["len1"].ToString());
                if (ifc["item2_id"].ToString() != "") RuleSingleCond.Item2ID = Convert.ToInt32(ifc["item2_id"].ToString());
                if (ifc["attribute2_id"].ToString() != "") RuleSingleCond.Attribute2ID = Convert.ToInt32(ifc["attribute2_id"].ToString());
                RuleSingleCond.Func2 = ifc["func2"].ToString();
                if (ifc["start2"].ToString() != "") RuleSingleCond.Start2 = Convert.ToInt32(ifc["start2"].ToString());
                if (ifc["len2"].ToString() != "") RuleSingleCond.Len2 = Convert.ToInt32(ifc["len2"].ToString());
                if (ifc["copy_oper"].ToString() != "") RuleSingleCond.CopyOper = Convert.ToInt32(ifc["copy_oper"].ToString());
                if (ifc["compare_oper"].ToString() != "") RuleSingleCond.CompareOper = Convert.ToInt32(ifc["compare_oper"].ToString());
                if (ifc["rule_status"].ToString() != "") RuleSingleCond.RuleStatus = Convert.ToInt32(ifc["rule_status"].ToString());
                if (ifc["logical_oper"].ToString() != "") RuleSingleCond.LogicalOper = Convert.ToInt32(ifc["logical_oper"].ToString());
                if (ifc["type_consistency"].ToString()!=null  && ifc["type_consistency"].ToString() != "") RuleSingleCond.TypeConsistency = Convert.ToInt32(ifc["type_consistency"].ToString());
                if (ifc["property_value"].ToString() != null && ifc["property_value"].ToString() != "") RuleSingleCond.PropertyValue = ifc["property_value"].ToString();
                objRuleCons.Add(RuleSingleCond);
            }

            return lStatus;
        }

        /// <summary>
        /// Returns the longest all-digit prefix as a number by trying ever shorter prefixes:
        /// "12abc" tries "12abc", "12ab", "12a" and stops at "12", giving 12. A string with no
        /// leading digit, or an empty one, gives 0. A prefix above Int32.MaxValue makes
        /// Convert.ToInt32 throw OverflowException.
        /// </summary>
        public long GetPriorityNumber(string sPriority)
        {
            string sTemp;
            long lPriority = 0;

            for (int i = sPriority.Length; i > 0; i--)
            {
                sTemp = sPriority.Substring(0, i);
                if (IsInteger(sTemp))
                {
                    lPriority = Convert.ToInt32(sTemp);
                    break;
                }

            }
            return lPriority;

        }

        /// <summary>
        /// True when every character's code lies from 48 to 57, the ASCII digits 0 to 9. An empty
        /// string returns true, while a sign or a decimal point returns false.
        /// </summary>
        public bool IsInteger(string sTemp)
        {
            long lchar = 0;

            for (int i = 0; i < sTemp.Length; i++)
            {
                lchar = Convert.ToInt16(sTemp[i]);
                if (lchar < 48 || lchar > 57)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Rule counterpart of the group block in SaveData: inserts, then deletes, then updates of
        /// DsRuleData, and finally SaveRuleCond, stopping with false at the first failure. When
        /// called from SaveData, groups are written first, so a new rule's group row already exists
        /// in the database when the rule is inserted.
        /// </summary>
        public bool SaveRuleProperty(ref string sErr)
        {
            string sSql = "";
            string[] sParm = null;
            string[] sColType = null;
            System.Data.DataRow[] drRows;
            string sSysDate = "";

            sSysDate = GetSysDate();
            //insert 
            drRows = DsRuleData.Tables[0].Select("DbStat = 'I'");
            if (drRows.Length > 0)
            {
                sSql = "INSERT INTO RULE_GENERAL "
             + "(rule_id,"
             + "rule_name,"
             + "rule_desc,"
             + "enable_flg,"
             + "priority,"
             + "group_id,"
             + "standalone_flg,"
             + "rule_type,"
             + "rule_level,"
             + "item1_id,"
             + "item2_id,"
             + "relation_id,"
             + "proj_id,"
             + "plant_id,"
             + "area_id,"
             + "unit_id,"
             + "eng_proj_id,"
             + "eng_ref_id,"
             + "chg_num,"
             + "chg_status,"
             + "user_name,"
             + "chg_date,"
             + "site_id)"
             + " VALUES( "
             + "?,"    //  1
             + "?,"    //  2
             + "?,"    //  3
             + "?,"    //  4
             + "?,"    //  5
             + "?,"    //  6
             + "?,"    //  7
             + "?,"    //  8
             + "?,"    //  9
             + "?,"    //  10
             + "?,"    //  11
             + "?,"    //  12
             + "0,"    //  13
             + "0,"    //  14
             + "0,"    //  15
             + "0,"    //  16
             + "0,"    //  17
             + "0,"    //  18
             + "0,"    //  19
             + "'W',"      //  20
             + "'" + sUserName + "'," //  21
             + sSysDate + "," //  22
             + "0)";   //  23    
                // The twelve names follow the order of the twelve ? placeholders above, and
                // sColType is then read from the table for each one.
                sParm = new string[12];
                sParm[0] = "rule_id";
                sParm[1] = "rule_name";
                sParm[2] = "rule_desc";
                sParm[3] = "enable_flg";
                sParm[4] = "priority";
                sParm[5] = "group_id";
                sParm[6] = "standalone_flg";
                sParm[7] = "rule_type";
                sParm[8] = "rule_level";
                sParm[9] = "item1_id";
                sParm[10] = "item2_id";
                sParm[11] = "relation_id";


                sColType = new string[12];
                for (int i = 0; i < sColType.Length; i++)
                {
                    sColType[i] = DsRuleData.Tables[0].Columns[sParm[i]].DataType.ToString();
                }
                if (RunSaveSql(sSql, sParm, sColType, drRows, ref sErr) == false) return false;
            }

            //delete
            drRows = DsRuleData.Tables[0].Select("DbStat = 'D'");
            if (drRows.Length > 0)  // Delete
            {
                sSql = "DELETE FROM RULE_GENERAL WHERE RULE_ID = ?";

                sParm = new string[1];
                sParm[0] = "rule_id";


                sColType = new string[1];
                for (int i = 0; i < sColType.Length; i++)
                {
                    sColType[i] = DsRuleData.Tables[0].Columns[sParm[i]].DataType.ToString();
                }

                if (RunSaveSql(sSql, sParm, sColType, drRows, ref sErr) == false) return false;
            }

            //update
            drRows = DsRuleData.Tables[0].Select("DbStat = 'U'");
            if (drRows.Length > 0)
            {
                sSql = "UPDATE RULE_GENERAL SET "
                  + "rule_name = ?, " //1
                  + "rule_desc = ?," //2
                  + "enable_flg = ?," //3
                  + "priority = ?," //4
                  + "group_id = ?," //5
                  + "standalone_flg = ?," //6
                  + "rule_type = ?," //7
                  + "rule_level = ?," //8
                    + "item1_id = ?," //9
                  + "item2_id = ?," //10
                  + "relation_id = ?," //11
                  + "user_name = '" + sUserName + "'," //12
                  + "chg_date = " + sSysDate + " "
                   + " WHERE rule_id = ?";
                // In the UPDATE the ID moves to the end to match the placeholder in the WHERE
                // clause.
                sParm = new string[12];
                sParm[0] = "rule_name";
                sParm[1] = "rule_desc";
                sParm[2] = "enable_flg";
                sParm[3] = "priority";
                sParm[4] = "group_id";
                sParm[5] = "standalone_flg";
                sParm[6] = "rule_type";
                sParm[7] = "rule_level";
                sParm[8] = "item1_id";
                sParm[9] = "item2_id";
                sParm[10] = "relation_id";
                sParm[11] = "rule_id";

                sColType = new string[12];
                for (int i = 0; i < sColType.Length; i++)
                {
                    sColType[i] = DsRuleData.Tables[0].Columns[sParm[i]].DataType.ToString();
                }

                if (RunSaveSql(sSql, sParm, sColType, drRows, ref sErr) == false) return false;
            }



            return SaveRuleCond(ref sErr);
        }

        private bool SaveRuleCond(ref string sErr)
        {
            string sSql = "";
            string[] sParm = null;
            string[] sColType = null;
            System.Data.DataRow[] drRows;
            string sSysDate = "";

            sSysDate = GetSysDate();
            //delete

            drRows = DsRuleCond.Tables[0].Select("DbStat = 'D'");
            if (drRows.Length > 0)  // Delete
            {
                sSql = "DELETE FROM RULE_DETAIL WHERE RULE_ID = ? AND RULE_DETAIL_ID = ?";
                sParm = new string[2];
                sParm[0] = "rule_id";
                sParm[1] = "rule_detail_id";
                sColType = new string[2];
                for (int i = 0; i < sColType.Length; i++)
                {
                    sColType[i] = DsRuleCond.Tables[0].Columns[sParm[i]].DataType.ToString();
                }
                if (RunSaveSql(sSql, sParm, sColType, drRows, ref sErr) == false) return false;
            }

            //insert 
            drRows = DsRuleCond.Tables[0].Select("DbStat = 'I'");
            if (drRows.Length > 0)
            {
                sSql = "INSERT INTO RULE_DETAIL "
                 + "(rule_id,"
                 + "rule_detail_id,"
                 + "rule_seq,"
                 + "condition_type,"
                 + "item1_id,"
                 + "attribute1_id,"
                 + "func1,"
                 + "start1,"
                 + "len1,"
                 + "item2_id,"
                 + "attribute2_id,"
                 + "func2,"
                 + "start2,"
                 + "len2,"
                 + "copy_oper,"
                 + "compare_oper,"
                 + "rule_status,"
                 + "logical_oper,"
                 + "type_consistency,"
                    + "property_value,"
                 + "proj_id,"
                 + "plant_id,"
                 + "area_id,"
                 + "unit_id,"
                 + "eng_proj_id,"
                 + "eng_ref_id,"
                 + "chg_num,"
                 + "chg_status,"
                 + "user_name,"
                 + "chg_date,"
                 + "site_id)"
                 + " VALUES( "
                 + "?,"    //  1
                 + "?,"    //  2
                 + "?,"    //  3
                 + "?,"    //  4
                 + "?,"    //  5
                 + "?,"    //  6
                 + "?,"    //  7
                 + "?,"    //  8
                 + "?,"    //  9
                 + "?,"    //  10
                 + "?,"    //  11
                 + "?,"    //  12
                 + "?,"    //  13
                 + "?,"    //  14
                 + "?,"    //  15
                 + "?,"    //  16
                 + "?,"    //  17
                 + "?,"    //  18
                 + "?,"    //  19
                 + "?," //  20
                 + "0," //  21
                 + "0," //  22
                 + "0," //  23
                 + "0," //  24
                 + "0," //  25
                 + "0," //  26
                 + "0," //  27
                 + "'W'," //  28
                 + "'" + sUserName + "'," //  29
                 + sSysDate + "," //  30
                 + "0)";   //  31    

                // Twenty placeholders, matched in order by the twenty sParm entries; the scope
                // columns, chg_status, user_name and chg_date are filled as in the other INSERT
                // statements.
                sParm = new string[20];
                sParm[0] = "rule_id";
                sParm[1] = "rule_detail_id";
                sParm[2] = "rule_seq";
                sParm[3] = "condition_type";
                sParm[4] = "item1_id";
                sParm[5] = "attribute1_id";
                sParm[6] = "func1";
                sParm[7] = "start1";
                sParm[8] = "len1";
                sParm[9] = "item2_id";
                sParm[10] = "attribute2_id";
                sParm[11] = "func2";
                sParm[12] = "start2";
                sParm[13] = "len2";
                sParm[14] = "copy_oper";
                sParm[15] = "compare_oper";
                sParm[16] = "rule_status";
                sParm[17] = "logical_oper";
                sParm[18] = "type_consistency";
                sParm[19] = "property_value";

                sColType = new string[20];
                for (int i = 0; i < sColType.Length; i++)
                {
                    sColType[i] = DsRuleCond.Tables[0].Columns[sParm[i]].DataType.ToString();
                }

                if (RunSaveSql(sSql, sParm, sColType, drRows, ref sErr) == false) return false;
            }

            //update
            drRows = DsRuleCond.Tables[0].Select("DbStat = 'U'");
            if (drRows.Length > 0)
            {
                sSql = "UPDATE RULE_DETAIL SET "
                  + "rule_id=?,"          // 1
                  + "rule_detail_id=?,"   // 2
                  + "rule_seq=?,"         // 3
                  + "condition_type=?,"   // 4
                  + "item1_id=?,"         // 5
                  + "attribute1_id=?,"    // 6
                  + "func1=?,"            // 7
                  + "start1=?,"           // 8
                  + "len1=?,"             // 9
                  + "item2_id=?,"         // 10
                  + "attribute2_id=?,"    // 11
                  + "func2=?,"            // 12
                  + "start2=?,"           // 13
                  + "len2=?,"             // 14
                  + "copy_oper=?,"        // 15
                  + "compare_oper=?,"     // 16
                  + "rule_status=?,"      // 17
                  + "logical_oper=?,"     // 18
                  + "type_consistency=?,"     // 19
                        + "property_value = ?,"     // 20
                  + "user_name = '" + sUserName + "'," //21
                  + "chg_date = " + sSysDate + " "
                   + " WHERE rule_id = ?";
                // The SET list mirrors the INSERT columns and the WHERE clause takes rule_id
                // again, which is why sParm has 21 entries with rule_id both first and last.
                sParm = new string[21];
                sParm[0] = "rule_id";
                sParm[1] = "rule_detail_id";
                sParm[2] = "rule_seq";
                sParm[3] = "condition_type";
                sParm[4] = "item1_id";
                sParm[5] = "attribute1_id";
                sParm[6] = "func1";
                sParm[7] = "start1";
                sParm[8] = "len1";
                sParm[9] = "item2_id";
                sParm[10] = "attribute2_id";
                sParm[11] = "func2";
                sParm[12] = "start2";
                sParm[13] = "len2";
                sParm[14] = "copy_oper";
                sParm[15] = "compare_oper";
                sParm[16] = "rule_status";
                sParm[17] = "logical_oper";
                sParm[18] = "type_consistency";
                sParm[19] = "property_value";
                sParm[20] = "rule_id";

                sColType = new string[21];
                for (int i = 0; i < sColType.Length; i++)
                {
                    sColType[i] = DsRuleCond.Tables[0].Columns[sParm[i]].DataType.ToString();
                }

                if (RunSaveSql(sSql, sParm, sColType, drRows, ref sErr) == false) return false;
            }

            return true;
        }

        /// <summary>
        /// Adds a pending-insert rule with ID nRuleID whose values come from RuleDataTmp, not from
        /// the source row; the source row is only checked for existence, and -1 is returned if it
        /// is missing. The conditions are copied next, and DuplicateRule fills RuleDataTmp
        /// beforehand.
        /// </summary>
        private long CopyRuleProperty(long nRuleID, long nSourceId)
        {
            System.Data.DataRow[] drRows;
            System.Data.DataRow drNew;
            drRows = DsRuleData.Tables[0].Select("rule_id = " + nSourceId.ToString());
            if (drRows.Length == 0) return -1;
            drNew = DsRuleData.Tables[0].NewRow();
            drNew["rule_id"] = nRuleID;
            drNew["group_id"] = RuleDataTmp.ParentID;
            drNew["rule_name"] = RuleDataTmp.RuleName;
            drNew["rule_desc"] = RuleDataTmp.RuleDesc;
            drNew["DbStat"] = "I";
            if (RuleDataTmp.RuleEnabled) drNew["enable_flg"] = "Y"; else drNew["enable_flg"] = "N";
            drNew["priority"] = RuleDataTmp.RulePriority;
            if (RuleDataTmp.RuleStandalone) drNew["standalone_flg"] = "Y"; else drNew["standalone_flg"] = "N";
            drNew["rule_type"] = RuleDataTmp.RuleType;
            drNew["rule_level"] = RuleDataTmp.RuleLevel;
            drNew["item1_id"] = RuleDataTmp.RuleItem1ID;
            drNew["item2_id"] = RuleDataTmp.RuleItem2ID;
            drNew["relation_id"] = RuleDataTmp.RelationID;
            DsRuleData.Tables[0].Rows.Add(drNew);
            return CopyRuleCond(nRuleID, nSourceId);
        }

        private long CopyRuleCond(long nRuleId, long nSourceID)
        {
            System.Data.DataRow[] drRows;
            System.Data.DataRow drNew;
            drRows = DsRuleCond.Tables[0].Select("rule_id = " + nSourceID.ToString());
            if (drRows.Length == 0) return nRuleId;
            foreach (System.Data.DataRow drTmp in drRows)
            {
                drNew = DsRuleCond.Tables[0].NewRow();
                drNew["rule_id"] = nRuleId;
                drNew["rule_detail_id"] = drTmp["rule_detail_id"];
                drNew["DbStat"] = "I";
                drNew["rule_seq"] = drTmp["rule_seq"];
                drNew["condition_type"] = drTmp["condition_type"];
                drNew["item1_id"] = drTmp["item1_id"];
                drNew["attribute1_id"] = drTmp["attribute1_id"];
                drNew["func1"] = drTmp["func1"];
                drNew["start1"] = drTmp["start1"];
                drNew["len1"] = drTmp["len1"];
                drNew["item2_id"] = drTmp["item2_id"];
                drNew["attribute2_id"] = drTmp["attribute2_id"];
                drNew["property_value"] = drTmp["property_value"];


                drNew["func2"] = drTmp["func2"];
                drNew["start2"] = drTmp["start2"];
                drNew["len2"] = drTmp["len2"];
                drNew["copy_oper"] = drTmp["copy_oper"];
                drNew["compare_oper"] = drTmp["compare_oper"];
                drNew["rule_status"] = drTmp["rule_status"];
                drNew["logical_oper"] = drTmp["logical_oper"];
                drNew["type_consistency"] = drTmp["type_consistency"];
                DsRuleCond.Tables[0].Rows.Add(drNew);
            }
            return nRuleId;
        }

        /// <summary>
        /// Writes RuleDataTmp and RuleCondTmp into the shared DataSets, so their setters must be
        /// called first. A RuleID of 0 means a new rule: level-1 rules take the next ID from
        /// GetSystemNextID, and other levels take one from the database through GetNextID, whose
        /// value is returned as is when below 1. Returns the rule ID used, or -1 when the
        /// conditions can't be written.
        /// </summary>
        public long UpdateDsRuleProperty()
        {
            // RuleDataTmp, RuleCondTmp
            // if nRuleID = 0, add else update

            long lRuleId = 0;
            System.Data.DataRow[] drRows;
            System.Data.DataRow drNew;
            bool bNew = false;
            string sErr = "";

            lRuleId = RuleDataTmp.RuleID;
            if (lRuleId == 0)
            {
                if (RuleDataTmp.RuleLevel == 1)
                    lRuleId = GetSystemNextID();
                else
                {
                    lRuleId = GetNextID(ref sErr);
                    if ( lRuleId < 1) return lRuleId;
                }
            }

            // A given ID that no row has also creates a new row, so a caller-supplied ID can add a
            // rule as well as update one.
            drRows = DsRuleData.Tables[0].Select("rule_id = " + lRuleId.ToString());
            if (drRows.Length == 0)
            {
                drNew = DsRuleData.Tables[0].NewRow();
                drNew[DsRuleData.Tables[0].Columns.Count - 1] = "I";
                drNew["rule_id"] = lRuleId;
                drNew["group_id"] = RuleDataTmp.ParentID;
                bNew = true;
            }
            else
            {
                drNew = drRows[0];
                if (drNew["DbStat"].ToString() == "P")
                    drNew["DbStat"] = "U";
            }

            drNew["rule_name"] = RuleDataTmp.RuleName;
            drNew["rule_desc"] = RuleDataTmp.RuleDesc;
            if (RuleDataTmp.RuleEnabled) drNew["enable_flg"] = "Y"; else drNew["enable_flg"] = "N";
            drNew["priority"] = RuleDataTmp.RulePriority;
            if (RuleDataTmp.RuleStandalone) drNew["standalone_flg"] = "Y"; else drNew["standalone_flg"] = "N";
            drNew["rule_type"] = RuleDataTmp.RuleType;
            drNew["rule_level"] = RuleDataTmp.RuleLevel;
            drNew["item1_id"] = RuleDataTmp.RuleItem1ID;
            drNew["item2_id"] = RuleDataTmp.RuleItem2ID;
            drNew["relation_id"] = RuleDataTmp.RelationID;
            if (bNew) DsRuleData.Tables[0].Rows.Add(drNew);

            // By this point the rule row is already added or changed, and it stays so when the
            // conditions fail.
            if (UpdateRuleCond(lRuleId) < 0) return -1;
            return lRuleId;
        }

        private long UpdateRuleCond(long nRuleID)
        {
            System.Data.DataRow[] drRows;
            System.Data.DataRow drNew;
            string sErr="";

            drRows = DsRuleCond.Tables[0].Select("rule_id = " + nRuleID.ToString() + " and DbStat <> 'D'");
            if (drRows.Length > 0)
            {
                foreach (System.Data.DataRow drTmp in drRows)
                {
                    if (drTmp["DbStat"].ToString() == "I")
                        drTmp.Delete();
                    else
                        drTmp["DbStat"] = "D";
                }
            }

            foreach (RuleCondition objItem in RuleCondTmp)
            {
                drNew = DsRuleCond.Tables[0].NewRow();
                drNew["DbStat"] = "I";
                drNew["rule_id"] = nRuleID;
                if (objItem.CondType == "F")
                {
                    if (RuleDataTmp.RuleLevel == 1)
                        drNew["rule_detail_id"] = objItem.RuleSeq + 1000;
                    else
                        drNew["rule_detail_id"] = GetNextID(ref sErr);
                }
                else
                {
                    if (RuleDataTmp.RuleLevel == 1)
                        drNew["rule_detail_id"] = objItem.RuleSeq + 2000;
                    else
                        drNew["rule_detail_id"] = GetNextID(ref sErr);
                }
                drNew["rule_seq"] = objItem.RuleSeq;
                drNew["condition_type"] = objItem.CondType;
                drNew["item1_id"] = objItem.Item1ID;
                drNew["attribute1_id"] = objItem.Attribute1ID;
                drNew["func1"] = objItem.Func1;
                drNew["start1"] = objItem.Start1;
                drNew["len1"] = objItem.Len1;
                drNew["item2_id"] = objItem.Item2ID;
                drNew["attribute2_id"] = objItem.Attribute2ID;
                drNew["property_value"] = objItem.PropertyValue;
                drNew["func2"] = objItem.Func2;
                drNew["start2"] = objItem.Start2;
                drNew["len2"] = objItem.Len2;
                drNew["copy_oper"] = objItem.CopyOper;
                drNew["compare_oper"] = objItem.CompareOper;
                drNew["rule_status"] = objItem.RuleStatus;
                drNew["logical_oper"] = objItem.LogicalOper;
                drNew["type_consistency"] = objItem.TypeConsistency;
                // The ID error is checked only after the row is filled. Returning here leaves this
                // condition out, while the old rows are already flagged and earlier new ones
                // already added.
                if (sErr != "") return -1;
                DsRuleCond.Tables[0].Rows.Add(drNew);
            }
            return 1;
        }

        /// <summary>
        /// Counts rows with the trimmed name, including any flagged D. A new rule fails on any
        /// match; an existing rule is taken to match its own row once, so it fails only when two or
        /// more rows share the name.
        /// </summary>
        public bool CheckUniquenessRuleName(string sName, bool bNew)
        {
            System.Data.DataRow[] drRows;


            drRows = DsRuleData.Tables[0].Select("rule_name = '" + sName.Trim().Replace("'", "''") + "'");
            if (bNew == true)
            {
                if (drRows.Length > 0) return false;
            }
            else
            {
                if (drRows.Length > 1) return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the source rule into the shared temp objects, gives it a free "Copy of" name,
        /// clears its ID and moves it to nGroupId, then picks a new ID the same way as
        /// UpdateDsRuleProperty and adds the copy. Returns the new ID, or -1 when a database ID
        /// can't be had or the source rule row is missing.
        /// </summary>
        public long DuplicateRule(long nGroupId, long nRuleId)
        {
            long lNewRuleId = 0;
            string sErr="";

            OpenRuleData(nRuleId, ref RuleDataTmp, ref RuleCondTmp);
            RuleDataTmp.RuleName = DuplicatedRuleName(RuleDataTmp.RuleName);
            RuleDataTmp.RuleID = 0;
            RuleDataTmp.ParentID = nGroupId;
            if (RuleDataTmp.RuleLevel == 1)
                lNewRuleId = GetSystemNextID();
            else
            {
                lNewRuleId = GetNextID(ref sErr);
                if (lNewRuleId < 1) return -1;
            }


            return CopyRuleProperty(lNewRuleId, nRuleId);
        }

        /// <summary>
        /// Tries "Copy of X", then "Copy1 of X", "Copy2 of X" and so on until no rule row has the
        /// name. When "Copy of X" is free, lFlag goes from -10 to -9 and ends the loop; when it is
        /// taken, lFlag becomes 1 and the next try uses "Copy1 of ".
        /// </summary>
        private string DuplicatedRuleName(string sName)
        {
            long lFlag = 0;
            string sNewName = "";
            string sPrefix = "Copy of ";
            System.Data.DataRow[] drRows;

            while (lFlag >= 0)
            {
                sNewName = sPrefix + sName;
                drRows = DsRuleData.Tables[0].Select("rule_name = '" + sNewName.Replace("'", "''") + "'");
                if (drRows.Length == 0) lFlag = -10;
                lFlag++;
                sPrefix = "Copy" + lFlag.ToString() + " of ";
            }
            return sNewName;

        }

        /// <summary>
        /// Wraps the executor's ID generator: an exception there gives -1 with its message in sErr.
        /// </summary>
        public long GetNextID(ref string sErr)
        {
            long lNextId = -1;
            try
            {
                lNextId = Melradex.Shared.DataConnection.SqlExecuter.Instance.GetNextID(ref sErr);
            }
            catch (Exception Err)
            {
                sErr = Err.Message;
            }
            return lNextId;
        }

    }
}
