/*
 * Collects rule inconsistencies as rows of a one-table DataSet, then decides what to do with them
 * once evaluation ends: log them, report them, show them to the user, or apply their proposed
 * fixes to business objects. OpenRuleBuffer must run first, since ViewBuffer and PerformSolutions
 * index Tables[0] directly. ViewBuffer reads the highest StatusNum and, together with the batch
 * settings, picks a path. Accepted fixes go through PerformSolutions and SetDataBo, which writes
 * values through Global.BoInterface and records each written index in sBoCommit. CommitBoSolution
 * then commits those indexes, and handled rows are cleared so the buffer can be reused.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using Melradex.DataModel;
using System.Runtime.InteropServices;

namespace Melradex.DataModel.Rules
{
    internal class RuleBuffer
    {
        /// <summary>
        /// When true, ViewBuffer never opens the dialog, and PerformSolutions picks each fix from
        /// ItemModified instead of Solution.
        /// </summary>
        private bool bBatchMode;
        /// <summary>
        /// Read only in batch mode: 0 means no fixes are applied, and 2 means PerformSolutions
        /// applies fixes chosen by ItemModified. Any other value still reaches PerformSolutions,
        /// but its batch branch then writes nothing.
        /// </summary>
        private long nBatchDefault;
        /// <summary>
        /// Used only by LogSetValueError to turn an item ID into a name, so it must be set through
        /// RegistryItemServ before any write can fail.
        /// </summary>
        private ItemService ItemServ;
        /// <summary>
        /// After OpenRuleBuffer it holds one table named "Buffer". No rows are added in this class;
        /// the DataSet is handed to frmRuleBuffer for display.
        /// </summary>
        public DataSet dsBuffer = new DataSet();

        /// <summary>
        /// A comma-terminated list of business object indexes, for example "3,5,". SetDataBo
        /// appends to it after each successful write, and CommitBoSolution consumes it. An index
        /// written twice appears twice and is committed twice.
        /// </summary>
        private string sBoCommit = "";

        /// <summary>
        /// Set the item service used to look up item names
        /// </summary>
        public ItemService RegistryItemServ
        {
            set
            {
                ItemServ = value;
            }
        }

        /// <summary>
        /// Write-only; the value is read by ViewBuffer and PerformSolutions.
        /// </summary>
        public bool GetBatchMode
        {
            set
            {
                bBatchMode = value;
            }
        }

        /// <summary>
        /// Write-only; it stores the batch default kept in nBatchDefault.
        /// </summary>
        public long GetBatchdefault
        {
            set
            {
                nBatchDefault = value;
            }
        }

		/// <summary>
		/// Clears out the rule buffer, if the buffer does not exist all the necessary columns are added.
		/// </summary>
        public void OpenRuleBuffer()
        {
            // A fresh table is built on every call, but it is only added the first time; after
            // that the existing table keeps its schema.
            DataTable objTable = new DataTable("Buffer");
            DataColumn objColumn;

            if (dsBuffer.Tables.Count > 0)
            {
                // Clear removes rows only, so the columns added on the first call stay in place.
                dsBuffer.Tables[0].Clear();
            }
            else
            {
                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.Int32");
                objColumn.ColumnName = "ID";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.String");
                objColumn.ColumnName = "Name";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.String");
                objColumn.ColumnName = "Description";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.String");
                objColumn.ColumnName = "Status";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.Int32");
                objColumn.ColumnName = "StatusNum";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.String");
                objColumn.ColumnName = "Operator";
                objTable.Columns.Add(objColumn);

                // Item1 and Item2 are Int16 business object indexes passed to SetDataBo, and a
                // value below 1 is treated as an undefined item. Item1ID and Item2ID are used only
                // to look up names for the error log.
                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.Int16");
                objColumn.ColumnName = "Item1";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.Int32");
                objColumn.ColumnName = "Item1ID";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.String");
                objColumn.ColumnName = "Attribute1";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.Int16");
                objColumn.ColumnName = "Item2";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.Int32");
                objColumn.ColumnName = "Item2ID";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.String");
                objColumn.ColumnName = "Attribute2";
                objTable.Columns.Add(objColumn);

                // Value1 is the value written into side 2 (Attribute2 of Item2), and Value2 is the
                // value written into side 1.
                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.String");
                objColumn.ColumnName = "Value1";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.String");
                objColumn.ColumnName = "Value2";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.String");
                objColumn.ColumnName = "Value2Flg";
                objTable.Columns.Add(objColumn);

                // In interactive mode PerformSolutions reads this per row: "0" logs the rule only,
                // "1" copies Value1 to side 2, and "2" copies Value2 to side 1.
                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.Int16");
                objColumn.ColumnName = "Solution";
                objTable.Columns.Add(objColumn);

                // Drives the same choice in batch mode: 1, or a Value2Flg of "1", copies to side
                // 2, while 2 copies to side 1.
                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.Int16");
                objColumn.ColumnName = "ItemModified";
                objTable.Columns.Add(objColumn);

                // The Func, Start and Len columns of a side are passed to ConvertDatabyFunc when a
                // value is written into that side.
                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.String");
                objColumn.ColumnName = "Func1";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.Int16");
                objColumn.ColumnName = "Start1";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.Int16");
                objColumn.ColumnName = "Len1";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.String");
                objColumn.ColumnName = "Func2";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.Int16");
                objColumn.ColumnName = "Start2";
                objTable.Columns.Add(objColumn);

                objColumn = new DataColumn();
                objColumn.DataType = System.Type.GetType("System.Int16");
                objColumn.ColumnName = "Len2";
                objTable.Columns.Add(objColumn);

                dsBuffer.Tables.Add(objTable);
            }
        }

        private void LogBoError(string sValue, string sAttribute)
        {
            // Reached when a row's item index is below 1, so there is no item name to report.
            Global.Writelog("LogBoError", 0);
            Global.Writelog("LogBoError. Problem copy '" + sValue + "' to '" + sAttribute + "', item not defined", 9);
        }

        private void LogSetValueError(long nItemId, string sValue, string sAttribute)
        {
            string sName = "";

            // nItemId comes from the row's Item1ID or Item2ID, not from the business object index.
            sName = ItemServ.GetItemName(nItemId);
            Global.Writelog("LogSetValueError", 0);
            Global.Writelog("LogSetValueError. Problem copy '" + sValue + "' to '" + sAttribute + "', item '" + sName + "'.", 9);
        }

        private void LogRuleInconsistency(string sRuleName, string sDesc, string sStatus)
        {
            Global.Writelog("LogRuleInconsistency", 0);
            Global.WritelogRuleInconsistency("Rule manager inconsistency data: Rule name:" + sRuleName + " ,Description:" + sDesc + " ,Status:" + sStatus);
        }

        /// <summary>
        /// Returns the highest StatusNum in the buffer. For example, rows holding 1, 3 and 2 give
        /// 3, and an empty table or a missing table gives 0.
        /// </summary>
        private int GetMaxStatus()
        {
            int nStatus = 0;
            int nTemp = 0;

            if (dsBuffer.Tables.Count < 1)
            {
                return 0;
            }

            foreach (DataRow objRow in dsBuffer.Tables[0].Rows)
            {
                // Every row needs a StatusNum value, because Convert.ToInt32 throws when given
                // DBNull.
                nTemp = Convert.ToInt32(objRow["StatusNum"]);
                if (nTemp > nStatus)
                {
                    nStatus = nTemp;
                }
            }

            return nStatus;
        }

        /// <summary>
        /// Returns true when the buffer holds only low warnings, or when fixes were accepted and
        /// every one was applied. It returns false after a batch error, with a batch default of 0,
        /// when the user declines, or when any fix fails. sError accumulates across calls.
        /// </summary>
        public bool ViewBuffer(ref string sError)
        {
			frmRuleBuffer objView;
            bool bSolutions = false;
            int nMaxStatus = 0;

            nMaxStatus = GetMaxStatus();
            // When low warnings are the worst status, the rows are logged and dropped without a
            // dialog or any fixes.
            if (nMaxStatus == (int)CodeList.eConsistencyStatus.Status_Warning_Low)
            {
                foreach (DataRow objRow in dsBuffer.Tables[0].Rows)
                {
                    LogRuleInconsistency(objRow["Name"].ToString(), objRow["Description"].ToString(), objRow["Status"].ToString());
                }
                dsBuffer.Tables[0].Rows.Clear();
                return true;
            }

            if (bBatchMode == true)
            {
                //output error about
                if (nMaxStatus == (int)CodeList.eConsistencyStatus.Status_Error)
                {
                    foreach (DataRow objRow in dsBuffer.Tables[0].Rows)
                    {
                        LogRuleInconsistency(objRow["Name"].ToString(), objRow["Description"].ToString(), objRow["Status"].ToString());

                        //update the sError recordset only once for each  rule that has inconsistent data;no duplicates.
                        if (sError.Contains("'" + objRow["Name"] + "'") == false)
                        {
                            if (sError != "")
                            {
                                sError = sError + "\r\n";
                            }
                            sError = sError + "The software has detected a rule inconsistency. Rule name:'" + objRow["Name"] + "'";

                        }

                    }

                    // The note is appended only when at least one line is present.
                    if (sError != "")
                    {
                        sError = sError + " Consult log file for futher details.";

                    }
                    dsBuffer.Tables[0].Rows.Clear();
                    return false;
                }

                // batch mode default parameter is no, do not implement solutions.
                if (nBatchDefault == 0)
                {
                    return false;
                }

                bSolutions = true;
            }

            if (bBatchMode == false)
            {
                // Interactive mode: the dialog receives the worst status and the buffer, and its
                // accept flag decides whether fixes are applied.
                objView = new frmRuleBuffer();
                objView.GetMaxStatus = nMaxStatus;
                objView.GetRuleBuffer = dsBuffer;
                objView.ShowDialog();  //Open viewing window

                bSolutions = objView.GetAcceptFlag;
                objView.Dispose();
            }

            //Perform Solutions if accepted.
            if (bSolutions == true)
            {
                // CommitBoSolution runs even if PerformSolutions returned false, so items that
                // were written successfully are still committed.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                bSolutions = PerformSolutions();
                CommitBoSolution();
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            else
            {
                // In the case of error the software should continue to check solutions whereas
                // the only logging is of the rule inconsistency.
                if (nMaxStatus == (int)CodeList.eConsistencyStatus.Status_Warning_Low)
                {
                    foreach (DataRow objRow in dsBuffer.Tables[0].Rows)
                    {
                        LogRuleInconsistency(objRow["Name"].ToString(), objRow["Description"].ToString(), objRow["Status"].ToString());
                    }
                }

                // Declined or skipped fixes are discarded here, so nothing is written.
                dsBuffer.Tables[0].Rows.Clear();
            }

            return bSolutions;

        }
        
        
        /// <summary>
        /// Writes each selected fix into its target business object through SetDataBo. A failing
        /// row is logged and makes the result false, but the loop goes on with the remaining rows.
        /// </summary>
        private bool PerformSolutions()
        {
            string sAttribute = "";
            string sValue = "";
            string sFunc = "";
            int nStart = 0;
            int nLen = 0;

            short nItemNum = 0;
            long nItemID = 0;

            bool bRetVal = true;

            if (bBatchMode == true)
            {
                // Batch fixes are applied only when the batch default is 2.
                if (nBatchDefault == 2)
                {
                    foreach (DataRow dr in dsBuffer.Tables[0].Rows)
                    {
                        // Rows that have no ItemModified value are skipped entirely.
                        if (dr["ItemModified"] != DBNull.Value)
                        {
                            // Value2Flg of "1" forces the copy to side 2 even when ItemModified is
                            // not 1.
                            if (Convert.ToInt16(dr["ItemModified"]) == 1 || dr["Value2Flg"].ToString() == "1")
                            {
                                sAttribute = dr["attribute2"].ToString();
                                sValue = dr["Value1"].ToString();
                                nItemNum = Convert.ToInt16(dr["item2"]);
                                nItemID = Convert.ToInt32(dr["item2ID"]);
                                sFunc = dr["Func2"].ToString();
                                nStart = Convert.ToInt16(dr["Start2"]);
                                nLen = Convert.ToInt16(dr["Len2"]);
                                // An index below 1 means the target item was never resolved, so no
                                // write is attempted.
                                if (nItemNum < 1)
                                {
                                    LogBoError(sValue, sAttribute);
                                    bRetVal = false;
                                }
                                else
                                {
                                    // SetDataBo passes back the SetValue result, and only a
                                    // negative result counts as a failure.
                                    if (SetDataBo(nItemNum, sAttribute, sValue, sFunc, nStart, nLen) < 0)
                                    {
                                        LogSetValueError(nItemID, sValue, sAttribute);
                                        bRetVal = false;
                                    }
                                }
                            }
                            else if (Convert.ToInt16(dr["ItemModified"]) == 2)
                            {
                                sAttribute = dr["attribute1"].ToString();
                                sValue = dr["Value2"].ToString();
                                nItemNum = Convert.ToInt16(dr["item1"]);
                                nItemID = Convert.ToInt32(dr["item1ID"]);
                                sFunc = dr["Func1"].ToString();
                                nStart = Convert.ToInt16(dr["Start1"]);
                                nLen = Convert.ToInt16(dr["Len1"]);
                                if (nItemNum < 1)
                                {
                                    LogBoError(sValue, sAttribute);
                                    bRetVal = false;
                                }
                                else
                                {
                                    if (SetDataBo(nItemNum, sAttribute, sValue, sFunc, nStart, nLen) < 0)
                                    {
                                        LogSetValueError(nItemID, sValue, sAttribute);
                                        bRetVal = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {

                foreach (DataRow dr in dsBuffer.Tables[0].Rows)
                {
                    // The DataRow indexer returns DBNull rather than null, so this test always
                    // passes. An unset Solution prints as an empty string, matches no branch, and
                    // the row is skipped.
                    if (dr["solution"] != null)
                    {
                        if (dr["solution"].ToString() == "0")
                        {
                            LogRuleInconsistency(dr["Name"].ToString(), dr["Description"].ToString(), dr["Status"].ToString());
                        }
                        else if (dr["solution"].ToString() == "1")
                        {
                            // Column names here differ in case from the schema; DataRow lookup
                            // falls back to a case-insensitive match, so they still resolve.
                            sAttribute = dr["attribute2"].ToString();
                            sValue = dr["Value1"].ToString();
                            nItemNum = Convert.ToInt16(dr["item2"]);
                            nItemID = Convert.ToInt32(dr["item2ID"]);
                            sFunc = dr["Func2"].ToString();
                            nStart = Convert.ToInt16(dr["Start2"]);
                            nLen = Convert.ToInt16(dr["Len2"]);
                            if (nItemNum < 1)
                            {
                                LogBoError(sValue, sAttribute);
                                bRetVal = false;
                            }
                            else
                            {
                                if (SetDataBo(nItemNum, sAttribute, sValue, sFunc, nStart, nLen) < 0)
                                {
                                    LogSetValueError(nItemID, sValue, sAttribute);
                                    bRetVal = false;
                                }
                            }
                        }
                        else if (dr["solution"].ToString() == "2")
                        {
                            sAttribute = dr["attribute1"].ToString();
                            sValue = dr["Value2"].ToString();
                            nItemNum = Convert.ToInt16(dr["item1"]);
                            nItemID = Convert.ToInt32(dr["item1ID"]);
                            sFunc = dr["Func1"].ToString();
                            nStart = Convert.ToInt16(dr["Start1"]);
                            nLen = Convert.ToInt16(dr["Len1"]);
                            if (nItemNum < 1)
                            {
                                LogBoError(sValue, sAttribute);
                                bRetVal = false;
                            }
                            else
                            {
                                if (SetDataBo(nItemNum, sAttribute, sValue, sFunc, nStart, nLen) < 0)
                                {
                                    LogSetValueError(nItemID, sValue, sAttribute);
                                    bRetVal = false;
                                }

                            }
                        }
                    }
                }
            }

            // Rows are cleared whether or not the writes succeeded.
            dsBuffer.Tables[0].Rows.Clear();
            return bRetVal;
        }

        /// <summary>
        /// convert data according to specificed function
        /// </summary>
        /// <param name="sFunc"></param>
        /// <param name="nStart"></param>
        /// <param name="nLen"></param>
        /// <param name="sNewValue"></param>
        /// <param name="sCurrentValue"></param>
        /// <returns>converted data</returns>
        private string ConvertDatabyFunc(string sFunc, int nStart, int nLen, string sNewValue, string sCurrentValue)
        {
            string sRetValue = "";
            string sTemp = "";

            // Function names are matched without regard to case, so "Upper" and "UPPER" behave the
            // same.
            switch (sFunc.ToLower())
            {
                case "substring":
                    // Start is 1-based, and a start below 1 leaves the current value unchanged.
                    if (nStart < 1)
                    {
                        return sCurrentValue;
                    }

                    // Pads with spaces so the value reaches nStart characters. For example, "AB"
                    // with start 5 becomes "AB" plus three spaces, which is 5 characters.
                    if (nStart > sCurrentValue.Length + 1)
                    {
                        sTemp = sTemp.PadRight(nStart - sCurrentValue.Length);
                        sCurrentValue = sCurrentValue + sTemp;
                    }

                    // If the replaced span ends before the last character, the tail is kept. For
                    // example, "ABCDEF" with start 2, length 3 and new value "xy" gives "A" + "xy"
                    // + "EF" = "AxyEF". Otherwise everything after the start is replaced, so "ABC"
                    // with start 2 and length 5 gives "A" plus the new value.
                    if (sCurrentValue.Length > nStart + nLen - 1)
                    {
                        sRetValue = sCurrentValue.Substring(0, nStart - 1) + sNewValue + sCurrentValue.Substring(nStart + nLen - 1);
                    }
                    else
                    {
                        sRetValue = sCurrentValue.Substring(0, nStart - 1) + sNewValue;
                    }

                    break;
                
				// The remaining functions act on the new value alone and ignore the current one.
				case "trim":
                    sRetValue = sNewValue.Trim();
                    break;
                case "lower":
                    sRetValue = sNewValue.ToLower();
                    break;
                case "upper":
                    sRetValue = sNewValue.ToUpper();
                    break;
                case "no spaces":
                    sRetValue = sNewValue.Trim();
                    sRetValue = sRetValue.Replace(" ", "");
                    break;
            }


            // A function name that matches no case returns an empty string.
            return sRetValue;
        }

        /// <summary>
        /// Writes one attribute of the business object at IndexBo and returns the SetValue result.
        /// A zero result queues the index in sBoCommit.
        /// </summary>
        private long SetDataBo(short IndexBo, string sAttribute, string sValue, string sFunc, int nStart, int nLen)
        {
            string sCurValue = "";
            long nResult = 0;

            // With no function, the value is written as it is, without reading the current value
            // first.
            if (sFunc == "")
            {
                nResult = Global.BoInterface.SetValue(sAttribute, sValue, IndexBo);
                if (nResult == 0)
                {
                    sBoCommit = sBoCommit + IndexBo + ",";
                }
            }
            else
            {
                // The current value is needed only for substring, which splices the new value into
                // it. A null current value is treated as empty.
                sCurValue = Global.BoInterface.GetValue(sAttribute, IndexBo);
                if (sCurValue == null)
                {
                    sCurValue = "";
                }

                sValue = ConvertDatabyFunc(sFunc, nStart, nLen, sValue, sCurValue);
                nResult = Global.BoInterface.SetValue(sAttribute, sValue, IndexBo);
                if (nResult == 0)
                {
                    sBoCommit = sBoCommit + IndexBo + ",";
                }

            }
            return nResult;
        }

        /// <summary>
        /// Commits each queued index in order and empties the list. For example, "3,5," commits 3,
        /// then 5, and leaves an empty string.
        /// </summary>
        private void CommitBoSolution()
        {
            long lIndex = 0;
            string sTemp;
            int nCommaPos;

            while (sBoCommit != "")
            {
                nCommaPos = sBoCommit.IndexOf(",");
                sTemp = "";
                // A leading comma, which means an empty entry, stops the loop and leaves the rest
                // of the list in place.
                if (nCommaPos == 0)
                {
                    return ;
                }
                sTemp = sBoCommit.Substring(0, nCommaPos);
                // Entries always end in a comma, so after the last one the remainder is empty and
                // the loop ends.
                if (sBoCommit.Length > nCommaPos)
                {
                    sBoCommit = sBoCommit.Substring(nCommaPos + 1);
                }
                else
                {
                    sBoCommit = "";
                }

                if (sTemp != "")
                {
                    // The indexes come from short values in SetDataBo, so Int16 parsing covers
                    // them.
                    lIndex = Convert.ToInt16(sTemp);
                    Global.BoInterface.CommitItem(lIndex);
                }
            }
        }
    }
}
