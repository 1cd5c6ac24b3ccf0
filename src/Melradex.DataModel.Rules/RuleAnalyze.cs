using System;
using System.Data;
using SPIExternalService;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Spi.Services.Basic;
using Melradex.DataModel.DataDictionary;
using Melradex.DataModel.EntitiesFramework;
using Melradex.DataModel.EntitiesFramework.Core;
using Melradex.Shared.DataConnection;
using Melradex.Shared.Log;
using Spi.Shared.SpiException;
using Spi.Services.Contracts.Query;
using SP.QueryEngine;

namespace Melradex.DataModel.Rules
{
    public class RuleAnalyze
    {
        private RuleBase RBase = new RuleBase();
        private CodeList RCode = new CodeList();
        private RuleBuffer RuleBufferResult = new RuleBuffer();
        private ItemService DDService = new ItemService();
        private double iTolerance;
        private bool bBatch;
        private bool bSystemRuleOnly;
        private long nBatchDefault;
        private string sAppPath = "";
        private long nSourceIndexBoCurrent;
        private RuleAnalyze.strBoItemRelation[] strRelation;
        private const string CustomValidation = "CustomValidation";
        private const string CustomCalculation = "CustomCalculation";

        public void SetBoCommitFlg(long iBo)
        {
            for (long i = 0; i < this.strRelation.Length; i++)
            {
                if (this.strRelation[i].BoIndex == iBo)
                {
                    this.strRelation[i].bCommit = true;
                    break;
                }
            }
        }

        public long GetItemIDbyIndexBo(long iBo)
        {
            for (long i = 0; i < this.strRelation.Length; i++)
            {
                if (this.strRelation[i].BoIndex != 0L)
                {
                    if (this.strRelation[i].BoIndex == iBo)
                    {
                        return this.strRelation[i].nItemId;
                    }
                }
            }
            return 0L;
        }
        public long GetBoIndex(long nItemCurr)
        {
            for (long i = 0; i < this.strRelation.Length; i++)
            {
                if (this.strRelation[i].BoIndex == 0L)
                {
                    return 0L;
                }
                if (this.strRelation[i].nItemId == nItemCurr)
                {
                    if (i == 0L)
                    {
                        return this.strRelation[i].BoIndex;
                    }
                    if (this.strRelation[i].BoIndex >=
                        nSourceIndexBoCurrent)
                        return this.strRelation[i].BoIndex;
                }
            }
            return 0L;
        }
        public void AddRelation(long nItemNew, long IndexNew, long lRelationId)
        {
            long num = 0L;
            for (long i = 0L; i < this.strRelation.Length; i++)
            {
                if (this.strRelation[i].BoIndex == 0L)
                {
                    num = i;
                    break;
                }
            }
            if (num >= this.strRelation.Length)
            {
                return;
            }
            this.strRelation[num].nItemId = nItemNew;
            this.strRelation[num].BoIndex = IndexNew;
            this.strRelation[num].relationId = lRelationId;
        }
        public void CreateRelation()
        {
            this.strRelation = new RuleAnalyze.strBoItemRelation[50];
        }
        public bool ViewRuleBuffer()
        {
            string sError = "";
            this.RuleBufferResult.RegistryItemServ = this.DDService;
            return this.RuleBufferResult.ViewBuffer(ref sError);
        }

        public void DBDisconnect()
        {
            this.DDService.CloseDD();
        }
        public long DbConnect(string sConnect)
        {
            SqlExecuter.Instance.Connect(sConnect);
            this.DDService.OpenDD();
            return 0L;
        }
        public long DbConnect(string Servername, string DataBase, string PassName, string LogName, long DataBaseType)
        {
            this.DDService.OpenDD();
            return 100L;
        }

        public void OpenRuleBuffer()
        {
            this.RuleBufferResult.OpenRuleBuffer();
        }
        public void BatchMode(bool bMode, long nDefault)
        {
            this.bBatch = bMode;
            if (this.bBatch)
            {
                this.nBatchDefault = nDefault;
            }
        }
        public void SystemRuleOnly(bool bMode)
        {
            this.bSystemRuleOnly = bMode;
        }
        public void Tolerance(float iVar)
        {
            this.iTolerance = (double)iVar;
        }

        public long OpenRuleBase(ref string sError)
        {
            long num = this.RBase.RetrieveRuleBase(ref sError);
            if (Environment.CurrentDirectory != null)
            {
                this.sAppPath = Environment.CurrentDirectory;
                if (this.sAppPath.Trim() == "")
                {
                    this.sAppPath = "";
                }
            }
            if (num < 0L)
            {
                return Convert.ToInt32(num);
            }
            this.DDService.GetDDItemList();
            return Convert.ToInt32(num);
        }

        public string CheckGUIRule(string sItemName)
        {
            long itemIdbyName = 0L;
            string text = "";
            this.CreateRelation();
            itemIdbyName = this.DDService.GetItemIdbyName(sItemName);
            if (itemIdbyName < 1L)
            {
                return "";
            }
            this.RCode.Initialization();
            this.DDService.DsAttributeList.Clear();
            string sFilter = "Rule_Type = 1 and Enable_flg = 'Y' and Item1_ID = " + itemIdbyName.ToString();
            if (this.bSystemRuleOnly)
            {
                sFilter += " and Rule_Level = 1";
            }
            this.AddRelation(itemIdbyName, 1L, 0L);
            DataRow[] rows = this.RBase.GetRuleData.Tables[0].Select(sFilter);
            long num = (long)rows.Length;
            if (num == 0L)
            {
                return "";
            }
            this.ActualRuleList(rows, itemIdbyName, 0L, false, false, ref text);
            return text;
        }
        public long CheckRule(long nRuleType, string sItemName, bool bPropertyChanged, long ItemIndex)
        {
            long itemIdbyName = 0L;
            this.CreateRelation();
            itemIdbyName = this.DDService.GetItemIdbyName(sItemName);
            if (itemIdbyName < 1L)
            {
                return -1L;
            }
            return this.CheckRules(nRuleType, itemIdbyName, 0L, bPropertyChanged, ItemIndex);
        }
        //return value:
        //0,  no error in rule checking, or passed checking
        //+,  warning, can be changed to + or 0
        //-,  errors, cannot be updated to database
        //1 - normal  2-Low  3-high 4-out of ramge
        public long CheckRules(long nRuleType, long nTargetItemID, long nSourceItemID, bool bPropertyChanged, long ItemIndex)
        {
            long num = 0L;
            bool flag = false;
            bool flag2 = false;
            string text = "";

            string text2 = "";
            this.RCode.Initialization();
            this.DDService.DsAttributeList.Clear();
            this.RuleBufferResult.GetBatchMode = this.bBatch;
            this.RuleBufferResult.GetBatchdefault = this.nBatchDefault;
            if (nSourceItemID > 0L)
            {
                flag = true;
            }
            if (flag)
            {
                text = "Rule_Type = 0 and Enable_flg = 'Y' And (Item1_ID = " + nTargetItemID.ToString() + " or Item2_ID = " + nTargetItemID.ToString() + ") and (Item2_ID = " + nSourceItemID.ToString() + " or Item1_ID = " + nSourceItemID.ToString() + ")";
            }
            else
            {
                text = "Rule_Type = 0 and Enable_flg = 'Y' and  ((Item1_ID = " + nTargetItemID.ToString() + " ) or ( Item2_ID = " + nTargetItemID.ToString() + "))";
            }
            if (this.bSystemRuleOnly)
            {
                text += " and Rule_Level = 1";

            }
            DataSet dataSet;
            dataSet = this.RBase.GetEnabledRuleData;

            RuleAnalyze.strBoItemRelation strBoItemRelation = default(RuleAnalyze.strBoItemRelation);
            DataRow[] array = dataSet.Tables[0].Select(text);
            if (array.Length == 0 & flag)
            {
                return 0L;
            }
            if (nRuleType == 3L)
            {
                string filterExpression = "";
                DataSet dataSet2 = new DataSet();
                dataSet2 = this.RBase.GetRuleCondition;

                for (int i = 0; i < array.Length; i++)
                {
                    filterExpression = array[i]["rule_id"].ToString();
                    if (dataSet2.Tables[0].Select("compare_oper = 16 and rule_id = " + filterExpression).Length == 0)
                    {
                        text = text + " and rule_id <> " + filterExpression;
                    }
                }
                array = dataSet.Tables[0].Select(text);
                if (array.Length == 0)
                {
                    return 0L;
                }
            }
            if (nRuleType == 0L || nRuleType == 3L)
            {
                flag2 = true;
                nRuleType = 0L;
            }
            else if (!flag2)
            {
                bPropertyChanged = true;
            }
            this.AddRelation(nTargetItemID, ItemIndex, 0L);
            num = this.ActualRuleList(array, nTargetItemID, nSourceItemID, bPropertyChanged, flag2, ref text2);
            if (num >= 0L)
            {
                try
                {
                    strBoItemRelation.BoIndex = 0L;
                    strBoItemRelation.nItemId = 0L;
                    for (long index = 0L; index < this.strRelation.Length; index += 1L)
                    {
                        if (this.strRelation[index].bCommit)
                        {
                            this.strRelation[index].bCommit = false;
                            if (strBoItemRelation.BoIndex > 0L && index > 0L)
                            {
                                strBoItemRelation = this.strRelation[index - 1L];
                            }
                            else if (!this.strRelation[index].bCommit && strBoItemRelation.nItemId == this.strRelation[index].nItemId && strBoItemRelation.BoIndex == this.strRelation[index].BoIndex)
                            {
                                continue;
                            }
                            if (this.strRelation[index].relationId > 0L && this.strRelation[index].BoIndex > 0L)
                            {
                                RuleAnalyze.strBoItemRelation[] savedRelation = this.strRelation;
                                Global.BoInterface.CommitItem(this.strRelation[index].BoIndex);
                                this.strRelation = savedRelation;
                            }
                            if (this.strRelation == null)
                            {
                                return num;
                            }
                        }
                        strBoItemRelation = this.strRelation[index];
                    }
                }
                catch
                {
                    num = -1L;
                }
            }
            return num;
        }
        public long ActualRuleList(DataRow[] ActualRules, long nTargetItemID, long nSourceItemID, bool bPropertyChanged, bool bRuleTypeConsistency, ref string SList)
        {
            bool flag = false;
            long num = 0L;
            long result = 0L;
            string text = "";
            string text2 = "";
            bool flag2 = false;
            long num2 = 0L;
            long num3 = 0L;
            string text3 = "";
            long num4 = 0L;
            DataSet dataSet = new DataSet();
            long nCallerSourceItemID = nSourceItemID;
            try
            {
                dataSet = this.RBase.GetRuleCondition;

                foreach (DataRow dataRow in ActualRules)
                {
                    DataRow[] rCond;
                    flag = false;
                    flag2 = false;
                    num2 = 0L;
                    num3 = 0L;
                    text = dataRow["rule_id"].ToString();
                    text2 = dataRow["rule_name"].ToString();
                    nSourceItemID = nCallerSourceItemID;
                    if (nSourceItemID > 0L)
                    {
                        num2 = 1L;
                        num3 = 2L;
                        this.AddRelation(nSourceItemID, 2L, 0L);
                    }

                    else 
                    {
                        try
                        {
                            num4 = Convert.ToInt32(dataRow["relation_id"]);
                            if (num4 > 0L)
                            {
                                for (int z1 = 0; z1 < this.strRelation.Length; z1 += 1)
                                {
                                    if ((long)this.strRelation[z1].relationId == num4)
                                    {
                                        nSourceItemID = this.strRelation[z1].nItemId;
                                        num3 = (long)this.strRelation[z1].BoIndex;
                                        flag = true;
                                        num2 = 0L;
                                        for (int i = z1; i < this.strRelation.Length; i++)
                                        {
                                            if (strRelation[i].relationId != num4)
                                                break;
                                            num2++;
                                        }
                                        break;
                                    }
                                }
                                if (!flag && this.strRelation.Length >= 0)
                                {
                                   Global.BoInterface.ReteriveRelatedItems(num4, ref num3, ref num2, this.strRelation[0].BoIndex);
                                    if (num3 <= 0L)
                                    {
                                        continue;
                                    }
                                    long num5 = 0L;
                                    text3 = Global.BoInterface.ItemType(num3);
                                    nSourceItemID = this.DDService.GetItemIdbyName(text3);
                                    if (nSourceItemID == nTargetItemID)
                                    {
                                        nSourceItemID = nSourceItemID * -1L;
                                    }
                                    for (long num6 = num3; num6 <= num2 + num3 - 1L; num6 += 1L)
                                    {
                                        this.AddRelation(nSourceItemID, num6, num4);
                                    }
                                    num2 -= num5;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    if (num2 == 0L)
                    {
                        num2 = 1L;
                    }
                    this.nSourceIndexBoCurrent = num3-1;
                    for (long num7 = 1L; num7 <= num2; num7 += 1L)
                    {
                        this.nSourceIndexBoCurrent+=1;
                        rCond = dataSet.Tables[0].Select("condition_type = 'F' and rule_id = " + text);
                        flag2 = false;
                        if (rCond.Length == 0)
                        {
                            flag2 = true;
                        }
                        else if (this.CheckFilter(rCond, Convert.ToInt16(num4), ref bPropertyChanged))
                        {
                            flag2 = true;
                        }
                        if (flag2)
                        {
                            rCond = dataSet.Tables[0].Select("condition_type = 'C' and rule_id = " + text);
                            if (rCond.Length != 0)
                            {

                                num = this.CheckConsistency(Convert.ToInt32(text), text2, rCond, bPropertyChanged, bRuleTypeConsistency, ref SList);
                                if (result < num)
                                {
                                    result = num;
                                }
                                if (num > 2L)
                                {
                                    return num;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                result = -1L;
            }
            return result;
        }
        public long GetSourceBo(DataRow row, long nTargetID, long nSourceID)
        {
            try
            {
                long num = 0L;
                long num2 = 0L;
                string text = "";
                long num3 = 0L;
                long result = 0L;
                num = Convert.ToInt32(row["item1_id"].ToString());
               
                num2 = Convert.ToInt32(row["item2_id"].ToString());
                if (nSourceID == 0L)
                {
                    if (nTargetID == num)
                    {
                        nSourceID = num2;
                    }
                    else
                    {
                        nSourceID = num;
                    }
                }
                if (nSourceID < 1L && row["standalone_flg"].ToString() != "Y")
                {
                    return -1L;
                }
                if (nSourceID < 1L && row["standalone_flg"].ToString() == "Y")
                {
                    return 0L;
                }
                if (nSourceID > 0L)
                {
                    text = this.DDService.GetItemName2(nSourceID);
                    if (text == "")
                    {
                        return -1L;
                    }
                    num3 = Convert.ToInt16(Global.BoInterface.CreateBo(text));
                    
                    if (num3 > 0L)
                    {
                        this.AddRelation(nSourceID, num3, 0L);
                    }

                    result = Convert.ToInt16(num3);
                }
                return result;
            }
            catch (InvalidCastException)
            {
                return -1L;
            }
        }
        public bool ReadConsistencyRow(DataRow Row, ref string sValue1, ref string sValue2, ref string sOperator, ref string sLogical, ref string sStatus, ref string sCopy, ref bool bValue2, ref string sDesc, ref bool bModified1, ref bool bModified2, ref string sAttribute1, ref string sAttribute2, ref long indexBo1, ref long indexBo2, ref string sOperand1, ref string sOperand2, ref string sFunc1, ref string sFunc2, ref long nStart1, ref long nLen1, ref long nStart2, ref long nLen2, ref long nAttribute1ID, ref long nAttribute2ID)
        {
            string str = "";
            string text = "";
            string text2 = "";
            long num = 0L;
            long num2 = 0L;
            long num3 = 0L;
            long num4 = 0L;
            long num5 = 0L;

            string text3 = "";
            string text4 = "";
            bool flag = false;
            bool flag2 = false;
            long num6 = 0L;
            string text5 = "";
            string text6 = "";
            try
            {
                sFunc1 = "";
                sFunc2 = "";
                nStart1 = 0L;
                nLen1 = 0L;
                nStart2 = 0L;
                nLen2 = 0L;
                num4 = Convert.ToInt32(Row["copy_oper"]);
                sCopy = this.RCode.CopyOperString(num4);
                num = Convert.ToInt32(Row["item1_id"]);
                nAttribute1ID = Convert.ToInt32(Row["attribute1_id"]);
                nStart1 = Convert.ToInt32(Row["start1"]);
                nLen1 = Convert.ToInt32(Row["len1"]);
                sFunc1 = Row["func1"].ToString().Trim();
                num2 = Convert.ToInt32(Row["item2_id"]);
                nAttribute2ID = Convert.ToInt32(Row["attribute2_id"]);
                sFunc2 = Row["func2"].ToString().Trim();

                nStart2 = Convert.ToInt32(Row["start2"]);
                nLen2 = Convert.ToInt32(Row["len2"]);
                num3 = Convert.ToInt32(Row["logical_oper"].ToString());
                if (num3 > 0L)
                {
                    sLogical = this.RCode.LogicalOperString(num3);
                }
                str = Row["property_value"].ToString().Trim();
                num5 = Convert.ToInt32(Row["compare_oper"]);
                sOperator = this.RCode.CompareOperString(num5);

                num5 = Convert.ToInt32(Row["rule_status"]);
                sStatus = this.RCode.StatusString(num5);
                if (num4 == 0L || (nAttribute2ID > 0L && nAttribute1ID != nAttribute2ID))
                {
                    flag2 = true;
                }
                if (num == 0L)
                {
                    return false;
                }
                if (GetItemdata(num, nAttribute1ID, sFunc1, nStart1, nLen1, ref sValue1, ref bModified1, ref sAttribute1, ref indexBo1, flag2) != 0L)
                {
                    return false;
                }                sValue1 = sValue1.Trim();
                if (num2 != 0L && nAttribute2ID > 0L)
                {
                    if (GetItemdata(num2, nAttribute2ID, sFunc2, nStart2, nLen2, ref sValue2, ref bModified2, ref sAttribute2, ref indexBo2, flag2) != 0L)
                    {
                        return false;
                    }
                    sValue2 = sValue2.Trim();
                    bValue2 = true;
                }
                if (str.Trim() != "" && !bValue2)
                {
                    sValue2 = str.Trim();
                    if (flag2)
                    {
                        text6 = this.DDService.GetEnumText(nAttribute1ID, sValue2);
                        if (text6 != "-1")
                        {
                            sValue2 = text6;
                        }
                        else if (this.DDService.IsLookupAttributeID(Convert.ToInt32(nAttribute1ID)))
                        {
                            if (sOperator != this.RCode.m_Compare_Like && IsNumber(sValue2))
                            {
                                text6 = GetSupportName(nAttribute1ID, sValue2);
                            }
                            else
                            {
                                text6 = sValue2;
                            }
                            if (text6 != "-1")
                            {
                                sValue2 = text6;
                            }
                        }
                    }
                    if (sFunc2 != "")
                    {
                        this.RunFormula(sFunc2, nStart2, nLen2, ref sValue2);
                    }
                    bValue2 = true;
                    flag = true;
                }
                sOperand1 = this.DDService.GetItemName2(Convert.ToInt32(num));
                if (num2 > 0L)
                {
                    sOperand2 = this.DDService.GetItemName2(Convert.ToInt32(num2));
                }
                num6 = this.GetBoIndex(num);
                if (num6 > 0L)
                {
                    text3 = Global.BoInterface.ItemTagValue(num6);
                }
                if (text3 == null)
                {
                    text3 = "";
                }
                if (num2 > 0L)
                {
                    num6 = this.GetBoIndex(num2);
                    if (num6 > 0L)
                    {
                        text4 = Global.BoInterface.ItemTagValue(num6);
                    }
                    if (text4 == null)
                    {
                        text4 = "";
                    }
                }
                text5 = sValue1;
                if (this.DDService.IsLookupAttribute(sAttribute1) && this.GetLookupData(nAttribute1ID, sFunc1, nStart1, nLen1, ref text5) == -1L)
                {
                    text5 = sValue1;
                }
                if (sFunc1 == "")
                {
                    sDesc = sOperand1 + "(" + text3.Trim() + ")." + sAttribute1 + "(" + text5 + ") " + sOperator + " ";
                }
                else
                {
                    text = "(" + sFunc1;
                    if (nStart1 > 0L)
                    {
                        text = text + " " + nStart1.ToString();
                    }
                    if (nLen1 > 0L)
                    {
                        text = text + "," + nLen1.ToString();
                    }
                    text += ")";
                    sDesc = sOperand1 + "(" + text3.Trim() + ")." + text + sAttribute1 + "(" + text5 + ") " + sOperator + " ";
                }
                if (bValue2)
                {
                    if (flag)
                    {
                        text5 = sValue2;
                        if (this.DDService.IsLookupAttribute(sAttribute1) && this.GetLookupData(nAttribute1ID, sFunc2, nStart2, nLen2, ref text5) == -1L)
                        {
                            text5 = sValue2;
                        }
                        sDesc += text5;
                    }
                    else
                    {
                        text5 = sValue2;
                        if (this.DDService.IsLookupAttribute(sAttribute2) && this.GetLookupData(nAttribute2ID, sFunc2, nStart2, nLen2, ref text5) == -1L)
                        {
                            text5 = sValue2;
                        }
                        if (sFunc2 == "")
                        {
                            sDesc = sDesc + sOperand2 + "(" + text4 + ")." + sAttribute2 + "(" + text5 + ")";
                        }
                        else
                        {
                            text2 = "(" + sFunc2;
                            if (nStart2 > 0L)
                            {
                                text2 = text2 + " " + nStart2.ToString();
                            }
                            if (nLen2 > 0L)
                            {
                                text2 = text2 + "," + nLen2.ToString();
                            }
                            text2 += ")";
                            sDesc = sDesc + sOperand2 + "(" + text4 + ")." + text2 + sAttribute2 + "(" + text5 + ")";
                        }
                    }
                }
            }
            catch
            {
               
                return false;
            }
            return true;
        }
        public long TestUniqueness(string sTable, string sUniqueField, string sFieldValue, string sFieldType, string sUniqueCond, string sStatus, ref string sError)
        {
            long result = 0L;
            if (!string.IsNullOrEmpty(sFieldValue))
            {
                string text = "";
                DataSet dataSet = null;
                text = "select count(" + sUniqueField + ") from " + sTable + " where " + sUniqueField + " = ";
                if (sFieldType == "string")
                {
                    text = text + "'" + sFieldValue.Replace("'", "''") + "'";
                }
                else
                {
                    text += ToSqlLiteral(sFieldValue);
                }
                if (sUniqueCond.Trim() != "")
                {
                    text += sUniqueCond;
                }
                dataSet = this.RBase.GetDataFromSql(text, ref sError);
                if (dataSet == null || sError != "" || (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count < 1))
                {
                    result = this.RCode.StatusEnum(sStatus);
                }
                else if (Convert.ToInt16(dataSet.Tables[0].Rows[0][0]) == 0)
                {
                    result = 0L;
                }
                else
                {
                    result = this.RCode.StatusEnum(sStatus);
                }
            }
            return result;
        }

        public bool GetLookupIDAttribute(ref string sCurrentAttr)
        {
            bool blnRes = false;
            if (sCurrentAttr.Contains("@"))
            {
                blnRes = true;
                sCurrentAttr = sCurrentAttr.Substring(1);
            }
            return blnRes;
        }

        public long CheckConsistency(long nRuleId, string sRuleName, DataRow[] rConsys, bool bPropertyChanged, bool bRuleTypeConsistency, ref string sPropertyList)
        {
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            string text = "";
            string str = "";
            string text2 = "";
            string text3 = "";
            string str2 = "";
            string text4 = "";
            string text5 = "";
            string text6 = "";
            long num = 0L;
            string text7 = "";
            string text9 = "";
            string text8 = "";
            string text10 = "";
            string text11 = "";
            string text12 = "";
            string text13 = "";
            long attributeFieldId = 0L;
            long num2 = 0L;
            bool flag4 = false;
            bool flag5 = false;
            bool flag6 = false;
            bool flag7 = false;
            bool flag8 = false;
            bool flag9 = false;
            string text14 = "";
            string text15 = "";
            string text16 = "";
            string text17 = "";
            string text18 = "";
            string text19 = "";
            string text20 = "";
            string text21 = "";
            string text22 = "";
            string text23 = "";
            string text24 = "";
            long nStart1 = 0L;
            long nLen1 = 0L;
            long nStart2 = 0L;
            long nLen2 = 0L;
            long nAttribute1ID = 0L;
            long nAttribute2ID = 0L;
            long nCopyResult = 0L;
            string text26 = "";
            foreach (DataRow dataRow in rConsys)
            {
                text5 = "";
                text6 = "";
                str2 = "";
                text = "";
                flag2 = false;
                text4 = "";
                text2 = "";
                str = "";
                flag4 = false;
                flag5 = false;
                text9 = "";
                text10 = "";
                attributeFieldId = 0L;
                num2 = 0L;
                text22 = "";
                text23 = "";
                nStart1 = 0L;
                nLen1 = 0L;
                nStart2 = 0L;
                nLen2 = 0L;
                text7 = "";
                text8 = "";
                nAttribute1ID = 0L;
                nAttribute2ID = 0L;
                text26 = "-999";
                flag3 = ReadConsistencyRow(dataRow, ref text5, ref text6, ref str2, ref text, ref text2, ref str, ref flag2, ref text4, ref flag4, ref flag5, ref text9, ref text10, ref attributeFieldId, ref num2, ref text19, ref text20, ref text22, ref text23, ref nStart1, ref nLen1, ref nStart2, ref nLen2, ref nAttribute1ID, ref nAttribute2ID);
                if (flag3)
                {
                    if (text2 == this.RCode.m_Status_Error)
                    {
                        bPropertyChanged = false;
                    }
                    if (!(bPropertyChanged) || flag4 || flag5 || !(str2 != this.RCode.m_Compare_Uniqueness) || !(str2 != this.RCode.m_Compare_ExValidation) || !(str2 != this.RCode.m_Compare_ExCalculation))
                    {
                        if (text9.Substring(0, 1) == "@")
                        {
                            text7 = "string";
                        }
                        else
                        {
                            text7 = this.DDService.GetDataTypebyAttribute(text9);
                        }
                        if (text7 == "")
                        {
                            text7 = this.DDService.GetTypeName(Global.BoInterface.getFieldType(text9, attributeFieldId));
                        }

                        if (str2 == this.RCode.m_Compare_List)
                        {
                            string sql = "";
                            string sText = "";
                            string str9 = "";
                            string text27 = "";
                            sql = this.DDService.GetReferenceSql(nAttribute2ID);
                            if (sql.ToLower().Contains("select name from udt_support"))
                            {
                                int startIndex = 0;
                                str9 = sql.ToLower();
                                str9 = str9.Replace("select name from ", "");
                                startIndex = str9.IndexOf(" where ");
                                sText = str9.Substring(0, startIndex);
                                text27 = str9.Substring(startIndex + 7);
                                startIndex = text27.IndexOf("=");
                                text27 = text27.Substring(0, startIndex).Trim();
                                sql = "select " + text27 + " from " + sText + " where name = ?";
                            }
                            else
                            {
                                sql = sql.ToLower();
                                sText = sql.Substring(7, sql.IndexOf(" from") - 7);
                                text27 = sql.Substring(sql.IndexOf(" where ") + 7);
                                if (text27.IndexOf("(") > 0 && text27.IndexOf(")") > 0)
                                {
                                    if (text27.Contains("upper"))
                                    {
                                        text5 = text5.ToUpper();
                                    }
                                    else if (text27.Contains("lower"))
                                    {
                                        text5 = text5.ToLower();
                                    }
                                    text27 = text27.Substring(text27.IndexOf("(") + 1);
                                    text27 = text27.Substring(0, text27.IndexOf(")"));
                                }
                                else
                                {
                                    text27 = text27.Substring(0, text27.IndexOf("="));
                                }
                                if (!sText.Contains("id") && text27.Contains("id"))
                                {
                                    sql = sql.Replace(sText, sText + "*");
                                    sql = sql.Replace(text27, sText);
                                    sql = sql.Replace(sText + "*", text27);
                                }
                            }
                            if ((sql ?? "") != "")
                            {
                                if (text5.Trim() == "")
                                {
                                    str9 = sql.Substring(sql.IndexOf(" where ") + 7);
                                    sql = sql.Replace(str9, "rtrim(" + str9);
                                    sql = sql.Replace("=", ")=");
                                    str9 = str9.Substring(0, str9.IndexOf("=") - 1);
                                    if (str9.Contains("(") && str9.Contains(")"))
                                    {
                                        str9 = str9.Substring(str9.IndexOf("(") + 1);
                                        str9 = str9.Substring(0, str9.IndexOf(")"));
                                    }
                                    if (SqlExecuter.Instance.ConnectionInfo.DBMS == DatabaseType.Postgres || SqlExecuter.Instance.ConnectionInfo.DBMS == DatabaseType.Oracle)
                                    {
                                        sql = sql.Replace("= ?", " || 'A' = 'A' or " + str9 + " is null");
                                    }
                                    else
                                    {
                                        sql = sql.Replace("= ?", " + 'A' = 'A' or " + str9 + " is null");
                                    }
                                }
                                else
                                {
                                    sql = sql.Replace("= ?", "= '" + text5.Replace("'", "''") + "'");
                                }
                                DataSet dsData = RBase.GetDataFromSql(sql, ref text24);
                                if (dsData.Tables.Count > 0 && dsData.Tables[0].Rows.Count > 0)
                                {
                                    text26 = dsData.Tables[0].Rows[0][0].ToString();
                                }

                            }

                            if (text26 == "-999")
                            {

                                num = this.RCode.StatusEnum(text2);
                                if (num > 1L)
                                {
                                    this.WriteBufferRow(nRuleId, sRuleName, text4, num, text2, str2, flag2, text9, text10, attributeFieldId, num2, text5, text6, flag4, flag5, text22, nStart1, nLen1, text23, nStart2, nLen2);
                                    if (num > 2L)
                                    {
                                        return num;
                                    }
                                   if (num == 2L)
                                   {
                                        continue;
                                    }
                                }
                            }
                        }
                        if (str2 == this.RCode.m_Compare_Uniqueness)
                        {
                            if (!(text19 != text20))
                            {
                                if (flag9 && text17 != "")
                                {
                                    if (text17 != text9 || text16 != this.DDService.GetTableNameforItem(text19))
                                    {
                                        flag9 = false;
                                        if (flag7 | flag8)
                                        {
                                            text24 = "";
                                            num = this.TestUniqueness(text16, text17, text18, text14, text15, text11, ref text24);
                                            if (text24 != "")
                                            {
                                                text12 = text12 + " " + text24;
                                            }
                                        }
                                        else
                                        {
                                            num = 0L;
                                        }
                                        text15 = "";
                                        text14 = "";
                                        text17 = "";
                                        text16 = "";
                                        text18 = "";
                                        flag8 = false;
                                        flag7 = false;
                                        if (num == 3L)
                                        {

                                            this.WriteBufferRow(nRuleId, sRuleName, text12, num, text11, this.RCode.m_Compare_Uniqueness, flag2, text9, text10, attributeFieldId, num2, text5, text6, flag4, flag5, text22, nStart1, nLen1, text23, nStart2, nLen2);
                                            return num;
                                        }
                                    }
                                }
                                flag9 = true;
                                text16 = this.DDService.GetAttrDataByName(text19, text9, "BASETABLE", false);
                                text11 = text2;
                                text14 = text7;
                                text17 = text9;
                                text18 = text5;
                                flag7 = flag4;

                                text17 = text9;

                                if (GetLookupIDAttribute(ref text17))
                                {
                                    text14 = Global.BoInterface.getFieldType(text17, attributeFieldId);
                                    if (this.DDService.GetTypeName(text14) == "integer")
                                    {
                                        text18 = Convert.ToString(Global.BoInterface.GetValueNumber(text17, attributeFieldId));
                                    }
                                    else
                                    {
                                        text18 = Global.BoInterface.GetValue(text17, attributeFieldId);
                                    }
                                    flag7 = Global.BoInterface.IsModified(text17, attributeFieldId);
                                }

                                text12 = text4;
                                if (!(flag8))
                                {
                                    flag8 = flag5;
                                }
                                if (text10.Trim() != "")
                                {
                                    if (text10.Substring(0, 1) == "@")
                                    {
                                        text8 = "string";
                                    }
                                    else
                                    {
                                        text8 = this.DDService.GetDataTypebyAttribute(text10);
                                    }
                                    if (text8 == "")
                                    {
                                        text8 = this.DDService.GetTypeName(Global.BoInterface.getFieldType(text10, num2));
                                    }
                                }
                                text13 = text8;
                                text3 = text6;
                                text21 = text10;
                                if (!(text10 == "") && GetLookupIDAttribute(ref text21))
                                {
                                    text13 = this.DDService.GetTypeName(Global.BoInterface.getFieldType(text21, num2));
                                    if (this.DDService.GetTypeName(text13) == "integer")
                                    {
                                        text3 = Convert.ToString(Global.BoInterface.GetValueNumber(text21, num2));
                                    }
                                    else
                                    {
                                        text3 = Global.BoInterface.GetValue(text21, num2);
                                    }
                                    flag6 = Global.BoInterface.IsModified(text21, num2);
                                    if (!(flag8))
                                    {
                                        flag8 = flag6;
                                    }
                                }
                                if (text13 == "string")
                                {
                                    text15 = text15 + " and " + text21 + " = '" + (text3 ?? "").Replace("'", "''") + "'";
                                }
                                else
                                {
                                    text15 = text15 + " and " + text21 + " = " + ToSqlLiteral(text3);
                                }
                            }
                        }
                        else
                        {
                            if (str2 != this.RCode.m_Compare_Uniqueness & flag9)
                            {
                                flag9 = false;
                                if (flag7 | flag8)
                                {
                                    text24 = "";
                                    num = this.TestUniqueness(text16, text17, text18, text14, text15, text11, ref text24);
                                    if (text24 != "")
                                    {
                                        text12 = text12 + " " + text24;
                                    }
                                }
                                else
                                {
                                    num = 0L;
                                }
                                text15 = "";
                                text14 = "";
                                text17 = "";
                                text16 = "";
                                text18 = "";
                                flag8 = false;
                                flag7 = false;
                                if (num == 3L)
                                {
                                    this.WriteBufferRow(nRuleId, sRuleName, text12, num, text11, this.RCode.m_Compare_Uniqueness, flag2, text9, text10, attributeFieldId, num2, text5, text6, flag4, flag5, text22, nStart1, nLen1, text23, nStart2, nLen2);
                                    return num;
                                }
                            }
                            try
                            {
                                if (str2 == this.RCode.m_Compare_ExValidation || str2 == this.RCode.m_Compare_ExCalculation)
                                {
                                    if (text6 != null)
                                    {
                                        InvokeAssembly invokeAssembly = new InvokeAssembly();
                                        string text28 = text6.Substring(0, text6.IndexOf("."));
                                        string methodName = text6.Substring(text6.IndexOf(".") + 1);
                                        string pluginArguments = "";
                                        string serviceData = "";
                                        string attributeNameArray = "";
                                        string attributeValueArray = "";
                                        string attributeModifiedArray = "";
                                        string text29 = "";
                                        string primaryValue = "";
                                        string text30 = "";
                                        string primaryAttributeName = "";
                                        long num3 = 0L;
                                        CalcReturnInfo calcReturnInfo;
                                        ParmInfo parmInfo = default(ParmInfo);
                                        if (this.sAppPath != "")
                                        {
                                            Environment.CurrentDirectory = this.sAppPath;
                                        }
                                        if (invokeAssembly.GetPluginAssembly(text28) == null)
                                        {
                                            invokeAssembly.FindPlugins(Environment.CurrentDirectory, text28);
                                        }
                                        if (invokeAssembly.ErrorCode < 0 || invokeAssembly._Plugins.Count == 0)
                                        {
                                            num = this.RCode.StatusEnum(text2);
                                            if (num > 0L)
                                            {
                                                if (num2 > 0L)
                                                {
                                                    flag2 = false;
                                                }
                                                else
                                                {
                                                    flag2 = true;
                                                }
                                                text30 = "Custom Assembly failed. Cannot find Plugin '" + text28 + "' in " + Environment.CurrentDirectory;
                                                this.WriteBufferRow(nRuleId, sRuleName, text30, num, text2, str2, flag2, text9, text10, attributeFieldId, num2, text5, text6, flag4, flag5, text22, nStart1, nLen1, text23, nStart2, nLen2);
                                            }
                                            invokeAssembly = null;
                                            return num;
                                        }
                                        else
                                        {
                                            
                                            primaryValue = Convert.ToString(Global.BoInterface.GetValueNumber("UNIT_ID", attributeFieldId));
                                            serviceData = Global.BoInterface.ItemType(attributeFieldId);
                                            if (primaryValue == null)
                                            {
                                                primaryValue = "0";
                                            }
                                            primaryAttributeName = Global.BoInterface.PrimaryColumn3(attributeFieldId);
                                            if (primaryAttributeName == "" || primaryAttributeName.ToUpper() == "E_FAIL")
                                            {
                                                primaryAttributeName = Global.BoInterface.PrimaryColumn2(attributeFieldId);
                                                if (primaryAttributeName == "" || primaryAttributeName.ToUpper() == "E_FAIL")
                                                {
                                                    primaryAttributeName = Global.BoInterface.PrimaryColumn1(attributeFieldId);
                                                }
                                            }
                                            if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(primaryAttributeName, attributeFieldId)) == "integer")
                                            {
                                                text29 = Convert.ToString(Global.BoInterface.GetValueNumber(primaryAttributeName, attributeFieldId));
                                            }
                                            else
                                            {
                                                text29 = Global.BoInterface.GetValue(primaryAttributeName, attributeFieldId);
                                            }

                                            pluginArguments = text9.ToUpper() + "!" + text5 + "!" + Convert.ToString(flag4) + "!" + serviceData + "!" + primaryAttributeName + "!" + text29 + "!" + primaryValue;
                                            
                                            if (str2 == this.RCode.m_Compare_ExValidation)
                                            {
                                                invokeAssembly.InvokeAssemble(text28, methodName, CustomValidation, pluginArguments, parmInfo);

                                                if (invokeAssembly.ErrorCode < 0)
                                                {
                                                    text30 = "Custom Validation failed. " + invokeAssembly.ErrorText;
                                                }
                                            }
                                            else if (str2 == this.RCode.m_Compare_ExCalculation && !flag)
                                            {
                                                foreach (DataRow dataRow2 in rConsys)
                                                {
                                                    if (this.RCode.CompareOperString(Convert.ToInt32(dataRow2["compare_oper"])) == this.RCode.m_Compare_ExCalculation)
                                                    {
                                                        flag3 = this.ReadConsistencyRow(dataRow2, ref text5, ref text6, ref str2, ref text, ref text2, ref str, ref flag2, ref text4, ref flag4, ref flag5, ref text9, ref text10, ref attributeFieldId, ref num2, ref text19, ref text20, ref text22, ref text23, ref nStart1, ref nLen1, ref nStart2, ref nLen2, ref nAttribute1ID, ref nAttribute2ID);
                                                        if (flag3)
                                                        {
                                                            attributeNameArray = attributeNameArray + text9 + "!";
                                                            attributeValueArray = attributeValueArray + text5 + "!";
                                                            attributeModifiedArray = attributeModifiedArray + Convert.ToString(flag4) + "!";
                                                            num3 += 1L;
                                                        }
                                                    }
                                                }
                                                if (serviceData.ToLower() == "terminalstrip")
                                                {
                                                    attributeValueArray = attributeValueArray + Global.BoInterface.GetValue("panel_id", attributeFieldId) + "!";
                                                    attributeModifiedArray = attributeModifiedArray + Convert.ToString(Global.BoInterface.IsModified("panel_id", attributeFieldId)) + "!";
                                                    attributeValueArray = attributeValueArray + Global.BoInterface.GetValue("rack_id", attributeFieldId) + "!";
                                                    attributeModifiedArray = attributeModifiedArray + Convert.ToString(Global.BoInterface.IsModified("rack_id", attributeFieldId)) + "!";
                                                    attributeValueArray = attributeValueArray + Global.BoInterface.GetValue("position", attributeFieldId) + "!";
                                                    attributeModifiedArray = attributeModifiedArray + Convert.ToString(Global.BoInterface.IsModified("position", attributeFieldId)) + "!";
                                                    attributeValueArray += Global.BoInterface.GetValue("appar_id", attributeFieldId);
                                                    attributeModifiedArray += Convert.ToString(Global.BoInterface.IsModified("appar_id", attributeFieldId));
                                                    attributeNameArray += "PANEL_ID!RACK_ID!POSITION!APPAR_ID";
                                                }
                                                else if (serviceData.ToLower() == "document")
                                                {
                                                    attributeValueArray += Global.BoInterface.GetValue("DWG_STYLE_ID", attributeFieldId);
                                                    attributeModifiedArray += Convert.ToString(Global.BoInterface.IsModified("DWG_STYLE_ID", attributeFieldId));
                                                    attributeNameArray += "DWG_STYLE_ID";
                                                }
                                                else if (serviceData.ToLower() == "instrument")
                                                {
                                                    attributeValueArray = attributeValueArray + Global.BoInterface.GetValue("LOOP_ID", attributeFieldId) + "!";
                                                    attributeModifiedArray = attributeModifiedArray + Convert.ToString(Global.BoInterface.IsModified("LOOP_ID", attributeFieldId)) + "!";
                                                    attributeValueArray += Global.BoInterface.GetValue("LINE_ID", attributeFieldId);
                                                    attributeModifiedArray += Convert.ToString(Global.BoInterface.IsModified("LINE_ID", attributeFieldId));
                                                    attributeNameArray += "LOOP_ID!LINE_ID";
                                                }
                                                else
                                                {
                                                    string text31 = "";
                                                    if (Global.BoInterface.PrimaryColumn3(attributeFieldId) != "" && Global.BoInterface.PrimaryColumn3(attributeFieldId).ToUpper() != "E_FAIL")
                                                    {
                                                        text31 = Global.BoInterface.PrimaryColumn3(attributeFieldId);
                                                        attributeNameArray = attributeNameArray + text31 + "!";
                                                        text31 = Global.BoInterface.GetValue(text31, attributeFieldId);
                                                        attributeValueArray = attributeValueArray + text31 + "!";
                                                        attributeModifiedArray = attributeModifiedArray + Convert.ToString(Global.BoInterface.IsModified(Global.BoInterface.PrimaryColumn3(attributeFieldId), attributeFieldId)) + "!";
                                                    }
                                                    if (Global.BoInterface.PrimaryColumn2(attributeFieldId) != "" && Global.BoInterface.PrimaryColumn2(attributeFieldId).ToUpper() != "E_FAIL")
                                                    {
                                                        text31 = Global.BoInterface.PrimaryColumn2(attributeFieldId);
                                                        attributeNameArray = attributeNameArray + text31 + "!";
                                                        text31 = Global.BoInterface.GetValue(text31, attributeFieldId);
                                                        attributeValueArray = attributeValueArray + text31 + "!";
                                                        attributeModifiedArray = attributeModifiedArray + Convert.ToString(Global.BoInterface.IsModified(Global.BoInterface.PrimaryColumn2(attributeFieldId), attributeFieldId)) + "!";
                                                    }
                                                    if (Global.BoInterface.PrimaryColumn1(attributeFieldId) != "" && Global.BoInterface.PrimaryColumn1(attributeFieldId).ToUpper() != "E_FAIL")
                                                    {
                                                        text31 = Global.BoInterface.PrimaryColumn1(attributeFieldId);
                                                        attributeNameArray = attributeNameArray + text31 + "!";
                                                        text31 = Global.BoInterface.GetValue(text31, attributeFieldId);
                                                        attributeValueArray = attributeValueArray + text31 + "!";
                                                        attributeModifiedArray = attributeModifiedArray + Convert.ToString(Global.BoInterface.IsModified(Global.BoInterface.PrimaryColumn1(attributeFieldId), attributeFieldId)) + "!";
                                                    }
                                                    attributeValueArray = attributeValueArray.Substring(0, attributeValueArray.Length - 1);
                                                    attributeNameArray = attributeNameArray.Substring(0, attributeNameArray.Length - 1);
                                                    attributeModifiedArray = attributeModifiedArray.Substring(0, attributeModifiedArray.Length - 1);
                                                }
                                                parmInfo.ItemNew = Global.BoInterface.getIsNewItem(attributeFieldId);
                                                parmInfo.AttrName = attributeNameArray.Split(new char[]
                                                        {
                                                            '!'
                                                        });
                                                parmInfo.AttrValue = attributeValueArray.Split(new char[]
                                                        {
                                                            '!'
                                                        });
                                                parmInfo.IsModified = attributeModifiedArray.Split(new char[]
							{
							    '!'
							});
                                                parmInfo.ItemType = serviceData;
                                                parmInfo.LowerPBSID = Convert.ToInt32(primaryValue);
                                                parmInfo.PrimaryAttr = primaryAttributeName;
                                                parmInfo.PrimaryValue = text29;

                                                calcReturnInfo = invokeAssembly.InvokeAssemble(text28, methodName, CustomCalculation, pluginArguments, parmInfo);

                                                if (calcReturnInfo.bRet && invokeAssembly.ErrorCode == 0 && calcReturnInfo.AttrName.Length == calcReturnInfo.AttrValue.Length)
                                                {
                                                    for (int i = 0; i < calcReturnInfo.AttrName.Length; i++)
                                                    {
                                                        if (calcReturnInfo.AttrName[i].Length > 0 && calcReturnInfo.AttrName[i].ToUpper() != "PANEL_ID" && calcReturnInfo.AttrName[i].ToUpper() != "RACK_ID" && calcReturnInfo.AttrName[i].ToUpper() != "POSITION" && calcReturnInfo.AttrName[i].ToUpper() != "APPAR_ID")
                                                        {
                                                            if (this.SetDataBo(attributeFieldId, calcReturnInfo.AttrName[i], calcReturnInfo.AttrValue[i], text22, nStart1, nLen1) < 0L)
                                                            {
                                                                this.LogSetValueError(attributeFieldId);
                                                            }
                                                            else
                                                            {
                                                                this.SetBoCommitFlg(attributeFieldId);
                                                            }


                                                        }
                                                    }
                                                }
                                                else if (invokeAssembly.ErrorCode != 0)
                                                {
                                                    text30 = "Custom Calculation failed. " + invokeAssembly.ErrorText;
                                                }
                                                flag = true;
                                            }

                                        }
                                        if (invokeAssembly.ErrorCode < 0)
                                        {
                                            num = this.RCode.StatusEnum(text2);
                                            if (num > 0L)
                                            {
                                                if (num2 > 0L)
                                                {
                                                    flag2 = false;
                                                }
                                                else
                                                {
                                                    flag2 = true;
                                                }
                                                this.WriteBufferRow(nRuleId, sRuleName, text30, num, text2, str2, flag2, text9, text10, attributeFieldId, num2, text5, text6, flag4, flag5, text22, nStart1, nLen1, text23, nStart2, nLen2);
                                            }
                                            invokeAssembly = null;
                                            continue;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Global.Writelog("InvokeAssembly runtime error", 0L);
                                Global.Writelog(ex.Message, 9L);
                            }
                            if (text10 != "")
                            {
                                if (text10.Substring(0, 1) == "@")
                                {
                                    text8 = "string";
                                }
                                else
                                {
                                    text8 = this.DDService.GetDataTypebyAttribute(text10);
                                    if (text8 == "")
                                    {
                                        text8 = this.DDService.GetTypeName(Global.BoInterface.getFieldType(text10, num2));
                                    }
                                }
                            }
                            if (str != "" && str != this.RCode.m_Copy_None)
                            {
                                if (num2 > 0L)
                                {
                                    flag2 = false;
                                }
                                else
                                {
                                    flag2 = true;
                                }
                                if (!(str2 != this.RCode.m_Compare_List) || !(this.TestEqual(text5, text6, text7, text8)))
                                {
                                    if (str2 == this.RCode.m_Compare_List)
                                    {
                                        nCopyResult = this.CopyData(str, attributeFieldId, text10, text5, flag4, num2, text10, text26, true, flag2, bPropertyChanged, "", 0L, 0L, text23, nStart2, nLen2, text2, str2, text8, text8, nAttribute2ID, nAttribute2ID);
                                    }
                                    else
                                    {
                                        nCopyResult = this.CopyData(str, attributeFieldId, text9, text5, flag4, num2, text10, text6, flag5, flag2, bPropertyChanged, text22, nStart1, nLen1, text23, nStart2, nLen2, text2, str2, text7, text8, nAttribute1ID, nAttribute2ID);
                                    }
                                    if (nCopyResult != 0L)
                                    {
                                        flag3 = this.CompareValues(text5, text6, str2, text7, text8, attributeFieldId, num2, flag2, text9, text10, true, nAttribute1ID, nAttribute2ID);
                                        if (!(flag3))
                                        {
                                            num = this.RCode.StatusEnum(text2);
                                            if (num > 0L)
                                            {
                                                if (num2 > 0L)
                                                {
                                                    flag2 = false;
                                                }
                                                else
                                                {
                                                    flag2 = true;
                                                }

                                                this.WriteBufferRow(nRuleId, sRuleName, text4, num, text2, str2, flag2, text9, text10, attributeFieldId, num2, text5, text6, flag4, flag5, text22, nStart1, nLen1, text23, nStart2, nLen2);
                                            }
                                            if (num > 2L)
                                            {
                                                return num;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (bRuleTypeConsistency)
                                {
                                    if (str2 == this.RCode.m_Compare_List)
                                    {
                                        flag3 = text26 != "-999";
                                    }
                                    else
                                    {
                                        bool flag10 = this.RCode.StatusEnum(text2) == 3L || flag4 || flag5;
                                        if (flag10)
                                        {
                                            flag3 = this.CompareValues(text5, text6, str2, text7, text8, attributeFieldId, num2, flag2, text9, text10, true, nAttribute1ID, nAttribute2ID);
                                        }
                                        else
                                        {
                                            flag3 = true;
                                        }
                                    }
                                  }
                                else
                                {
                                    flag3 = true;
                                }


                                if (!flag3 & bRuleTypeConsistency)
                                {
                                    num = this.RCode.StatusEnum(text2);
                                    if (num > 0L)
                                    {
                                        if (num2 > 0L)
                                        {
                                            flag2 = false;
                                        }
                                        else
                                        {
                                            flag2 = true;
                                        }
                                        string str13 = "";
                                        if (flag2)
                                        {
                                            str13 = dataRow["property_value"].ToString().Trim();
                                        }
                                        this.GetReferenceID(flag2, attributeFieldId, num2, str13, ref text5, ref text6, ref text9, ref text10);
                                        this.WriteBufferRow(nRuleId, sRuleName, text4, num, text2, str2, flag2, text9, text10, attributeFieldId, num2, text5, text6, flag4, flag5, text22, nStart1, nLen1, text23, nStart2, nLen2);
                                    }
                                    if (num > 2L)
                                    {
                                        return num;
                                    }
                                }
                                else if (flag3 && !bRuleTypeConsistency)
                                {
                                    if (sPropertyList != "")
                                    {
                                        sPropertyList += ",";
                                    }
                                    if (text9.Substring(0, 1) == "@")
                                    {
                                        sPropertyList += text9.Substring(1);
                                    }
                                    else
                                    {
                                        sPropertyList += text9;
                                    }
                                    num = 0L;
                                }
                            }


                        }
                    }
                }
            }
            if (str2 == this.RCode.m_Compare_Uniqueness)
            {
                if (flag7 | flag8)
                {
                    text24 = "";
                    num = this.TestUniqueness(text16, text17, text5, text7, text15, text11, ref text24);
                    if (text24 != "")
                    {
                        text12 = text12 + " " + text24;
                    }
                }
                else
                {
                    num = 0L;
                }
                if (num >= 1L)
                {

                    this.WriteBufferRow(nRuleId, sRuleName, text12, num, text11, this.RCode.m_Compare_Uniqueness, flag2, text9, text10, attributeFieldId, num2, text5, text6, flag4, flag5, text22, nStart1, nLen1, text23, nStart2, nLen2);
                    return num;
                }
            }
            return num;
        }
        public void LogSetValueError(long iBo)
        {
            long itemIDbyIndexBo = 0L;
            itemIDbyIndexBo = this.GetItemIDbyIndexBo(iBo);
            this.DDService.GetItemName(itemIDbyIndexBo);
        }
        public bool CheckConsistencyOriginalValue(string sValue1, string sFunc1, long nStart1, long nLen1, string sValue2, string sFunc2, long nStart2, long nLen2, string sOper, string sType1, string sType2, long nAttribute1ID, long nAttribute2ID)
        {
            bool result = false;
            if (sFunc1 != "" && this.RunFormula(sFunc1, nStart1, nLen1, ref sValue1) == -1L)
            {
                return result;
            }
            if (sFunc2 != "" && this.RunFormula(sFunc2, nStart2, nLen2, ref sValue2) == -1L)
            {
                return result;
            }
            result = this.CompareValues(sValue1, sValue2, sOper, sType1, sType2, 0L, 0L, false, "", "", false,nAttribute1ID,nAttribute2ID);
            return result;
        }

        public bool IsValueEmpty(string sValue, string sOrigin)
        {
            if (sValue == null)
            {
                sValue = "";
            }
            if (sOrigin == null)
            {
                sOrigin = "";
            }
            if (sValue.Trim() == "" && sOrigin.Trim() == "")
            {
                return true;
            }
                return false;
        }

        public long GetReferencedData(long nAttributeID, ref string sValue)
        {
            string text = "";
            string sLookupName = "";
            sLookupName = sValue;
            text = this.DDService.GetEnumText(nAttributeID, sLookupName);
            if (text != "-1")
            {
                sValue = text;
            }
            else if (this.DDService.IsLookupAttributeID(Convert.ToInt32(nAttributeID)))
            {
                text = this.GetSupportName(nAttributeID, sLookupName);
                if (text != "-1")
                {
                    sValue = text;
                }
                else
                {
                    return -1L;
                }
            }
            else
            {
                return -1L;
            }
            return 0L;
        }
        public long CopyData(string sCopyOper, long indexBo1, string sAttribute1, string sValue1, bool bModified1, long indexBo2, string sAttribute2, string sValue2, bool bModified2, bool bValue2, bool bPropertyChanged, string sFunc1, long nStart1, long nLen1, string sFunc2, long nStart2, long nLen2, string sStatus, string sOper, string sType1, string sType2, long nAttribute1ID, long nAttribute2ID)
        {
            long result = 0L;
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            string str = "";
            string str2 = "";
            string str3 = "";
            string str4 = "";
            string str5 = "";
            if (sStatus == this.RCode.m_Status_Warning_High && !bValue2)
            {
                flag3 = true;
            }
            if (sOper == (this.RCode.m_Compare_List) && sAttribute1.Substring(0, 1) == "@")
            {
                sAttribute1 = sAttribute1.Substring(1);
                flag3 = false;
            }
            if (flag3)
            {
                if (sAttribute1.Substring(0, 1) == "@")
                {
                    str3 = sAttribute1.Substring(1);
                    str = Global.BoInterface.getOrignValue(str3, indexBo1);
                    if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(str3, indexBo1)) == "integer")
                    {
                        str4 = Convert.ToString(Global.BoInterface.GetValueNumber(str3, indexBo1));
                    }
                    else
                    {
                        str4 = Global.BoInterface.GetValue(str3, indexBo1);
                    }
                    this.GetReferencedData(nAttribute1ID, ref str);
                    this.GetReferencedData(nAttribute1ID, ref str4);
                }
                else
                {
                    str = Global.BoInterface.getOrignValue(sAttribute1, indexBo1);
                    if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute1, indexBo1)) == "integer")
                    {
                        str4 = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute1, indexBo1));
                    }
                    else
                    {
                        str4 = Global.BoInterface.GetValue(sAttribute1, indexBo1);
                    }
                }
                if (sAttribute2 != "")
                {
                    if (sAttribute2.Substring(0, 1) == "@")
                    {
                        str3 = sAttribute2.Substring(1);
                        str2 = Global.BoInterface.getOrignValue(str3, indexBo2);
                        if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(str3, indexBo2)) == "integer")
                        {
                            str5 = Convert.ToString(Global.BoInterface.GetValueNumber(str3, indexBo2));
                        }
                        else
                        {
                            str5 = Global.BoInterface.GetValue(str3, indexBo2);
                        }
                        this.GetReferencedData(nAttribute2ID, ref str2);
                        this.GetReferencedData(nAttribute2ID, ref str5);
                    }
                    else
                    {
                        str2 = Global.BoInterface.getOrignValue(sAttribute2, indexBo2);
                        if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute2, indexBo2)) == "integer")
                        {
                            str5 = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute2, indexBo2));
                        }
                        else
                        {
                            str5 = Global.BoInterface.GetValue(sAttribute2, indexBo2);
                        }
                    }
                }
                if (sType1 != "" || (sType1 == "" && sType2 == ""))
                {
                    flag = this.IsValueEmpty(str4, str);
                }
                else
                {
                    flag = this.IsValueEmpty(str4, str);
                }
                flag2 = false;
                if (sAttribute2 != "")
                {
                    if (sType2 != "" || (sType1 == "" && sType2 == ""))
                    {
                        flag2 = this.IsValueEmpty(str5, str2);
                    }
                    else
                    {
                        flag2 = this.IsValueEmpty(str5, str2);
                    }
                }
                if (!flag && !flag2)
                {
                    if (!this.CheckConsistencyOriginalValue(str, sFunc1, nStart1, nLen1, str2, sFunc2, nStart2, nLen2, sOper, sType1, sType2,nAttribute1ID,nAttribute2ID))
                    {
                        return this.RCode.StatusEnum(sStatus);
                    }
                }
            }
            if (sType1 != "" || (sType1 == "" && sType2 == ""))
            {
                flag = this.IsValueEmpty(sValue1, sValue1);
            }
            else
            {
                flag = this.IsValueEmpty(sValue1, sValue1);
            }
            flag2 = false;
            if (sAttribute2 != "")
            {
                if (sType2 != "" || (sType1 == "" && sType2 == ""))
                {
                    flag2 = this.IsValueEmpty(sValue2, sValue2);
                }
                else
                {
                    flag2 = this.IsValueEmpty(sValue2, sValue2);
                }
            }
            if (!bPropertyChanged && !bModified1 && !bModified2)
            {
                if (indexBo1 == 1L)
                {
                    bModified1 = true;
                }
                else if (indexBo2 == 1L)
                {
                    bModified2 = true;
                }
            }
            if (sCopyOper == this.RCode.m_Copy_BiDir)
            {
                if (((bModified1 & bPropertyChanged) || !bPropertyChanged) & flag2 && indexBo2 > 0L)
                {
                    result = this.SetDataBo(indexBo2, sAttribute2, sValue1, sFunc2, nStart2, nLen2);
                    if (result < 0L)
                    {
                        this.LogSetValueError(indexBo2);
                    }
                    else
                    {
                        this.SetBoCommitFlg(indexBo2);
                    }
                }
                else
                {
                    if (indexBo2 == 0L & flag)
                    {
                        if ((bPropertyChanged && bModified1) || !bPropertyChanged)
                        {
                            result = this.SetDataBo(indexBo1, sAttribute1, sValue2, sFunc1, nStart1, nLen1);
                            if (result < 0L)
                            {
                                this.LogSetValueError(indexBo1);
                                return result;
                            }
                            this.SetBoCommitFlg(indexBo1);
                            return result;
                        }
                    }
                    if ((bModified2 & bPropertyChanged || !bPropertyChanged) & flag && indexBo1 > 0L)
                    {
                        result = this.SetDataBo(indexBo1, sAttribute1, sValue2, sFunc1, nStart1, nLen1);
                        if (result < 0L)
                        {
                            this.LogSetValueError(indexBo1);
                        }
                        else
                        {
                            this.SetBoCommitFlg(indexBo1);
                        }
                    }
                }
            }
            else if (sCopyOper == (this.RCode.m_Copy_BiDirAlways))
            {
                if (bModified1 && indexBo2 > 0L)
                {
                    result = this.SetDataBo(indexBo2, sAttribute2, sValue1, sFunc2, nStart2, nLen2);
                    if (result < 0L)
                    {
                        this.LogSetValueError(indexBo2);
                    }
                    else
                    {
                        this.SetBoCommitFlg(indexBo2);
                    }
                }
                else
                {
                    if (indexBo2 == 0L)
                    {
                        if ((bPropertyChanged && bModified1) || !bPropertyChanged)
                        {
                            result = Global.BoInterface.SetValue(sAttribute1, sValue2, indexBo1);
                            if (result < 0L)
                            {
                                this.LogSetValueError(indexBo1);
                                return result;
                            }
                            this.SetBoCommitFlg(indexBo1);
                            return result;
                        }
                    }
                    if (bModified2 && indexBo1 > 0L)
                    {
                        result = this.SetDataBo(indexBo1, sAttribute1, sValue2, sFunc1, nStart1, nLen1);
                        if (result < 0L)
                        {
                            this.LogSetValueError(indexBo1);
                        }
                        else
                        {
                            this.SetBoCommitFlg(indexBo1);
                        }
                    }
                }
            }
            else if (sCopyOper == this.RCode.m_Copy_SourceToTarget)
            {
                if (((bModified2 || (bValue2 && bModified1)) && bPropertyChanged || !bPropertyChanged) && flag && indexBo1 > 0L)
                {
                    result = this.SetDataBo(indexBo1, sAttribute1, sValue2, sFunc1, nStart1, nLen1);
                    if (result < 0L)
                    {
                        this.LogSetValueError(indexBo1);
                    }
                    else
                    {
                        this.SetBoCommitFlg(indexBo1);
                    }
                }
            }
            else if (sCopyOper == this.RCode.m_Copy_SourceToTargetAlways || sCopyOper == this.RCode.m_Copy_SourceToTargetNew && Global.BoInterface.getIsNewItem(indexBo1))
            {
                if ((((bModified2 || (bValue2 && bModified1)) && bPropertyChanged || !bPropertyChanged || indexBo2 > 0L) && indexBo1 > 0L))
                {
                    result = this.SetDataBo(indexBo1, sAttribute1, sValue2, sFunc1, nStart1, nLen1);
                    if (result < 0L)
                    {
                        this.LogSetValueError(indexBo1);
                    }
                    else
                    {
                        this.SetBoCommitFlg(indexBo1);
                    }
                }
            }
            else if (sCopyOper == this.RCode.m_Copy_TargetToSource)
            {
                if ((((bModified1 | bModified2) && bPropertyChanged || !bPropertyChanged) && flag2) && indexBo2 > 0L)
                {
                    result = this.SetDataBo(indexBo2, sAttribute2, sValue1, sFunc2, nStart2, nLen2);
                    if (result < 0L)
                    {
                        this.LogSetValueError(indexBo2);
                    }
                    else
                    {
                        this.SetBoCommitFlg(indexBo2);
                    }
                }
            }
            else if (sCopyOper == this.RCode.m_Copy_TargetToSourceAlways || sCopyOper == this.RCode.m_Copy_TargetToSourceNew && Global.BoInterface.getIsNewItem(indexBo2))
            {
                if ((bModified1 | bModified2) && bPropertyChanged || !bPropertyChanged)
                {
                    if (indexBo2 > 0L)
                    {
                        result = this.SetDataBo(indexBo2, sAttribute2, sValue1, sFunc2, nStart2, nLen2);
                        if (result < 0L)
                        {
                            this.LogSetValueError(indexBo2);
                        }
                        else
                        {
                            this.SetBoCommitFlg(indexBo2);
                        }
                    }
                }
            }
            return result;
        }

        public string ConvertDatabyFunc(string sFunc, long nStart, long nLen, string sNewValue, string sCurrentValue)
        {
            string result = "";
            string str = "";
            switch (sFunc.ToLower())
            {
                case "substring":
                    if (nStart < 0L)
                    {
                        return sCurrentValue;
                    }
                    if (nStart > sCurrentValue.Length + 1)
                    {
                        str = str.PadRight(Convert.ToInt16(nStart) - sCurrentValue.Length);
                        sCurrentValue += str;
                    }
                    if (sCurrentValue.Length > nStart + nLen - 1L)
                    {
                        result = sCurrentValue.Substring(0, Convert.ToInt16(nStart) - 1) + sNewValue + sCurrentValue.Substring(Convert.ToInt16(nStart) + Convert.ToInt16(nLen) - 1);
                    }
                    else
                    {
                        result = sCurrentValue.Substring(0, Convert.ToInt16(nStart) - 1) + sNewValue;
                    }
                    break;
                case "trim":
                    result = sNewValue.Trim();
                    break;
                case "lower":
                    result = sNewValue.ToLower();
                    break;
                case "upper":
                    result = sNewValue.ToUpper();
                    break;
                case "no spaces":
                    result = sNewValue.Trim();
                    result = result.Replace(" ", "");
                    break;
            }
            return result;
        }

        public long SetDataBo(long IndexBo, string sAttribute, string sValue, string sFunc, long nStart, long nLen)
        {
            string text = "";
            long nItemId = 0L;
            long result = 0L;
            string text2 = "";
            string text3 = "";
            if (sAttribute.Substring(0, 1) == "@")
            {
                sAttribute = sAttribute.Substring(1);
                text3 = sAttribute;
                nItemId = this.GetItemIDbyIndexBo(IndexBo);
                this.DDService.GetItemName2(nItemId);
                if (sAttribute == "-1")
                {
                    return -1L;
                }
                if (sAttribute.ToUpper() == "UOM_CODE")
                {
                    sAttribute = text3;
                }
            }
            if (sFunc == "")
            {
                if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute, IndexBo)) == "integer")
                {
                    text = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute, IndexBo));
                }
                else
                {
                    text = Global.BoInterface.GetValue(sAttribute, IndexBo);
                    if (Global.BoInterface.IsValueNull())
                    {
                        text = null;
                    }
                }
                result = Global.BoInterface.SetValue(sAttribute, sValue, IndexBo);
                if (result == -999)
                {
                    result = this.SetValueToSupportedTable(sAttribute, DDService.GetItemName2(GetItemIDbyIndexBo(IndexBo)), sValue, IndexBo);
                }
            }
            else
            {
                if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute, IndexBo)) == "integer")
                {
                    text = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute, IndexBo));
                }
                else
                {
                    text = Global.BoInterface.GetValue(sAttribute, IndexBo);
                }
                if (text == null)
                {
                    text = "";
                }
                sValue = this.ConvertDatabyFunc(sFunc, nStart, nLen, sValue, text);
                result = Global.BoInterface.SetValue(sAttribute, sValue, IndexBo);
            }
            if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute, IndexBo)) == "integer")
            {
                text2 = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute, IndexBo));
            }
            else
            {
                text2 = Global.BoInterface.GetValue(sAttribute, IndexBo);
                if (Global.BoInterface.IsValueNull())
                {
                    text2 = null;
                }
            }
            if (result == 0L && text == text2)
            {
                result = -1L;
            }
            return result;
        }

        /// <summary>
        /// this function updates the value into data base for attributes which come from the joined tables other than udt_reltype or udt_detaillevel
        /// </summary>
        /// <param name="sAttribute">attribute name</param>
        /// <param name="sItemName">itemname</param>
        /// <param name="sValue">attribute value</param>
        /// <param name="IndexBo">bo index</param>
        /// <returns>0 if successful</returns>
        private long SetValueToSupportedTable(string sAttribute, string sItemName, string sValue, long IndexBo)
        {
            long iRetVal = 1;
            string sTableName = "";
            string sOriginalTable = "";
            string[] parentKeys = null;
            string[] childKeys = null;
            string[] sPrimaryKeyValues = null;
            string sChildKey = "";
            string sParentKey = "";
            string sAttrValue = "";
            string sParentValue = "";

            try
            {
                List<string> listPrimaryKeyID = new List<string>();
                SpiBasicServices sBS = new SpiBasicServices();

                sOriginalTable = sBS.GetItemData(sItemName, "BASETABLE", false);
                sTableName = this.DDService.GetAttrDataByName(sItemName, sAttribute, "BASETABLE", false);

                //to get primary key of the table
              
                sBS.GetTablePrimaryKey(sTableName, ref childKeys);
                if (childKeys.Length != 0)
                {
                    //to get currect value for the respective table and primary key
                
                    switch (childKeys.Length)
                    {
                        case 1:
                            sChildKey = childKeys[0];
                            if (sChildKey.Length > 0)
                            {

                                sParentValue = Global.BoInterface.GetValue(sChildKey, IndexBo);
                                if (sParentValue == "-999")
                                {
                                    sBS.GetTablePrimaryKey(sOriginalTable, ref parentKeys);
                                    sParentKey = parentKeys[0];
                                    sParentValue = Global.BoInterface.GetValue(sParentKey, IndexBo);
                                    StringBuilder query = new StringBuilder();
                                    query.Append("Select " + sChildKey + " From " + sTableName + " Where " + sParentKey + " = " + ToSqlLiteral(sParentValue) + "");

                                    using (DataTable selectResult = SqlExecuter.Instance.Query(query.ToString()))
                                    {

                                        if (selectResult != null && selectResult.Rows.Count > 0)
                                            sAttrValue = selectResult.Rows[0][0] != null ? selectResult.Rows[0][0].ToString() : string.Empty;
                                    }
                                    listPrimaryKeyID.Add(sAttrValue);
                                    sPrimaryKeyValues = listPrimaryKeyID.ToArray();

                                }
                                else
                                    sPrimaryKeyValues = new string[] { sParentValue };

                                if (SaveToDataBase(sTableName, childKeys, sPrimaryKeyValues, sAttribute, sValue))
                                {
                                    sBS.GetTablePrimaryKey(sOriginalTable, ref childKeys);
                                    List<KeyValuePair<string, object>> filterDetails = new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>(childKeys[0], sParentValue) };
                                    List<KeyValuePair<string, object>> columnDetails = new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>(sAttribute, sValue) };
                                    sBS.ExternalUpdateItemsFrameworkItem(sItemName, "1", filterDetails, columnDetails);
                                }
                            }
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                throw new SpiRuntimeException("Cannot update to Database " + ex.Message, ex);
            }
            return iRetVal;
        }

        /// <summary>
        /// updates value to the database table
        /// </summary>
        /// <param name="tableName">table name</param>
        /// <param name="primaryKeyName">primary key</param>
        /// <param name="primaryKeyValue">primary key value</param>
        /// <param name="attributeName">attribute to be updated</param>
        /// <param name="attributeValue">attribute new value</param>
        /// <returns>true if successful</returns>
        private static bool SaveToDataBase(string tableName, string[] primaryKeyName, object[] primaryKeyValue, string attributeName, object attributeValue)
        {
            try
            {
                bool IsSucceed = true;
                using (var query = OrmCommandUpdateHelper.Update(new OrmExecuter().Session, x => tableName).Column(x => x[attributeName] = attributeValue))
                {
                    for (int i = 0; i < primaryKeyName.Length; i++)
                    {
                        int j = i;
                        query.Where(x => x(primaryKeyName[j]) == primaryKeyValue[j]);
                    }
                    query.Execute();
                    if (query.LastException != null)
                    {
                        IsSucceed = false;
                        throw query.LastException;
                    }
                }
                return IsSucceed;
            }
            catch (Exception ex)
            {
                throw new SpiRuntimeException("Cannot update to Database " + ex.Message, ex);
            }

        }

        private void GetReferenceID(bool bValue, long indexBo1, long indexBo2, string sValueProperty, ref string sValue1, ref string sValue2, ref string sAttr1, ref string sAttr2)
        {
            if (sAttr1.Length == 0)
            {
                sAttr1 = " ";
            }
            if (sAttr2.Length == 0)
            {
                sAttr2 = " ";
            }
            if (sAttr1.Substring(0, 1) != "@" && sAttr2.Substring(0, 1) != "@")
            {
                return;
            }
            if (bValue)
            {
                sValue2 = sValueProperty;
            }
            if (sAttr1.Substring(0, 1) == "@")
            {
                sAttr1 = sAttr1.Substring(1);
                if (sAttr2.Substring(0, 1) == "@")
                {
                    sValue1 = Global.BoInterface.GetValue(sAttr1, indexBo1);
                }
            }
            if (sAttr2.Substring(0, 1) == "@")
            {
                sAttr2 = sAttr2.Substring(1);
                if (sAttr1.Substring(0, 1) == "@")
                {
                    sValue2 = Global.BoInterface.GetValue(sAttr2, indexBo2);
                }
            }
        }

        public void WriteBufferRow(long nRuleId, string sRuleName, string sDesc, long nResult, string sStatus, string sOperator, bool bValue2, string sAttribute1, string sAttribute2, long indexBo1, long indexBo2, string sValue1, string sValue2, bool bModified1, bool bModified2, string sFunc1, long nStart1, long nLen1, string sFunc2, long nStart2, long nLen2)
        {
            DataRow dataRow;
            long num = 0L;
            long num2 = 0L;
            if (this.RuleBufferResult.dsBuffer.Tables.Count == 0)
            {
                this.RuleBufferResult.OpenRuleBuffer();
            }
            dataRow = this.RuleBufferResult.dsBuffer.Tables[0].NewRow();
            dataRow["ID"] = nRuleId;
            dataRow["Name"] = sRuleName;
            dataRow["Description"] = sDesc;
            dataRow["Status"] = sStatus;
            dataRow["StatusNum"] = nResult;
            dataRow["Operator"] = sOperator;
            if (bValue2)
            {
                dataRow["Value2Flg"] = "1";
            }
            dataRow["attribute1"] = sAttribute1;
            dataRow["attribute2"] = sAttribute2;
            dataRow["value1"] = sValue1;
            dataRow["value2"] = sValue2;
            dataRow["item1"] = Convert.ToInt16(indexBo1);
            dataRow["item2"] = Convert.ToInt16(indexBo2);
            num = this.GetItemIDbyIndexBo(indexBo1);
            num2 = this.GetItemIDbyIndexBo(indexBo2);
            dataRow["item1ID"] = num;
            dataRow["item2ID"] = num2;
            if (bModified1)
            {
                dataRow["ItemModified"] = 1;
            }
            else if (bModified2)
            {
                dataRow["ItemModified"] = 2;
            }
            dataRow["func1"] = sFunc1;
            dataRow["Start1"] = Convert.ToInt16(nStart1);
            dataRow["Len1"] = Convert.ToInt16(nLen1);
            dataRow["func2"] = sFunc2;
            dataRow["Start2"] = Convert.ToInt16(nStart2);
            dataRow["Len2"] = Convert.ToInt16(nLen2);
            this.RuleBufferResult.dsBuffer.Tables[0].Rows.Add(dataRow);
        }

        public bool CheckFilter(DataRow[] RFilter, long nRelationID, ref bool bPropertyChanged)
        {
            bool flag = false;
            bool flag2 = false;
            string text = "";
            string text2 = "";
            string text3 = "";
            string text4 = "";
            string text5 = "";
            string text6 = "";
            string text7 = "";
            bool flag3 = true;
            string text8 = "";
            string text9 = "";
            string text10 = "";
            bool flag4 = false;
            bool flag5 = false;
            string text11 = "";
            string text12 = "";
            string text13 = "";
            string text14 = "";
            string text15 = "";
            string text16 = "";
            long attributeFieldId = 0L;
            long num = 0L;
            long nStart1 = 0L;
            long nLen1 = 0L;
            long nStart2 = 0L;
            long nLen2 = 0L;
            long nAttribute1ID = 0L;
            long nAttribute2ID = 0L;
            foreach (DataRow dataRow in RFilter)
            {
                text4 = "";
                text5 = "";
                text2 = "";
                text = "";
                flag2 = false;
                text7 = "";
                flag4 = false;
                flag5 = false;
                text13 = "";
                text16 = "";
                nStart1 = 0L;
                nLen1 = 0L;
                nStart2 = 0L;
                nLen2 = 0L;
                nAttribute1ID = 0L;
                nAttribute2ID = 0L;
                flag = ReadConsistencyRow(dataRow, ref text4, ref text5, ref text2, ref text, ref text3, ref text6, ref flag2, ref text7, ref flag4, ref flag5, ref text14, ref text15, ref attributeFieldId, ref num, ref text9, ref text10, ref text13, ref text16, ref nStart1, ref nLen1, ref nStart2, ref nLen2, ref nAttribute1ID, ref nAttribute2ID);
                if (flag)
                {
                    if (text14.Substring(0, 1) == "@")
                    {
                        text11 = "string";
                    }
                    else
                    {
                        text11 = this.DDService.GetDataTypebyAttribute(text14);
                    }
                    if (text11 == "")
                    {
                        text11 = this.DDService.GetTypeName(Global.BoInterface.getFieldType(text14, attributeFieldId));
                    }
                    if (text15 != "")
                    {
                        if (text15.Substring(0, 1) == "@")
                        {
                            text12 = "string";
                        }
                        else
                        {
                            text12 = this.DDService.GetDataTypebyAttribute(text15);
                        }
                    }
                    if (nRelationID > 0L)
                    {
                        Array array = null;
                        this.DDService.GetRelationKeyList(nRelationID, ref array);
                    }
                    bPropertyChanged = false;
                    flag = this.CompareValues(text4, text5, text2, text11, text12, attributeFieldId, num, flag2, text14, text15, false, nAttribute1ID, nAttribute2ID);
                }
                else
                {
                    flag = false;
                }
                if (text == "")
                {
                    text = this.RCode.m_Logical_And;
                }
                if (text8 == "")
                {
                    flag3 = flag;
                }
                else if (text8 == this.RCode.m_Logical_And)
                {
                    flag3 &= flag;
                }
                else if (text8 == this.RCode.m_Logical_Or)
                {
                    flag3 |= flag;
                }
                text8 = text;
            }
            return flag3;
        }
        public long GetLookupData(long nAttrID, string sFunc, long nStart, long nLen, ref string sValue)
        {
            string sCommand = "";
            string text = "";
            try
            {
                sCommand = this.DDService.GetReferenceSql(nAttrID);
                if (sCommand == "")
                {
                    return -1L;
                }
                sCommand = sCommand.Replace("= ?", "= " + ToSqlLiteral(sValue));
                DataSet dataFromSql = this.RBase.GetDataFromSql(sCommand, ref text);
                if (dataFromSql.Tables.Count < 1)
                {
                    return -1L;
                }
                if (dataFromSql.Tables[0].Rows.Count < 1)
                {
                    return -1L;
                }
                DataRow dataRow = dataFromSql.Tables[0].Rows[0];
                sValue = dataRow[0].ToString();
                if (sFunc != "" && this.RunFormula(sFunc, nStart, nLen, ref sValue) == -1L)
                {
                    return -1L;
                }
                return 0L;
            }
            catch
            {
                return -1L;
            }
        }
        public long GetItemdata(long nItemID, long nAttrID, string sFunc, long nStart, long nLen, ref string sResult, ref bool bModified, ref string sAttr, ref long nIndex, bool bRefData)
        {
            string text = "";
            try
            {
                if (nItemID < 0L)
                {
                    this.DDService.RetrieveAttributeListbyItemId(Convert.ToInt32(nItemID * -1L));
                }
                else
                {
                    this.DDService.RetrieveAttributeListbyItemId(Convert.ToInt32(nItemID));
                }
                sAttr = this.DDService.GetAttributeName2(Convert.ToInt32(nAttrID));
                this.DDService.GetDataTypebyAttribute(sAttr);
                nIndex = this.GetBoIndex(nItemID);
                if (nIndex == 0L && nItemID == 1459L)
                {
                    nItemID = 1071L;
                    nIndex = this.GetBoIndex(nItemID);
                }
                if (sAttr.IndexOf(".") > 0)
                {
                    sAttr = sAttr.Substring(sAttr.IndexOf(".") + 1);
                }
                bModified = Global.BoInterface.IsModified(sAttr, nIndex);
                if (nIndex < 1L)
                {
                    return -1L;
                }
                if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttr, nIndex)) == "integer")
                {
                    sResult = Convert.ToString(Global.BoInterface.GetValueNumber(sAttr, nIndex));
                }
                else
                {
                    sResult = GetValueFromSupportedTable(nAttrID, sAttr, nIndex, bModified);
                }
                if (sResult == null)
                {
                    sResult = "";
                }
                if (bRefData)
                {
                    text = this.DDService.GetEnumText(nAttrID, sResult);
                    if (text != "-1")
                    {
                        sResult = text;
                        sAttr = "@" + sAttr;
                    }
                    else if (this.DDService.IsLookupAttributeID(Convert.ToInt32(nAttrID)))
                    {
                        text = this.GetSupportName(nAttrID, sResult);
                        if (text != "-1")
                        {
                            sResult = text;
                            sAttr = "@" + sAttr;
                        }
                    }
                }
                if (sFunc != "" && this.RunFormula(sFunc, nStart, nLen, ref sResult) == -1L)
                {
                    return -1L;
                }
                return 0L;
            }
            catch
            {
                return -1L;
            }
        }
       /// <summary>
        /// gets attribute name that exist in business object
        /// </summary>
        /// <param name="nAttrID"> Attribute  ID</param>
        /// <param name="nIndex">Business Index Number</param>
        /// <param name="sAttrName">Attribute Name</param>
        /// <returns>Name of the attribute which exist in business object (returns null string if error)</returns>
        private string GetLookUpTableAttrNameInBO(long nAttrID, long nIndex
            , string sAttrName)
        {
            string result = string.Empty;
            try
            {
                string lookupSql = this.DDService.GetLookupName(nAttrID);

                if (lookupSql.IndexOf('.') > 0)
                {
                    string sItemName = this.DDService.ItemServ.GetAttrDataByID((int)nAttrID, "ITEMNAME", false);
                    if (this.DDService.ItemServ.GetAttrDataByName(sItemName, lookupSql, "ISREFERENCEDFROM", true) == "Y")
                    {
                        string relationID = this.DDService.ItemServ.GetAttrDataByName(sItemName, lookupSql, "PATH", true);

                        SPRelation spRel = DataPileHelper.Instance.GetRelationByID(Convert.ToInt32(relationID));

                        if (spRel != null)
                        {
                            string destCorAtt = spRel.DEST_CORATT;
                            result = DataPileHelper.Instance.GetAttrNameByCorAtt(destCorAtt);
                            if (result.Trim().EndsWith(","))
                                result = result.Substring(0, result.Length - 1);
                        }
                    }
                }
                else
                    result = sAttrName;

            }
            catch (Exception ex)
            {
                SPILogger.LogException("Error in Rule Manager: GetLookUpTableAttrNameInBO", ex);
            }

            return result;
        }

        private string GetValueFromSupportedTable(long nAttrID, string sAttr, long nIndex,bool bModified)
        {
            string result = "";
            string sSql = "";
            string sTableName = "";
            string sPrimaryKeyValue = "";
            string[] sPrimaryKeyName = null;
            string sPrimaryKeyName1 = "";
            string sPrimaryKeyName2 = "";
            string sPrimaryKeyValue1 = "";
            string sPrimaryKeyValue2 = "";

            DataTable ds;
            try
            {
                 sSql = this.DDService.GetLookupName(nAttrID);
                if (sSql.Contains(".")&&!bModified)
                {
                    sTableName = sSql.Substring(0, sSql.Length - sAttr.Length - 1);
                    if (!string.IsNullOrEmpty(sTableName))
                    {
                        Spi.Services.Basic.SpiBasicServices SpiBasicServices = new Spi.Services.Basic.SpiBasicServices();
                        SpiBasicServices.GetTablePrimaryKey(sTableName, ref sPrimaryKeyName);
                        if (sPrimaryKeyName.Length != 0)
                        {
                            int iKeysCount = sPrimaryKeyName.Length;
                            switch (iKeysCount)
                            {
                                case 1:
                                    sPrimaryKeyName1 = sPrimaryKeyName[0];
                                    if (sPrimaryKeyName1.Length > 0)
                                    {
                                        string strColumn = this.GetLookUpTableAttrNameInBO(nAttrID,nIndex, sPrimaryKeyName1);
                                        sPrimaryKeyValue = Global.BoInterface.GetValue(strColumn, nIndex);
                                        StringBuilder query = new StringBuilder();
                                        query.Append("Select " + sAttr + " From " + sTableName + " Where " + sPrimaryKeyName1 + " = " + ToSqlLiteral(sPrimaryKeyValue) + "");

                                        using (ds = SqlExecuter.Instance.Query(query.ToString()))
                                        {

                                            if (ds != null && ds.Rows.Count > 0)
                                                result = ds.Rows[0][0] != null ? ds.Rows[0][0].ToString() : string.Empty;
                                        }

                                    }
                                    break;
                                case 2:
                                    sPrimaryKeyName1 = sPrimaryKeyName[0];
                                    sPrimaryKeyName2 = sPrimaryKeyName[1];
                                    string strColumn1 = this.GetLookUpTableAttrNameInBO(nAttrID, nIndex, sPrimaryKeyName1);
                                    sPrimaryKeyValue1 = Global.BoInterface.GetValue(strColumn1, nIndex);

                                    strColumn1 = this.GetLookUpTableAttrNameInBO(nAttrID, nIndex, sPrimaryKeyName2);
                                    sPrimaryKeyValue2 = Global.BoInterface.GetValue(strColumn1, nIndex);

                                    StringBuilder query1 = new StringBuilder();
                                    query1.Append("Select " + sAttr + " From " + sTableName + " Where " + sPrimaryKeyName1 + " = " + ToSqlLiteral(sPrimaryKeyValue1) + " and " + sPrimaryKeyName2 + " = " + ToSqlLiteral(sPrimaryKeyValue2) + "");

                                    using (ds = SqlExecuter.Instance.Query(query1.ToString()))
                                    {

                                        if (ds != null && ds.Rows.Count > 0)
                                            result = ds.Rows[0][0] != null ? ds.Rows[0][0].ToString() : string.Empty;
                                    }

                                    break;
                            }
                        }
                    }
                }
                else
                {
                    result = Global.BoInterface.GetValue(sAttr, nIndex);
                    if (Global.BoInterface.IsValueNull())
                        result = null;
                }
            }
            catch (Exception ex)
            {
                SPILogger.LogException("error in rule manager: GetValueFromSupportedTable", ex);
            }
            return result;
        }

        private string GetSupportName(long nAttributeID, string sValue)
        {
            string sql = string.Empty;
            try
            {
                if (!IsNumber(sValue))
                {
                    sValue = "'" + sValue.Replace("'", "''") + "'";
                }
                string itemName = this.DDService.ItemServ.GetAttrDataByID(Convert.ToInt32(nAttributeID), "ITEMNAME", false);
                string columnName = this.DDService.ItemServ.GetAttrDataByID(Convert.ToInt32(nAttributeID), "COLUMNNAME", false);
                string dataType = this.DDService.ItemServ.GetMetaAttributeDataByName(columnName, "DATATYPE");
                string tableName = GetTableNameFromDataType(dataType);
                if (this.DDService.ItemServ.GetAttrDataByName(itemName, columnName, "ISREFERENCETO", true) == "Y")
                {
                    sql = this.DDService.ItemServ.GetAttrDataByName(itemName, columnName, "REFERENCETOSQL", true);
                    sql = sql.Replace("?", sValue);
                }
                else
                {
                    sql = GetSqlByDataType(dataType, itemName, nAttributeID, columnName, tableName, sValue);
                }
                DataTable dt = SqlExecuter.Instance.Query(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    return dt.Rows[0][0] != null ? dt.Rows[0][0].ToString() : string.Empty;
                }
            }
            catch (Exception ex)
            {
                SPILogger.LogException("error in rule manager: GetSupportName", ex);
            }
            return "-1";
        }

        private string GetSqlByDataType(string attributeDataType, string itemName, long itemAttributionId, string attributeName, string tableName, string value)
        {
            if (attributeDataType[0] == 'L')
            {
                return GetSqlForLookup(itemName, itemAttributionId, attributeName, tableName, value);
            }
            return GetSqlForCodelist(tableName, value, attributeDataType);
        }

        private string GetSqlForCodelist(string tableName, string value, string attributeDataType)
        {
            StringBuilder query = new StringBuilder();
            query.Append("Select ");
            query.Append("codelist_text");
            query.Append(" From ");
            query.Append(tableName);
            query.Append(" Where ");
            query.Append("codelist_index");
            query.Append(" = ");
            query.Append(value);
            query.Append(" and codelist_number");
            query.Append(" = ");
            query.Append(attributeDataType.Substring(1));
            return query.ToString();
        }

        private string GetSqlForLookup(string itemName, long itemAttributionId, string attributeName, string tableName, string value)
        {
            IDefinition definition;
            string keyColumn;
            string nameColumn;
            QueryTokenAttribute tokenAttribute;
            SPRelation relation;
            using (var queryManager = QueryFactory.Default.MakeQueryManager(default(DefinitionType)))
            {
                queryManager.AddItemByName(itemName, false, false).AddAttributeById(itemAttributionId.ToString(), string.Empty);
                definition = queryManager.GenerateIdefinition(RetrieveMode.Data);
            }
            tokenAttribute = definition.QueryTokens.First().Attributes.FirstOrDefault(att => att.AttributionId == itemAttributionId);
            relation = DataPileHelper.Instance.GetLookupTableRelationObj(tokenAttribute.UniqueAttributeId, tokenAttribute.EntityId, tokenAttribute.LookupTableNumber);
            if (relation == null)
            {
                keyColumn = attributeName;
            }
            else
            {
                keyColumn = relation.SOURCE_CORATT_NAMES.Any(att => att.Equals(attributeName)) ? relation.DEST_CORATT_NAMES.First() : relation.SOURCE_CORATT_NAMES.First();
            }
            nameColumn = this.DDService.ItemServ.GetEntityDataByName(tableName, "NAMECOLUMN");
            if (!IsNumber(value))
            {
                keyColumn = nameColumn;
            }
            StringBuilder query = new StringBuilder();
            query.Append("Select ");
            query.Append(nameColumn);
            query.Append(" From ");
            query.Append(tableName);
            query.Append(" Where ");
            query.Append(keyColumn);
            query.Append(" = ");
            query.Append(value);
            return query.ToString();
        }

        private string GetTableNameFromDataType(string attributeDataType)
        {
            if (attributeDataType[0] == 'L')
            {
                return this.DDService.ItemServ.GetEntityDataByEntityNumber(Convert.ToInt32(attributeDataType.Substring(1)), "TABLENAME");
            }
            return "Codelists";
        }

        private bool IsNumber(string strTextEntry)
        {
            Regex nonDigit = new Regex("[^0-9]");
            return strTextEntry != "" && !nonDigit.IsMatch(strTextEntry);
        }

        private string ToSqlLiteral(string value)
        {
            value = value ?? "";
            if (IsNumber(value))
            {
                return value;
            }
            return "'" + value.Replace("'", "''") + "'";
        }

        public long RunFormula(string sFunc, long nStart, long nLen, ref string sValue)
        {
            nStart -= 1L;
            try
            {
                switch (sFunc.ToLower())
                {
                    case "substring":
                        if (nStart < 0L)
                        {
                            return -1L;
                        }
                        if (nStart > sValue.Length - 1)
                        {
                            sValue = "";
                            return 0L;
                        }
                        if (nLen > sValue.Length - nStart)
                        {
                            nLen = sValue.Length - nStart;
                        }
                        if (nLen > 0L)
                        {
                            sValue = sValue.Substring(Convert.ToInt16(nStart), Convert.ToInt16(nLen));
                        }
                        else
                        {
                            sValue = sValue.Substring(Convert.ToInt16(nStart));
                        }
                        break;
                    case "trim":
                        sValue = sValue.Trim();
                        break;
                    case "lower":
                        sValue = sValue.ToLower();
                        break;
                    case "upper":
                        sValue = sValue.ToUpper();
                        break;
                    case "no spaces":
                        sValue = sValue.Trim();
                        sValue = sValue.Replace(" ", "");
                        break;
                    case "length":
                        sValue = sValue.Length.ToString();
                        break;
                }
            }
            catch (InvalidCastException)
            {
                return -1L;
            }
            return 0L;
        }

        public bool TestLess(object LHS, object RHS, string sType1, string sType2)
        {
            bool result = false;
            double num = 0.0;
            try
            {
                if (!(sType1 == "string") && !(sType1 == "") && !(sType2 == "string"))
                {
                    if (sType1 == "float")
                    {
                        num = Convert.ToDouble(RHS) - Convert.ToDouble(LHS);
                        if (num > 0.0)
                        {
                            result = true;
                        }
                        else
                        {
                            num *= -1.0;
                            if (num < this.iTolerance)
                            {
                                result = true;
                            }
                        }
                    }
                    else if (sType1 == "integer")
                    {
                        if (Convert.ToInt32(LHS) < Convert.ToInt32(RHS))
                        {
                            result = true;
                        }
                    }
                    else if (sType1 == "date" || sType1 == "datetime" || sType1 == "time")
                    {
                        if (Convert.ToDateTime(LHS) < Convert.ToDateTime(RHS))
                        {
                            result = true;
                        }
                    }
                }
                else
                {
                    if (Convert.ToDouble(LHS.ToString()) < Convert.ToDouble(RHS.ToString()))
                    {
                        result = true;
                    }
                }
            }
            catch
            {
                return false;
            }
            return result;
        }
        public bool TestEqual(object LHS, object RHS, string sType1, string sType2)
        {
            bool result = false;
            double num = 0.0;
            try
            {
                if (!sType1.Contains("string") && !(sType1 == "") && !sType2.Contains("string"))
                {
                    if (!(sType1 == "float"))
                    {
                        if (!(sType1 == "integer"))
                        {
                            if (sType1 == "datetime" || sType1 == "date" || sType1 == "time")
                            {
                                result = (Convert.ToDateTime(LHS) == Convert.ToDateTime(RHS));
                            }
                            else
                            {
                                result = true;
                            }
                        }
                        else
                        {
                            result = (Convert.ToInt32(LHS) == Convert.ToInt32(RHS));
                        }
                    }
                    else
                    {
                        if (LHS.ToString() == "" && RHS.ToString() == "")
                        {
                            result = true;
                        }
                        else
                        {
                            num = Convert.ToDouble(LHS) - Convert.ToDouble(RHS);
                            if (num < 0.0)
                            {
                                num *= -1.0;
                            }
                            if (num <= this.iTolerance)
                            {
                                result = true;
                            }
                        }
                    }
                }
                else
                {
                    result = (LHS.ToString() == RHS.ToString());
                }
            }
            catch
            {
                return false;
            }
            return result;
        }
        public bool CompareValues(object LHS, object RHS, string sOper, string sType1, string sType2, long iBoIndex1, long iBoIndex2, bool bValue2, string sAttribute1, string sAttribute2, bool bCheckOriginal, long nAttribute1ID, long nAttribute2ID)
        {
            bool result = false;
            string text = "";
            string text2 = "";
            string text3 = "";
            string str3 = "";
            string text4 = "";
            bool flag = false;
            bool flag2 = false;
            try
            {
                sAttribute1 = GetLookUpTableAttrNameInBO(nAttribute1ID, iBoIndex1, sAttribute1);
                if (iBoIndex2 > 0)
                    sAttribute2 = GetLookUpTableAttrNameInBO(nAttribute2ID, iBoIndex2, sAttribute2);
                if (sOper == this.RCode.m_Compare_ExCalculation || sOper == this.RCode.m_Compare_ExValidation)
                {
                    return true;
                }
                if (sOper == this.RCode.m_Compare_notEmpty)
                {
                    if (LHS == null)
                    {
                        return false;
                    }
                    if (LHS.ToString().Trim() == "")
                    {
                        return false;
                    }
                    return true;
                }
                else if (sOper == this.RCode.m_Compare_Empty)
                {
                    if (LHS == null)
                    {
                        return true;
                    }
                    if (LHS.ToString().Trim() == "")
                    {
                        return true;
                    }
                    return false;
                }
                if (bCheckOriginal)
                {
                    if (iBoIndex1 > 0L)
                    {
                        if (sAttribute1.Substring(0, 1) == "@")
                        {
                            text3 = sAttribute1.Substring(1);
                            text4 = Global.BoInterface.getOrignValue(text3, iBoIndex1);
                            if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(text3, iBoIndex1)) == "integer")
                            {
                                text2 = Convert.ToString(Global.BoInterface.GetValueNumber(text3, iBoIndex1));
                            }
                            else
                            {
                                text2 = Global.BoInterface.GetValue(text3, iBoIndex1);
                            }
                            this.GetReferencedData(nAttribute1ID, ref text4);
                            this.GetReferencedData(nAttribute1ID, ref text2);
                        }
                        else
                        {
                            text4 = Global.BoInterface.getOrignValue(sAttribute1, iBoIndex1);
                            if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute1, iBoIndex1)) == "integer")
                            {
                                text2 = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute1, iBoIndex1));
                            }
                            else
                            {
                                text2 = Global.BoInterface.GetValue(sAttribute1, iBoIndex1);
                            }
                        }
                        if (sType1 != "" || (sType1 == "" && sType2 == ""))
                        {
                            flag = this.IsValueEmpty(text2, text4);
                        }
                        else
                        {
                            flag = this.IsValueEmpty(text2, text4);
                        }
                        if (flag)
                        {
                            return true;
                        }
                    }
                    if (!bValue2 && iBoIndex2 > 0L)
                    {
                        if (sAttribute2.Substring(0, 1) == "@")
                        {
                            text3 = sAttribute2.Substring(1);
                            text = Global.BoInterface.getOrignValue(text3, iBoIndex2);
                            if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(text3, iBoIndex2)) == "integer")
                            {
                                str3 = Convert.ToString(Global.BoInterface.GetValueNumber(text3, iBoIndex2));
                            }
                            else
                            {
                                str3 = Global.BoInterface.GetValue(text3, iBoIndex2);
                            }
                            this.GetReferencedData(nAttribute2ID, ref text);
                            this.GetReferencedData(nAttribute2ID, ref str3);
                        }
                        else
                        {
                            if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute2, iBoIndex2)) == "integer")
                            {
                                str3 = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute2, iBoIndex2));
                            }
                            else
                            {
                                str3 = Global.BoInterface.GetValue(sAttribute2, iBoIndex2);
                            }
                            text = Global.BoInterface.getOrignValue(sAttribute2, iBoIndex2);
                        }
                        if (sType2 != "" || (sType1 == "" && sType2 == ""))
                        {
                            flag2 = this.IsValueEmpty(str3, text);
                        }
                        else
                        {
                            flag2 = this.IsValueEmpty(str3, text);
                        }
                        if (!bValue2 && flag2)
                        {
                            return true;
                        }
                    }
                }
                if (sOper == this.RCode.m_Compare_None)
                {
                    result = true;
                }
                else if (sOper == this.RCode.m_Compare_EQ)
                {
                    result = this.TestEqual(LHS, RHS, sType1, sType2);
                }
                else if (sOper == this.RCode.m_Compare_LT)
                {
                    result = this.TestLess(LHS, RHS, sType1, sType2);
                }
                else if (sOper == this.RCode.m_Compare_LE)
                {
                    if (this.TestEqual(LHS, RHS, sType1, sType2))
                    {
                        result = true;
                    }
                    else if (this.TestLess(LHS, RHS, sType1, sType2))
                    {
                        result = true;
                    }
                }
                else if (sOper == this.RCode.m_Compare_GT)
                {
                    result = this.TestLess(RHS, LHS, sType1, sType2);
                }
                else if (sOper == this.RCode.m_Compare_GE)
                {
                    if (this.TestEqual(LHS, RHS, sType1, sType2))
                    {
                        result = true;
                    }
                    else if (this.TestLess(RHS, LHS, sType1, sType2))
                    {
                        result = true;
                    }
                }
                else if (sOper == this.RCode.m_Compare_NE)
                {
                    result = (!this.TestEqual(LHS, RHS, sType1, sType2));
                }
                else if (sOper == this.RCode.m_Compare_IN)
                {
                    text2 = "," + LHS.ToString() + ",";
                    text3 = "," + RHS.ToString() + ",";
                    if (text3.Contains(text2))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                else if (sOper == this.RCode.m_Compare_notEmpty)
                {
                    if (LHS != null)
                    {
                        if (sType1 == "string" && LHS.ToString().Trim() != "")
                        {
                            result = true;
                        }
                        if (sType1 == "integer" && Convert.ToInt32(LHS) != 0)
                        {
                            result = true;
                        }
                        if (sType1 == "float" && Convert.ToDouble(LHS) != 0.0)
                        {
                            result = true;
                        }
                    }
                }
                else if (sOper == this.RCode.m_Compare_Empty)
                {
                    if (LHS == null)
                    {
                        result = true;
                    }
                    else if (LHS.ToString().Trim() == "")
                    {
                        result = true;
                    }
                    if (LHS != null)
                    {
                        if (sType1 == "integer" && Convert.ToInt32(LHS) == 0)
                        {
                            result = true;
                        }
                        if (sType1 == "float" && Convert.ToDouble(LHS) == 0.0)
                        {
                            result = true;
                        }
                    }
                }
                else if (sOper == this.RCode.m_Compare_Like)
                {
                    text2 = LHS.ToString();
                    text3 = RHS.ToString();
                    result = text2.Contains(text3);
                }
                else if (sOper == this.RCode.m_Compare_Even)
                {
                    if (sType1 == "integer" && sType2 == "integer")
                    {
                        long num = Convert.ToInt32(LHS);
                        if (num == num / 2L * 2L)
                        {
                            result = true;
                        }
                    }
                }
                else if (sOper == this.RCode.m_Compare_Odd)
                {
                    if (sType1 == "integer" && sType2 == "integer")
                    {
                        long num2 = Convert.ToInt32(LHS);
                        if (num2 != num2 / 2L * 2L)
                        {
                            result = true;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return result;
        }
        public struct strBoItemRelation
        {
            public long nItemId;

            public long BoIndex;

            public bool bCommit;

            public long relationId;
        }
    }
}
