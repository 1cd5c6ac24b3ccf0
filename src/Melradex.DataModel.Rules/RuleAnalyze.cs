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
    /// <summary>
    /// Every method shares the instance fields below, above all the relation table, so two checks
    /// running at the same time on one instance would overwrite each other's relations and flags.
    /// </summary>
    public class RuleAnalyze
    {
        /// <summary>
        /// Source of the rule rows (GetRuleData, GetEnabledRuleData), of the condition rows
        /// (GetRuleCondition) and of ad hoc SQL results (GetDataFromSql); the checks filter these
        /// tables with DataTable.Select expressions.
        /// </summary>
        private RuleBase RBase = new RuleBase();
        /// <summary>
        /// Turns numeric codes from rule rows into operator, status, logical and copy strings. The
        /// rest of the class compares those strings against its m_ members, and each check calls
        /// Initialization before it starts.
        /// </summary>
        private CodeList RCode = new CodeList();
        /// <summary>
        /// Gets one DataRow for every reported violation through WriteBufferRow; ViewRuleBuffer
        /// displays its contents.
        /// </summary>
        private RuleBuffer RuleBufferResult = new RuleBuffer();
        /// <summary>
        /// Data dictionary access: item and attribute ids, names, data types, reference SQL and
        /// enum texts. DbConnect opens it and DBDisconnect closes it.
        /// </summary>
        private ItemService DDService = new ItemService();
        /// <summary>
        /// Absolute tolerance for "float" comparisons in TestEqual and TestLess, set through
        /// Tolerance. At its initial 0, two floats are equal only when their difference is exactly
        /// 0.
        /// </summary>
        private double iTolerance;
        /// <summary>
        /// When set, CheckRules passes this flag and nBatchDefault to the rule buffer before
        /// evaluating.
        /// </summary>
        private bool bBatch;
        /// <summary>
        /// When set, every rule filter gets "Rule_Level = 1", so rules of other levels are not
        /// evaluated.
        /// </summary>
        private bool bSystemRuleOnly;
        /// <summary>
        /// Keeps the value from the last BatchMode call that enabled batch mode; turning batch mode
        /// off leaves it as it was.
        /// </summary>
        private long nBatchDefault;
        /// <summary>
        /// Working directory captured by OpenRuleBase; CheckConsistency makes it current again
        /// before a plugin search, because FindPlugins is handed Environment.CurrentDirectory.
        /// </summary>
        private string sAppPath = "";
        /// <summary>
        /// BO index of the source object ActualRuleList is checking at the moment; GetBoIndex uses
        /// it to choose among several relation entries that share one item id.
        /// </summary>
        private long nSourceIndexBoCurrent;
        /// <summary>
        /// Fixed table of 50 slots mapping item ids to BO indexes, filled from the front by
        /// AddRelation. A slot whose BoIndex is 0 is free, and GetBoIndex stops at the first free
        /// slot. The table is null until CreateRelation runs, so any lookup made before that
        /// throws.
        /// </summary>
        private RuleAnalyze.strBoItemRelation[] strRelation;
        /// <summary>
        /// Method names handed to InvokeAssemble to select the validation or the calculation entry
        /// point of a plugin class.
        /// </summary>
        private const string CustomValidation = "CustomValidation";
        private const string CustomCalculation = "CustomCalculation";

        /// <summary>
        /// Sets the commit flag of the first slot holding this BO index; CheckRules later commits
        /// flagged related objects. An index with no slot changes nothing.
        /// </summary>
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

        /// <summary>
        /// Reverse lookup from a BO index to the item id registered for it, used when writing
        /// buffer rows and logging write failures.
        /// </summary>
        public long GetItemIDbyIndexBo(long iBo)
        {
            for (long i = 0; i < this.strRelation.Length; i++)
            {
                // Free slots are skipped rather than ending the scan, so an index of 0 never
                // matches and produces 0.
                if (this.strRelation[i].BoIndex != 0L)
                {
                    if (this.strRelation[i].BoIndex == iBo)
                    {
                        return this.strRelation[i].nItemId;
                    }
                }
            }
            // 0 signals that no slot holds this index; callers write that 0 into the buffer's item
            // id columns.
            return 0L;
        }
        /// <summary>
        /// Finds the BO index registered for an item id. The target object in slot 0 wins for its
        /// own id; for every other slot the index must be at or past nSourceIndexBoCurrent, so that
        /// while ActualRuleList walks several related objects of one item, each pass picks the
        /// object it is on.
        /// </summary>
        public long GetBoIndex(long nItemCurr)
        {
            for (long i = 0; i < this.strRelation.Length; i++)
            {
                // The table is filled from the front, so the first free slot ends the used region.
                if (this.strRelation[i].BoIndex == 0L)
                {
                    return 0L;
                }
                if (this.strRelation[i].nItemId == nItemCurr)
                {
                    // Slot 0 holds the target item registered by CheckRule or CheckGUIRule, and it
                    // is returned regardless of the current source index.
                    if (i == 0L)
                    {
                        return this.strRelation[i].BoIndex;
                    }
                    // Example: item 7 sits in slots 1 and 2 with indexes 3 and 4 while
                    // nSourceIndexBoCurrent is 4; slot 1 is skipped because 3 < 4 and slot 2
                    // returns 4. When the current index is 0, the first matching slot is accepted.
                    if (this.strRelation[i].BoIndex >=
                        nSourceIndexBoCurrent)
                        return this.strRelation[i].BoIndex;
                }
            }
            return 0L;
        }
        /// <summary>
        /// Appends a relation in the first free slot. lRelationId is 0 for the target and for
        /// sources added directly, and the rule's relation_id for objects fetched through a
        /// relation.
        /// </summary>
        public void AddRelation(long nItemNew, long IndexNew, long lRelationId)
        {
            // The table length serves as the "no free slot found" marker.
            long nFree = this.strRelation.Length;
            for (long i = 0L; i < this.strRelation.Length; i++)
            {
                if (this.strRelation[i].BoIndex == 0L)
                {
                    nFree = i;
                    break;
                }
            }
            // When all 50 slots are in use the new relation is dropped without notice, and later
            // lookups for it return 0.
            if (nFree >= this.strRelation.Length)
            {
                return;
            }
            // Since a BoIndex of 0 marks a slot as free, an entry added with index 0 still counts
            // as free and the next AddRelation call overwrites it.
            this.strRelation[nFree].nItemId = nItemNew;
            this.strRelation[nFree].BoIndex = IndexNew;
            this.strRelation[nFree].relationId = lRelationId;
        }
        public void CreateRelation()
        {
            // Replaces the table with 50 empty slots, discarding earlier relations and commit
            // flags. CheckRule and CheckGUIRule call it first; CheckRules does not, so direct
            // callers of CheckRules must call it themselves.
            this.strRelation = new RuleAnalyze.strBoItemRelation[50];
        }
        /// <summary>
        /// Gives the buffer the data dictionary service it needs and displays the collected
        /// violation rows; the error text ViewBuffer produces is not passed on.
        /// </summary>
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
        /// <summary>
        /// Connects the shared SqlExecuter instance first, because the list, lookup and plugin code
        /// run their queries through it, then opens the data dictionary; returns 0.
        /// </summary>
        public long DbConnect(string sConnect)
        {
            SqlExecuter.Instance.Connect(sConnect);
            this.DDService.OpenDD();
            return 0L;
        }
        /// <summary>
        /// This overload only opens the data dictionary and returns 100, relying on whatever
        /// SqlExecuter connection is already open.
        /// </summary>
        public long DbConnect(string Servername, string DataBase, string PassName, string LogName, long DataBaseType)
        {
            this.DDService.OpenDD();
            return 100L;
        }

        public void OpenRuleBuffer()
        {
            this.RuleBufferResult.OpenRuleBuffer();
        }
        /// <summary>
        /// Batch settings are stored here and only handed to the rule buffer when CheckRules
        /// starts.
        /// </summary>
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
        /// <summary>
        /// The float argument widens to double, so 0.1f is stored as about 0.10000000149 rather
        /// than exactly 0.1.
        /// </summary>
        public void Tolerance(float iVar)
        {
            this.iTolerance = iVar;
        }

        /// <summary>
        /// Loads the rule base, remembers the working directory for plugin loading and loads the
        /// data dictionary item list. Returns the rule base result, or -1 when the item list cannot
        /// be loaded.
        /// </summary>
        public long OpenRuleBase(ref string sError)
        {
            long nResult = this.RBase.RetrieveRuleBase(ref sError);
            if (Environment.CurrentDirectory != null)
            {
                // Captured here because CheckConsistency sets it back as the current directory
                // before searching for plugin assemblies.
                this.sAppPath = Environment.CurrentDirectory;
                // A blank directory is stored as empty text, which makes CheckConsistency leave
                // the current directory alone.
                if (this.sAppPath.Trim() == "")
                {
                    this.sAppPath = "";
                }
            }
            // A negative rule base result is returned before the item list is loaded.
            if (nResult < 0L)
            {
                // Convert.ToInt32 throws OverflowException for a result outside the int range;
                // otherwise the value comes back unchanged as a long.
                return Convert.ToInt32(nResult);
            }
            if (this.DDService.GetDDItemList() < 0L)
            {
                return -1L;
            }
            return Convert.ToInt32(nResult);
        }

        /// <summary>
        /// Returns a comma-separated list of attribute names for which the item's display rules
        /// (Rule_Type 1) pass, e.g. "SIZE,UNIT". Returns an empty string for an unknown item or
        /// when no rule applies.
        /// </summary>
        public string CheckGUIRule(string sItemName)
        {
            long itemIdbyName = 0L;
            string sPropertyList = "";
            this.CreateRelation();
            itemIdbyName = this.DDService.GetItemIdbyName(sItemName);
            if (itemIdbyName < 1L)
            {
                return "";
            }
            // Clearing the code list and the cached attribute list gives every call the same
            // starting state.
            this.RCode.Initialization();
            this.DDService.DsAttributeList.Clear();
            // Only rules where the item is Item1 are selected here, unlike CheckRules, which also
            // accepts the item as Item2.
            string sFilter = "Rule_Type = 1 and Enable_flg = 'Y' and Item1_ID = " + itemIdbyName.ToString();
            if (this.bSystemRuleOnly)
            {
                sFilter += " and Rule_Level = 1";
            }
            // The target is registered at BO index 1, which CopyData treats as the edited object
            // when no modified flags are set.
            this.AddRelation(itemIdbyName, 1L, 0L);
            DataRow[] rows = this.RBase.GetRuleData.Tables[0].Select(sFilter);
            if (rows.Length == 0)
            {
                return "";
            }
            // With bRuleTypeConsistency false, CheckConsistency appends passing attribute names to
            // sPropertyList instead of reporting violations; rows with a copy operator still run
            // CopyData.
            this.ActualRuleList(rows, itemIdbyName, 0L, false, false, ref sPropertyList);
            return sPropertyList;
        }
        /// <summary>
        /// Name-based entry point: starts a fresh relation table, resolves the item name to its id
        /// and checks all of its rules without a fixed source item. An unknown name gives -1.
        /// </summary>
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
            // Evaluates the enabled Rule_Type 0 rules linking nTargetItemID, optionally narrowed
            // to those that also involve nSourceItemID. If evaluation succeeds, it commits the
            // related objects the rules changed. The target must be at ItemIndex, and strRelation
            // must already exist.
            long nResult = 0L;
            bool bSource = false;
            bool bConsistency = false;
            string sFilter = "";

            string sPropertyList = "";
            // Clears the code list and the cached attribute list so state from an earlier check
            // does not carry over.
            this.RCode.Initialization();
            this.DDService.DsAttributeList.Clear();
            // The buffer receives the batch settings before any row can be written.
            this.RuleBufferResult.GetBatchMode = this.bBatch;
            this.RuleBufferResult.GetBatchdefault = this.nBatchDefault;
            // Any positive source id switches to the paired filter below.
            if (nSourceItemID > 0L)
            {
                bSource = true;
            }
            if (bSource)
            {
                // Selects rules in which the target and the source fill the two item positions in
                // either order. Example: target 10 and source 20 match rows with Item1 10 and
                // Item2 20, and rows with Item1 20 and Item2 10.
                sFilter = "Rule_Type = 0 and Enable_flg = 'Y' And (Item1_ID = " + nTargetItemID.ToString() + " or Item2_ID = " + nTargetItemID.ToString() + ") and (Item2_ID = " + nSourceItemID.ToString() + " or Item1_ID = " + nSourceItemID.ToString() + ")";
            }
            else
            {
                // Without a source, every enabled consistency rule that names the target in either
                // position is taken.
                sFilter = "Rule_Type = 0 and Enable_flg = 'Y' and  ((Item1_ID = " + nTargetItemID.ToString() + " ) or ( Item2_ID = " + nTargetItemID.ToString() + "))";
            }
            if (this.bSystemRuleOnly)
            {
                sFilter += " and Rule_Level = 1";

            }
            // The enabled-rule set is used here, while CheckGUIRule selects from GetRuleData.
            DataSet dsEnabledRules = this.RBase.GetEnabledRuleData;

            RuleAnalyze.strBoItemRelation lastRelation = default(RuleAnalyze.strBoItemRelation);
            DataRow[] rules = dsEnabledRules.Tables[0].Select(sFilter);
            // Both operands of '&' are evaluated. Without a source an empty selection does not
            // return early; ActualRuleList then finds nothing and yields 0, but the target is
            // still registered first.
            if (rules.Length == 0 & bSource)
            {
                return 0L;
            }
            // Rule type 3 keeps only rules that have at least one external-calculation condition.
            // The others are excluded by appending "rule_id <> n" for each of them, and the table
            // is selected again.
            if (nRuleType == 3L)
            {
                string sRuleId = "";
                DataSet dsRuleCond = this.RBase.GetRuleCondition;

                for (int i = 0; i < rules.Length; i++)
                {
                    sRuleId = rules[i]["rule_id"].ToString();
                    // Example: rules 5 and 6 match, and only rule 6 has a Compare_ExCalculation
                    // condition, so the filter gains " and rule_id <> 5".
                    if (dsRuleCond.Tables[0].Select("compare_oper = " + (int)CodeList.eCompareConstants.Compare_ExCalculation + " and rule_id = " + sRuleId).Length == 0)
                    {
                        sFilter = sFilter + " and rule_id <> " + sRuleId;
                    }
                }
                rules = dsEnabledRules.Tables[0].Select(sFilter);
                if (rules.Length == 0)
                {
                    return 0L;
                }
            }
            // Types 0 and 3 run as consistency checks, which report violations, and continue as
            // type 0.
            if (nRuleType == 0L || nRuleType == 3L)
            {
                bConsistency = true;
                nRuleType = 0L;
            }
            else if (!bConsistency)
            {
                // For any other rule type every condition is treated as triggered by a property
                // change, which makes CopyData and the evaluation gate in CheckConsistency depend
                // on the modified flags.
                bPropertyChanged = true;
            }
            // In a fresh table this fills slot 0, which GetBoIndex returns for the target without
            // the current-source test.
            this.AddRelation(nTargetItemID, ItemIndex, 0L);
            nResult = this.ActualRuleList(rules, nTargetItemID, nSourceItemID, bPropertyChanged, bConsistency, ref sPropertyList);
            // Related objects are committed only when evaluation did not fail; a negative result
            // leaves them uncommitted.
            if (nResult >= 0L)
            {
                try
                {
                    // lastRelation starts empty, so for slot 0 the duplicate test below compares
                    // against item 0 with index 0.
                    lastRelation.BoIndex = 0L;
                    lastRelation.nItemId = 0L;
                    for (long index = 0L; index < this.strRelation.Length; index += 1L)
                    {
                        // The flag is cleared as soon as it is read, so a later check does not
                        // commit the same slot again.
                        if (this.strRelation[index].bCommit)
                        {
                            this.strRelation[index].bCommit = false;
                            // When the previous slot is in use the duplicate test is bypassed;
                            // otherwise a flagged slot whose item and index equal the previous
                            // slot's is skipped without being committed.
                            if (lastRelation.BoIndex > 0L && index > 0L)
                            {
                                lastRelation = this.strRelation[index - 1L];
                            }
                            else if (!this.strRelation[index].bCommit && lastRelation.nItemId == this.strRelation[index].nItemId && lastRelation.BoIndex == this.strRelation[index].BoIndex)
                            {
                                continue;
                            }
                            // Only slots registered through a rule's relation_id (relationId > 0)
                            // are committed here; the target and directly added sources just get
                            // their flag cleared.
                            if (this.strRelation[index].relationId > 0L && this.strRelation[index].BoIndex > 0L)
                            {
                                // The array reference is saved and put back after CommitItem, so
                                // the loop keeps walking this table even if the call replaces
                                // strRelation.
                                RuleAnalyze.strBoItemRelation[] savedRelation = this.strRelation;
                                Global.BoInterface.CommitItem(this.strRelation[index].BoIndex);
                                this.strRelation = savedRelation;
                            }
                            if (this.strRelation == null)
                            {
                                return nResult;
                            }
                        }
                        lastRelation = this.strRelation[index];
                    }
                }
                catch
                {
                    // Any exception during the commits turns the whole result into -1.
                    nResult = -1L;
                }
            }
            return nResult;
        }
        /// <summary>
        /// Runs one list of rule rows. For each rule it works out which source objects the rule
        /// applies to, and for each of those objects it tests the rule's filter conditions and then
        /// its consistency conditions. Returns the highest status seen, returns at once when a
        /// status exceeds the high warning, and returns -1 on an exception.
        /// </summary>
        public long ActualRuleList(DataRow[] ActualRules, long nTargetItemID, long nSourceItemID, bool bPropertyChanged, bool bRuleTypeConsistency, ref string SList)
        {
            bool bRelationFound = false;
            long nResult = 0L;
            long result = 0L;
            string sRuleId = "";
            string sRuleName = "";
            bool bFilterPassed = false;
            long nItemCount = 0L;
            long nStartIndex = 0L;
            string sItemType = "";
            long nRelationId = 0L;
            DataSet dsRuleCond = new DataSet();
            // Kept because resolving a rule's relation overwrites nSourceItemID, and the next rule
            // must start from the caller's value again.
            long nCallerSourceItemID = nSourceItemID;
            try
            {
                dsRuleCond = this.RBase.GetRuleCondition;

                foreach (DataRow dataRow in ActualRules)
                {
                    DataRow[] rCond;
                    bRelationFound = false;
                    bFilterPassed = false;
                    nItemCount = 0L;
                    nStartIndex = 0L;
                    sRuleId = dataRow["rule_id"].ToString();
                    sRuleName = dataRow["rule_name"].ToString();
                    nSourceItemID = nCallerSourceItemID;
                    // A caller-supplied source is taken to be at BO index 2 and is registered
                    // again for every rule, using one more slot each time.
                    if (nSourceItemID > 0L)
                    {
                        nItemCount = 1L;
                        nStartIndex = 2L;
                        this.AddRelation(nSourceItemID, 2L, 0L);
                    }

                    else 
                    {
                        try
                        {
                            // A missing or unconvertible relation_id ends up in the empty catch
                            // below, and the rule runs once with the default count.
                            nRelationId = Convert.ToInt32(dataRow["relation_id"]);
                            if (nRelationId > 0L)
                            {
                                // Objects of one relation were added to consecutive slots, so the
                                // first matching slot gives the start index and counting forward
                                // until the relation id changes gives the number of objects.
                                // Example: slots 1 to 3 hold relation 4 with indexes 5, 6 and 7,
                                // giving start 5 and count 3.
                                for (int z1 = 0; z1 < this.strRelation.Length; z1 += 1)
                                {
                                    if (this.strRelation[z1].relationId == nRelationId)
                                    {
                                        nSourceItemID = this.strRelation[z1].nItemId;
                                        nStartIndex = this.strRelation[z1].BoIndex;
                                        bRelationFound = true;
                                        nItemCount = 0L;
                                        for (int i = z1; i < this.strRelation.Length; i++)
                                        {
                                            if (strRelation[i].relationId != nRelationId)
                                                break;
                                            nItemCount++;
                                        }
                                        break;
                                    }
                                }
                                // The relation has not been resolved yet, so the BO layer is asked
                                // for the objects related to the one in slot 0; it returns the
                                // first index and the count through the ref arguments.
                                if (!bRelationFound && this.strRelation.Length >= 0)
                                {
                                   Global.BoInterface.ReteriveRelatedItems(nRelationId, ref nStartIndex, ref nItemCount, this.strRelation[0].BoIndex);
                                    // No related objects means the rule is skipped for this check.
                                    if (nStartIndex <= 0L)
                                    {
                                        continue;
                                    }
                                    // The source item id is derived from the type name of the
                                    // first related object.
                                    sItemType = Global.BoInterface.ItemType(nStartIndex);
                                    nSourceItemID = this.DDService.GetItemIdbyName(sItemType);
                                    // A source of the same item as the target is stored with a
                                    // negated id. This keeps its slots apart from slot 0, which
                                    // holds the positive id, and GetItemdata negates such ids back
                                    // before loading attributes.
                                    if (nSourceItemID == nTargetItemID)
                                    {
                                        nSourceItemID = nSourceItemID * -1L;
                                    }
                                    // Registers every related object by index. Example: start 8
                                    // and count 3 register indexes 8, 9 and 10 under this relation
                                    // id.
                                    for (long nBoIndex = nStartIndex; nBoIndex <= nItemCount + nStartIndex - 1L; nBoIndex += 1L)
                                    {
                                        this.AddRelation(nSourceItemID, nBoIndex, nRelationId);
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    // With no related objects or source, the rule still runs once, against the
                    // target alone.
                    if (nItemCount == 0L)
                    {
                        nItemCount = 1L;
                    }
                    // Starts one below the start index and is raised before each pass, so the
                    // passes see nStartIndex, nStartIndex+1 and so on. With no source it stays 0,
                    // and GetBoIndex then accepts any matching slot.
                    this.nSourceIndexBoCurrent = nStartIndex-1;
                    for (long nBo = 1L; nBo <= nItemCount; nBo += 1L)
                    {
                        this.nSourceIndexBoCurrent+=1;
                        // A rule without filter rows passes its filter.
                        rCond = dsRuleCond.Tables[0].Select("condition_type = 'F' and rule_id = " + sRuleId);
                        bFilterPassed = false;
                        if (rCond.Length == 0)
                        {
                            bFilterPassed = true;
                        }
                        else if (this.CheckFilter(rCond, Convert.ToInt16(nRelationId), ref bPropertyChanged))
                        {
                            bFilterPassed = true;
                        }
                        if (bFilterPassed)
                        {
                            rCond = dsRuleCond.Tables[0].Select("condition_type = 'C' and rule_id = " + sRuleId);
                            if (rCond.Length != 0)
                            {

                                // Only the consistency ('C') rows of this rule are passed; the
                                // filter rows were consumed above.
                                nResult = this.CheckConsistency(Convert.ToInt32(sRuleId), sRuleName, rCond, bPropertyChanged, bRuleTypeConsistency, ref SList);
                                // The starting value 0 means a negative status from
                                // CheckConsistency never lowers the returned result.
                                if (result < nResult)
                                {
                                    result = nResult;
                                }
                                // A status above the high warning stops all remaining sources and
                                // rules of this list at once.
                                if (nResult > (long)CodeList.eConsistencyStatus.Status_Warning_High)
                                {
                                    return nResult;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception while evaluating the list, including conversion failures on rule
                // columns, yields -1 for the whole list.
                result = -1L;
            }
            return result;
        }
        /// <summary>
        /// Creates a business object for the other item of a rule and registers it. Returns its
        /// index, 0 for a standalone rule with no other item, or -1 when the source cannot be found
        /// or created.
        /// </summary>
        public long GetSourceBo(DataRow row, long nTargetID, long nSourceID)
        {
            try
            {
                long nItem1ID = 0L;
                long nItem2ID = 0L;
                string sItemName = "";
                long nBoIndex = 0L;
                long result = 0L;
                // A DBNull item id converts to empty text, which Convert.ToInt32 rejects with a
                // FormatException rather than the InvalidCastException caught below.
                nItem1ID = Convert.ToInt32(row["item1_id"].ToString());
               
                nItem2ID = Convert.ToInt32(row["item2_id"].ToString());
                // When no source is given it is the item the target is not. Example: target 10
                // with item1 10 and item2 20 gives source 20; target 20 gives source 10.
                if (nSourceID == 0L)
                {
                    if (nTargetID == nItem1ID)
                    {
                        nSourceID = nItem2ID;
                    }
                    else
                    {
                        nSourceID = nItem1ID;
                    }
                }
                // A row with no second item is acceptable only when standalone_flg is "Y".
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
                    sItemName = this.DDService.GetItemName2(nSourceID);
                    if (sItemName == "")
                    {
                        return -1L;
                    }
                    // The new object is created by item name; only a positive index is added to
                    // the relation table.
                    nBoIndex = Convert.ToInt16(Global.BoInterface.CreateBo(sItemName));
                    
                    if (nBoIndex > 0L)
                    {
                        this.AddRelation(nSourceID, nBoIndex, 0L);
                    }

                    // Convert.ToInt16 limits the returned index to the Int16 range; a larger index
                    // throws an OverflowException, which the InvalidCastException handler does not
                    // catch.
                    result = Convert.ToInt16(nBoIndex);
                }
                return result;
            }
            catch (InvalidCastException)
            {
                return -1L;
            }
        }
        /// <summary>
        /// Decodes one condition row into both operand values, types of comparison and a readable
        /// description. Values come from the objects in the relation table through GetItemdata, or
        /// from the row's property_value when there is no second attribute. Returns false when
        /// item1 is 0, when an operand cannot be read, or when an exception occurs.
        /// </summary>
        public bool ReadConsistencyRow(DataRow Row, ref string sValue1, ref string sValue2, ref string sOperator, ref string sLogical, ref string sStatus, ref string sCopy, ref bool bValue2, ref string sDesc, ref bool bModified1, ref bool bModified2, ref string sAttribute1, ref string sAttribute2, ref long indexBo1, ref long indexBo2, ref string sOperand1, ref string sOperand2, ref string sFunc1, ref string sFunc2, ref long nStart1, ref long nLen1, ref long nStart2, ref long nLen2, ref long nAttribute1ID, ref long nAttribute2ID)
        {
            string sPropertyValue = "";
            string sFunc1Desc = "";
            string sFunc2Desc = "";
            long nItem1ID = 0L;
            long nItem2ID = 0L;
            long nLogicalOper = 0L;
            long nCopyOper = 0L;
            long nCode = 0L;

            string sTag1 = "";
            string sTag2 = "";
            bool bPropertyValue = false;
            bool bRefData = false;
            long nBoIndex = 0L;
            string sDisplayValue = "";
            string sRefText = "";
            try
            {
                // Only the function and range outputs are reset here; the other ref outputs keep
                // the caller's values unless the row sets them, which is why CheckConsistency and
                // CheckFilter reset them before every call.
                sFunc1 = "";
                sFunc2 = "";
                nStart1 = 0L;
                nLen1 = 0L;
                nStart2 = 0L;
                nLen2 = 0L;
                // The codes are translated through RCode, so the operator, status and copy strings
                // match the m_ members that the callers compare against.
                nCopyOper = Convert.ToInt32(Row["copy_oper"]);
                sCopy = this.RCode.CopyOperString(nCopyOper);
                nItem1ID = Convert.ToInt32(Row["item1_id"]);
                nAttribute1ID = Convert.ToInt32(Row["attribute1_id"]);
                nStart1 = Convert.ToInt32(Row["start1"]);
                nLen1 = Convert.ToInt32(Row["len1"]);
                sFunc1 = Row["func1"].ToString().Trim();
                nItem2ID = Convert.ToInt32(Row["item2_id"]);
                nAttribute2ID = Convert.ToInt32(Row["attribute2_id"]);
                sFunc2 = Row["func2"].ToString().Trim();

                nStart2 = Convert.ToInt32(Row["start2"]);
                nLen2 = Convert.ToInt32(Row["len2"]);
                // A logical operator of 0 leaves sLogical as the caller set it; CheckFilter then
                // defaults it to And.
                nLogicalOper = Convert.ToInt32(Row["logical_oper"].ToString());
                if (nLogicalOper > 0L)
                {
                    sLogical = this.RCode.LogicalOperString(nLogicalOper);
                }
                sPropertyValue = Row["property_value"].ToString().Trim();
                nCode = Convert.ToInt32(Row["compare_oper"]);
                sOperator = this.RCode.CompareOperString(nCode);

                nCode = Convert.ToInt32(Row["rule_status"]);
                sStatus = this.RCode.StatusString(nCode);
                // bRefData makes GetItemdata turn stored values into display texts and put '@' in
                // front of the attribute name. It is off only when a copy operator is set and the
                // two attribute ids are equal or the second is absent, so such copies move stored
                // values unchanged.
                if (nCopyOper == 0L || (nAttribute2ID > 0L && nAttribute1ID != nAttribute2ID))
                {
                    bRefData = true;
                }
                // Returning here leaves the codes already decoded in the outputs while the caller
                // ignores the row.
                if (nItem1ID == 0L)
                {
                    return false;
                }
                // Loads the first operand's value, modified flag, attribute name and BO index; a
                // failed read rejects the whole row.
                if (GetItemdata(nItem1ID, nAttribute1ID, sFunc1, nStart1, nLen1, ref sValue1, ref bModified1, ref sAttribute1, ref indexBo1, bRefData) != 0L)
                {
                    return false;
                }                sValue1 = sValue1.Trim();
                // A second operand exists only when both an item and an attribute are given;
                // bValue2 then marks that a second value is present.
                if (nItem2ID != 0L && nAttribute2ID > 0L)
                {
                    if (GetItemdata(nItem2ID, nAttribute2ID, sFunc2, nStart2, nLen2, ref sValue2, ref bModified2, ref sAttribute2, ref indexBo2, bRefData) != 0L)
                    {
                        return false;
                    }
                    sValue2 = sValue2.Trim();
                    bValue2 = true;
                }
                // The constant from property_value stands in for the second operand only when no
                // second attribute was read.
                if (sPropertyValue.Trim() != "" && !bValue2)
                {
                    sValue2 = sPropertyValue.Trim();
                    if (bRefData)
                    {
                        // With bRefData the constant is translated like the first operand: the
                        // enum text first, and for lookup attributes the support-table name, so
                        // both sides compare as display texts.
                        sRefText = this.DDService.GetEnumText(nAttribute1ID, sValue2);
                        if (sRefText != "-1")
                        {
                            sValue2 = sRefText;
                        }
                        else if (this.DDService.IsLookupAttributeID(Convert.ToInt32(nAttribute1ID)))
                        {
                            // A numeric constant is looked up by key, except under the Like
                            // operator, where it is kept as typed for substring matching. A result
                            // of "-1" means no translation and leaves the constant as it was.
                            if (sOperator != this.RCode.m_Compare_Like && IsNumber(sValue2))
                            {
                                sRefText = GetSupportName(nAttribute1ID, sValue2);
                            }
                            else
                            {
                                sRefText = sValue2;
                            }
                            if (sRefText != "-1")
                            {
                                sValue2 = sRefText;
                            }
                        }
                    }
                    // The second function applies to the constant as well, so both sides go
                    // through the same transformation before comparing.
                    if (sFunc2 != "")
                    {
                        this.RunFormula(sFunc2, nStart2, nLen2, ref sValue2);
                    }
                    bValue2 = true;
                    bPropertyValue = true;
                }
                // The operand item names go into the description; CheckConsistency also compares
                // them to require that a uniqueness condition refers to one item.
                sOperand1 = this.DDService.GetItemName2(Convert.ToInt32(nItem1ID));
                if (nItem2ID > 0L)
                {
                    sOperand2 = this.DDService.GetItemName2(Convert.ToInt32(nItem2ID));
                }
                // Tags read from the objects identify the instance in the description; a missing
                // object or a null tag gives an empty tag.
                nBoIndex = this.GetBoIndex(nItem1ID);
                if (nBoIndex > 0L)
                {
                    sTag1 = Global.BoInterface.ItemTagValue(nBoIndex);
                }
                if (sTag1 == null)
                {
                    sTag1 = "";
                }
                if (nItem2ID > 0L)
                {
                    nBoIndex = this.GetBoIndex(nItem2ID);
                    if (nBoIndex > 0L)
                    {
                        sTag2 = Global.BoInterface.ItemTagValue(nBoIndex);
                    }
                    if (sTag2 == null)
                    {
                        sTag2 = "";
                    }
                }
                // Lookup attributes show the lookup text in the description, and the raw value
                // when the lookup fails.
                sDisplayValue = sValue1;
                if (this.DDService.IsLookupAttribute(sAttribute1) && this.GetLookupData(nAttribute1ID, sFunc1, nStart1, nLen1, ref sDisplayValue) == -1L)
                {
                    sDisplayValue = sValue1;
                }
                // Example: operand "Pump", tag "P-101", attribute "SIZE" and value "4" give
                // "Pump(P-101).SIZE(4) " followed by the operator string and a space. An '@' that
                // GetItemdata put on the attribute name appears in the text as well.
                if (sFunc1 == "")
                {
                    sDesc = sOperand1 + "(" + sTag1.Trim() + ")." + sAttribute1 + "(" + sDisplayValue + ") " + sOperator + " ";
                }
                else
                {
                    // Example: function "substring" with start 2 and length 3 puts "(substring
                    // 2,3)" before the attribute name; a zero start or length leaves that part
                    // out.
                    sFunc1Desc = "(" + sFunc1;
                    if (nStart1 > 0L)
                    {
                        sFunc1Desc = sFunc1Desc + " " + nStart1.ToString();
                    }
                    if (nLen1 > 0L)
                    {
                        sFunc1Desc = sFunc1Desc + "," + nLen1.ToString();
                    }
                    sFunc1Desc += ")";
                    sDesc = sOperand1 + "(" + sTag1.Trim() + ")." + sFunc1Desc + sAttribute1 + "(" + sDisplayValue + ") " + sOperator + " ";
                }
                if (bValue2)
                {
                    // A constant is appended as is, after lookup translation, e.g.
                    // "Pump(P-101).SIZE(4) " plus the operator and "6".
                    if (bPropertyValue)
                    {
                        sDisplayValue = sValue2;
                        if (this.DDService.IsLookupAttribute(sAttribute1) && this.GetLookupData(nAttribute1ID, sFunc2, nStart2, nLen2, ref sDisplayValue) == -1L)
                        {
                            sDisplayValue = sValue2;
                        }
                        sDesc += sDisplayValue;
                    }
                    else
                    {
                        // A second object is described like the first, e.g.
                        // "Motor(M-7).FRAME(90)", though its tag is not trimmed.
                        sDisplayValue = sValue2;
                        if (this.DDService.IsLookupAttribute(sAttribute2) && this.GetLookupData(nAttribute2ID, sFunc2, nStart2, nLen2, ref sDisplayValue) == -1L)
                        {
                            sDisplayValue = sValue2;
                        }
                        if (sFunc2 == "")
                        {
                            sDesc = sDesc + sOperand2 + "(" + sTag2 + ")." + sAttribute2 + "(" + sDisplayValue + ")";
                        }
                        else
                        {
                            sFunc2Desc = "(" + sFunc2;
                            if (nStart2 > 0L)
                            {
                                sFunc2Desc = sFunc2Desc + " " + nStart2.ToString();
                            }
                            if (nLen2 > 0L)
                            {
                                sFunc2Desc = sFunc2Desc + "," + nLen2.ToString();
                            }
                            sFunc2Desc += ")";
                            sDesc = sDesc + sOperand2 + "(" + sTag2 + ")." + sFunc2Desc + sAttribute2 + "(" + sDisplayValue + ")";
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
        /// <summary>
        /// Counts the rows of sTable in which sUniqueField already has sFieldValue, restricted
        /// further by the text in sUniqueCond. Returns 0 when the count is 0 or the value is empty,
        /// and the rule's status code for a duplicate or a failed query.
        /// </summary>
        public long TestUniqueness(string sTable, string sUniqueField, string sFieldValue, string sFieldType, string sUniqueCond, string sStatus, ref string sError)
        {
            long result = 0L;
            // An empty or null value is never tested and counts as unique.
            if (!string.IsNullOrEmpty(sFieldValue))
            {
                string sSql = "";
                DataSet dataSet = null;
                // Example: table "equip", field "TAG", value "P-1", type "string" and condition "
                // and UNIT_ID = 3" give "select count(TAG) from equip where TAG = 'P-1' and
                // UNIT_ID = 3".
                sSql = "select count(" + sUniqueField + ") from " + sTable + " where " + sUniqueField + " = ";
                // String fields are quoted with embedded quotes doubled; other values go through
                // ToSqlLiteral, which leaves digit-only text unquoted.
                if (sFieldType == "string")
                {
                    sSql = sSql + "'" + sFieldValue.Replace("'", "''") + "'";
                }
                else
                {
                    sSql += ToSqlLiteral(sFieldValue);
                }
                // The condition is appended verbatim, so it has to start with " and ".
                if (sUniqueCond.Trim() != "")
                {
                    sSql += sUniqueCond;
                }
                dataSet = this.RBase.GetDataFromSql(sSql, ref sError);
                // A null result, any error text or an empty result table is reported with the
                // rule's status, just like a duplicate.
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

        /// <summary>
        /// Evaluates one rule's consistency rows in order. A List row looks its value up through
        /// reference SQL, consecutive Uniqueness rows build one pending count query, ExValidation
        /// and ExCalculation rows call a plugin, and the remaining rows copy or compare values.
        /// Violations go to the rule buffer and a status above the high warning returns at once.
        /// Otherwise the status of the last test made is returned, which can be 0 even when an
        /// earlier row wrote a warning.
        /// </summary>
        public long CheckConsistency(long nRuleId, string sRuleName, DataRow[] rConsys, bool bPropertyChanged, bool bRuleTypeConsistency, ref string sPropertyList)
        {
            bool bCalculationDone = false;
            bool bValue2 = false;
            bool bResult = false;
            string sLogical = "";
            string sCopy = "";
            string sStatus = "";
            string sCondValue = "";
            string sOperator = "";
            string sDesc = "";
            string sValue1 = "";
            string sValue2 = "";
            long nResult = 0L;
            string sType1 = "";
            string sAttribute1 = "";
            string sType2 = "";
            string sAttribute2 = "";
            string sUniqueStatus = "";
            string sUniqueDesc = "";
            string sCondType = "";
            long indexBo1 = 0L;
            long indexBo2 = 0L;
            bool bModified1 = false;
            bool bModified2 = false;
            bool bCondAttributeModified = false;
            bool bUniqueModified = false;
            bool bCondModified = false;
            bool bUniquePending = false;
            string sUniqueType = "";
            string sUniqueCond = "";
            string sUniqueTable = "";
            string sUniqueField = "";
            string sUniqueValue = "";
            string sOperand1 = "";
            string sOperand2 = "";
            string sCondAttribute = "";
            string sFunc1 = "";
            string sFunc2 = "";
            string sError = "";
            long nStart1 = 0L;
            long nLen1 = 0L;
            long nStart2 = 0L;
            long nLen2 = 0L;
            long nAttribute1ID = 0L;
            long nAttribute2ID = 0L;
            long nCopyResult = 0L;
            string sListValue = "";
            // Every row starts from cleared outputs because ReadConsistencyRow fills some of them
            // only under conditions.
            foreach (DataRow dataRow in rConsys)
            {
                sValue1 = "";
                sValue2 = "";
                sOperator = "";
                sLogical = "";
                bValue2 = false;
                sDesc = "";
                sStatus = "";
                sCopy = "";
                bModified1 = false;
                bModified2 = false;
                sAttribute1 = "";
                sAttribute2 = "";
                indexBo1 = 0L;
                indexBo2 = 0L;
                sFunc1 = "";
                sFunc2 = "";
                nStart1 = 0L;
                nLen1 = 0L;
                nStart2 = 0L;
                nLen2 = 0L;
                sType1 = "";
                sType2 = "";
                nAttribute1ID = 0L;
                nAttribute2ID = 0L;
                // "-999" stays in place until a List lookup finds a key, and later code reads it
                // as "not found".
                sListValue = "-999";
                bResult = ReadConsistencyRow(dataRow, ref sValue1, ref sValue2, ref sOperator, ref sLogical, ref sStatus, ref sCopy, ref bValue2, ref sDesc, ref bModified1, ref bModified2, ref sAttribute1, ref sAttribute2, ref indexBo1, ref indexBo2, ref sOperand1, ref sOperand2, ref sFunc1, ref sFunc2, ref nStart1, ref nLen1, ref nStart2, ref nLen2, ref nAttribute1ID, ref nAttribute2ID);
                if (bResult)
                {
                    // An error-level row is always evaluated; clearing bPropertyChanged here also
                    // affects the later rows of this call, since the parameter is reused.
                    if (sStatus == this.RCode.m_Status_Error)
                    {
                        bPropertyChanged = false;
                    }
                    // A row is evaluated when the check is not property-change driven, when either
                    // operand was modified, or when its operator is Uniqueness, ExValidation or
                    // ExCalculation, which run even for unmodified values.
                    if (!(bPropertyChanged) || bModified1 || bModified2 || !(sOperator != this.RCode.m_Compare_Uniqueness) || !(sOperator != this.RCode.m_Compare_ExValidation) || !(sOperator != this.RCode.m_Compare_ExCalculation))
                    {
                        // An '@' attribute holds a display text, so it compares as a string
                        // whatever its stored type.
                        if (sAttribute1.Substring(0, 1) == "@")
                        {
                            sType1 = "string";
                        }
                        else
                        {
                            sType1 = this.DDService.GetDataTypebyAttribute(sAttribute1);
                        }
                        // When the data dictionary has no type, the object's field type is mapped
                        // to a type name.
                        if (sType1 == "")
                        {
                            sType1 = this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute1, indexBo1));
                        }

                        // A List row turns the reference SQL of attribute 2, which maps a key to a
                        // name, around so that it looks up the key for the first operand's value,
                        // and keeps the first key found in sListValue.
                        if (sOperator == this.RCode.m_Compare_List)
                        {
                            string sql = "";
                            string sText = "";
                            string sClause = "";
                            string sKeyColumn = "";
                            sql = this.DDService.GetReferenceSql(nAttribute2ID);
                            // Example: "select name from udt_support where code = ?" becomes
                            // "select code from udt_support where name = ?".
                            if (sql.ToLower().Contains("select name from udt_support"))
                            {
                                int startIndex = 0;
                                sClause = sql.ToLower();
                                sClause = sClause.Replace("select name from ", "");
                                startIndex = sClause.IndexOf(" where ");
                                sText = sClause.Substring(0, startIndex);
                                sKeyColumn = sClause.Substring(startIndex + 7);
                                startIndex = sKeyColumn.IndexOf("=");
                                sKeyColumn = sKeyColumn.Substring(0, startIndex).Trim();
                                sql = "select " + sKeyColumn + " from " + sText + " where name = ?";
                            }
                            else
                            {
                                // Other reference SQL is lowercased; the selected column and the
                                // key column are taken from the text between "select " and " from"
                                // and from the text after " where ".
                                sql = sql.ToLower();
                                sText = sql.Substring(7, sql.IndexOf(" from") - 7);
                                sKeyColumn = sql.Substring(sql.IndexOf(" where ") + 7);
                                // A key wrapped in upper() or lower() makes the value take the
                                // same case, and the column name is taken from inside the
                                // parentheses.
                                if (sKeyColumn.IndexOf("(") > 0 && sKeyColumn.IndexOf(")") > 0)
                                {
                                    if (sKeyColumn.Contains("upper"))
                                    {
                                        sValue1 = sValue1.ToUpper();
                                    }
                                    else if (sKeyColumn.Contains("lower"))
                                    {
                                        sValue1 = sValue1.ToLower();
                                    }
                                    sKeyColumn = sKeyColumn.Substring(sKeyColumn.IndexOf("(") + 1);
                                    sKeyColumn = sKeyColumn.Substring(0, sKeyColumn.IndexOf(")"));
                                }
                                else
                                {
                                    sKeyColumn = sKeyColumn.Substring(0, sKeyColumn.IndexOf("="));
                                }
                                // When the key column contains "id" and the selected column does
                                // not, the two are swapped, so "select name from colors where id =
                                // ?" ends up selecting id where name equals the value.
                                if (!sText.Contains("id") && sKeyColumn.Contains("id"))
                                {
                                    sql = sql.Replace(sText, sText + "*");
                                    sql = sql.Replace(sKeyColumn, sText);
                                    sql = sql.Replace(sText + "*", sKeyColumn);
                                }
                            }
                            if ((sql ?? "") != "")
                            {
                                // An empty value is matched against blank or null keys. Example:
                                // "where name = ?" becomes "where rtrim(name )" followed by " +
                                // 'A' = 'A' or name is null", so a key that trims to nothing or is
                                // null satisfies it.
                                if (sValue1.Trim() == "")
                                {
                                    sClause = sql.Substring(sql.IndexOf(" where ") + 7);
                                    sql = sql.Replace(sClause, "rtrim(" + sClause);
                                    sql = sql.Replace("=", ")=");
                                    sClause = sClause.Substring(0, sClause.IndexOf("=") - 1);
                                    if (sClause.Contains("(") && sClause.Contains(")"))
                                    {
                                        sClause = sClause.Substring(sClause.IndexOf("(") + 1);
                                        sClause = sClause.Substring(0, sClause.IndexOf(")"));
                                    }
                                    // PostgreSQL and Oracle concatenate strings with '||', the
                                    // other databases with '+'.
                                    if (SqlExecuter.Instance.ConnectionInfo.DBMS == DatabaseType.Postgres || SqlExecuter.Instance.ConnectionInfo.DBMS == DatabaseType.Oracle)
                                    {
                                        sql = sql.Replace("= ?", " || 'A' = 'A' or " + sClause + " is null");
                                    }
                                    else
                                    {
                                        sql = sql.Replace("= ?", " + 'A' = 'A' or " + sClause + " is null");
                                    }
                                }
                                else
                                {
                                    // A non-empty value replaces the placeholder as a quoted
                                    // literal with embedded quotes doubled.
                                    sql = sql.Replace("= ?", "= '" + sValue1.Replace("'", "''") + "'");
                                }
                                // The first column of the first row becomes the looked-up key; an
                                // empty result leaves "-999".
                                DataSet dsData = RBase.GetDataFromSql(sql, ref sError);
                                if (dsData.Tables.Count > 0 && dsData.Tables[0].Rows.Count > 0)
                                {
                                    sListValue = dsData.Tables[0].Rows[0][0].ToString();
                                }

                            }

                            // A value not found in the list is reported with the row's status when
                            // it exceeds the low warning.
                            if (sListValue == "-999")
                            {

                                nResult = this.RCode.StatusEnum(sStatus);
                                if (nResult > (long)CodeList.eConsistencyStatus.Status_Warning_Low)
                                {
                                    this.WriteBufferRow(nRuleId, sRuleName, sDesc, nResult, sStatus, sOperator, bValue2, sAttribute1, sAttribute2, indexBo1, indexBo2, sValue1, sValue2, bModified1, bModified2, sFunc1, nStart1, nLen1, sFunc2, nStart2, nLen2);
                                    if (nResult > (long)CodeList.eConsistencyStatus.Status_Warning_High)
                                    {
                                        return nResult;
                                    }
                                   // At exactly the high warning the row is finished here; below
                                   // it, the row goes on to the copy or compare steps.
                                   if (nResult == (long)CodeList.eConsistencyStatus.Status_Warning_High)
                                   {
                                        continue;
                                    }
                                }
                            }
                        }
                        // Uniqueness rows are only acted on when both operands name the same item;
                        // a row on another field or table closes the pending test before a new one
                        // starts.
                        if (sOperator == this.RCode.m_Compare_Uniqueness)
                        {
                            if (!(sOperand1 != sOperand2))
                            {
                                // A pending test for a different field or table is run first, so
                                // one query covers the consecutive rows that share a field and
                                // table.
                                if (bUniquePending && sUniqueField != "")
                                {
                                    if (sUniqueField != sAttribute1 || sUniqueTable != this.DDService.GetTableNameforItem(sOperand1))
                                    {
                                        bUniquePending = false;
                                        // The count query runs only when the unique value or one
                                        // of the condition values was modified; otherwise the
                                        // pending test passes.
                                        if (bUniqueModified | bCondModified)
                                        {
                                            sError = "";
                                            nResult = this.TestUniqueness(sUniqueTable, sUniqueField, sUniqueValue, sUniqueType, sUniqueCond, sUniqueStatus, ref sError);
                                            if (sError != "")
                                            {
                                                sUniqueDesc = sUniqueDesc + " " + sError;
                                            }
                                        }
                                        else
                                        {
                                            nResult = 0L;
                                        }
                                        sUniqueCond = "";
                                        sUniqueType = "";
                                        sUniqueField = "";
                                        sUniqueTable = "";
                                        sUniqueValue = "";
                                        bCondModified = false;
                                        bUniqueModified = false;
                                        // A duplicate at error level is written to the buffer with
                                        // the pending description, and the rule stops.
                                        if (nResult == (long)CodeList.eConsistencyStatus.Status_Error)
                                        {

                                            this.WriteBufferRow(nRuleId, sRuleName, sUniqueDesc, nResult, sUniqueStatus, this.RCode.m_Compare_Uniqueness, bValue2, sAttribute1, sAttribute2, indexBo1, indexBo2, sValue1, sValue2, bModified1, bModified2, sFunc1, nStart1, nLen1, sFunc2, nStart2, nLen2);
                                            return nResult;
                                        }
                                    }
                                }
                                // Starts the pending test for this row: table from the attribute's
                                // BASETABLE, status, type, field and value.
                                bUniquePending = true;
                                sUniqueTable = this.DDService.GetAttrDataByName(sOperand1, sAttribute1, "BASETABLE", false);
                                sUniqueStatus = sStatus;
                                sUniqueType = sType1;
                                sUniqueField = sAttribute1;
                                sUniqueValue = sValue1;
                                bUniqueModified = bModified1;

                                sUniqueField = sAttribute1;

                                // For an '@' field the stored value is read from the object again,
                                // so the query compares stored keys rather than display texts.
                                if (GetLookupIDAttribute(ref sUniqueField))
                                {
                                    sUniqueType = Global.BoInterface.getFieldType(sUniqueField, indexBo1);
                                    if (this.DDService.GetTypeName(sUniqueType) == "integer")
                                    {
                                        sUniqueValue = Convert.ToString(Global.BoInterface.GetValueNumber(sUniqueField, indexBo1));
                                    }
                                    else
                                    {
                                        sUniqueValue = Global.BoInterface.GetValue(sUniqueField, indexBo1);
                                    }
                                    bUniqueModified = Global.BoInterface.IsModified(sUniqueField, indexBo1);
                                }

                                // The pending description and status come from the latest row that
                                // started the test.
                                sUniqueDesc = sDesc;
                                // bCondModified accumulates over the rows of one pending test, so
                                // an edit to any condition value causes the query to run.
                                if (!(bCondModified))
                                {
                                    bCondModified = bModified2;
                                }
                                // The type of the condition attribute decides below whether its
                                // value is quoted.
                                if (sAttribute2.Trim() != "")
                                {
                                    if (sAttribute2.Substring(0, 1) == "@")
                                    {
                                        sType2 = "string";
                                    }
                                    else
                                    {
                                        sType2 = this.DDService.GetDataTypebyAttribute(sAttribute2);
                                    }
                                    if (sType2 == "")
                                    {
                                        sType2 = this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute2, indexBo2));
                                    }
                                }
                                sCondType = sType2;
                                sCondValue = sValue2;
                                sCondAttribute = sAttribute2;
                                // An '@' condition attribute is also compared by its stored value,
                                // and its own modified flag joins bCondModified.
                                if (!(sAttribute2 == "") && GetLookupIDAttribute(ref sCondAttribute))
                                {
                                    sCondType = this.DDService.GetTypeName(Global.BoInterface.getFieldType(sCondAttribute, indexBo2));
                                    if (this.DDService.GetTypeName(sCondType) == "integer")
                                    {
                                        sCondValue = Convert.ToString(Global.BoInterface.GetValueNumber(sCondAttribute, indexBo2));
                                    }
                                    else
                                    {
                                        sCondValue = Global.BoInterface.GetValue(sCondAttribute, indexBo2);
                                    }
                                    bCondAttributeModified = Global.BoInterface.IsModified(sCondAttribute, indexBo2);
                                    if (!(bCondModified))
                                    {
                                        bCondModified = bCondAttributeModified;
                                    }
                                }
                                // Each row adds one equality to the condition. Example: condition
                                // attribute UNIT_ID with value 3 and a non-string type adds " and
                                // UNIT_ID = 3".
                                if (sCondType == "string")
                                {
                                    sUniqueCond = sUniqueCond + " and " + sCondAttribute + " = '" + (sCondValue ?? "").Replace("'", "''") + "'";
                                }
                                else
                                {
                                    sUniqueCond = sUniqueCond + " and " + sCondAttribute + " = " + ToSqlLiteral(sCondValue);
                                }
                            }
                        }
                        else
                        {
                            // Any evaluated row that is not a Uniqueness row first closes the
                            // pending uniqueness test.
                            if (sOperator != this.RCode.m_Compare_Uniqueness & bUniquePending)
                            {
                                bUniquePending = false;
                                if (bUniqueModified | bCondModified)
                                {
                                    sError = "";
                                    nResult = this.TestUniqueness(sUniqueTable, sUniqueField, sUniqueValue, sUniqueType, sUniqueCond, sUniqueStatus, ref sError);
                                    if (sError != "")
                                    {
                                        sUniqueDesc = sUniqueDesc + " " + sError;
                                    }
                                }
                                else
                                {
                                    nResult = 0L;
                                }
                                sUniqueCond = "";
                                sUniqueType = "";
                                sUniqueField = "";
                                sUniqueTable = "";
                                sUniqueValue = "";
                                bCondModified = false;
                                bUniqueModified = false;
                                if (nResult == (long)CodeList.eConsistencyStatus.Status_Error)
                                {
                                    this.WriteBufferRow(nRuleId, sRuleName, sUniqueDesc, nResult, sUniqueStatus, this.RCode.m_Compare_Uniqueness, bValue2, sAttribute1, sAttribute2, indexBo1, indexBo2, sValue1, sValue2, bModified1, bModified2, sFunc1, nStart1, nLen1, sFunc2, nStart2, nLen2);
                                    return nResult;
                                }
                            }
                            try
                            {
                                // The second value, normally the row's property_value, names the
                                // plugin as "Assembly.Class". A value without a dot makes
                                // Substring throw, which the catch below logs.
                                if (sOperator == this.RCode.m_Compare_ExValidation || sOperator == this.RCode.m_Compare_ExCalculation)
                                {
                                    if (sValue2 != null)
                                    {
                                        InvokeAssembly invokeAssembly = new InvokeAssembly();
                                        // Splits at the first dot. Example: "CalcLib.Pumps.Sizing"
                                        // gives assembly "CalcLib" and class "Pumps.Sizing".
                                        string sAssemblyName = sValue2.Substring(0, sValue2.IndexOf("."));
                                        string sClassName = sValue2.Substring(sValue2.IndexOf(".") + 1);
                                        string pluginArguments = "";
                                        string sItemType = "";
                                        string attributeNameArray = "";
                                        string attributeValueArray = "";
                                        string attributeModifiedArray = "";
                                        string sPrimaryValue = "";
                                        string sUnitId = "";
                                        string sErrorDesc = "";
                                        string primaryAttributeName = "";
                                        long nCalcAttributes = 0L;
                                        CalcReturnInfo calcReturnInfo;
                                        ParmInfo parmInfo = default(ParmInfo);
                                        // The plugin search uses the current directory, so the
                                        // directory captured by OpenRuleBase is restored first.
                                        if (this.sAppPath != "")
                                        {
                                            Environment.CurrentDirectory = this.sAppPath;
                                        }
                                        // The assembly is searched for only when it is not already
                                        // loaded.
                                        if (invokeAssembly.GetPluginAssembly(sAssemblyName) == null)
                                        {
                                            invokeAssembly.FindPlugins(Environment.CurrentDirectory, sAssemblyName);
                                        }
                                        // A missing plugin is reported with the row's status and
                                        // ends this rule's remaining rows, whatever that status
                                        // is.
                                        if (invokeAssembly.ErrorCode < 0 || invokeAssembly._Plugins.Count == 0)
                                        {
                                            nResult = this.RCode.StatusEnum(sStatus);
                                            if (nResult > 0L)
                                            {
                                                if (indexBo2 > 0L)
                                                {
                                                    bValue2 = false;
                                                }
                                                else
                                                {
                                                    bValue2 = true;
                                                }
                                                sErrorDesc = "Custom Assembly failed. Cannot find Plugin '" + sAssemblyName + "' in " + Environment.CurrentDirectory;
                                                this.WriteBufferRow(nRuleId, sRuleName, sErrorDesc, nResult, sStatus, sOperator, bValue2, sAttribute1, sAttribute2, indexBo1, indexBo2, sValue1, sValue2, bModified1, bModified2, sFunc1, nStart1, nLen1, sFunc2, nStart2, nLen2);
                                            }
                                            invokeAssembly = null;
                                            return nResult;
                                        }
                                        else
                                        {
                                            
                                            // Context for the plugin: the unit id taken from
                                            // UNIT_ID, the item type, and the first usable primary
                                            // column, tried in the order 3, 2, 1, where "E_FAIL"
                                            // or empty counts as unusable.
                                            sUnitId = Convert.ToString(Global.BoInterface.GetValueNumber("UNIT_ID", indexBo1));
                                            sItemType = Global.BoInterface.ItemType(indexBo1);
                                            if (sUnitId == null)
                                            {
                                                sUnitId = "0";
                                            }
                                            primaryAttributeName = Global.BoInterface.PrimaryColumn3(indexBo1);
                                            if (primaryAttributeName == "" || primaryAttributeName.ToUpper() == "E_FAIL")
                                            {
                                                primaryAttributeName = Global.BoInterface.PrimaryColumn2(indexBo1);
                                                if (primaryAttributeName == "" || primaryAttributeName.ToUpper() == "E_FAIL")
                                                {
                                                    primaryAttributeName = Global.BoInterface.PrimaryColumn1(indexBo1);
                                                }
                                            }
                                            // Integer primary values are read as numbers, others
                                            // as text.
                                            if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(primaryAttributeName, indexBo1)) == "integer")
                                            {
                                                sPrimaryValue = Convert.ToString(Global.BoInterface.GetValueNumber(primaryAttributeName, indexBo1));
                                            }
                                            else
                                            {
                                                sPrimaryValue = Global.BoInterface.GetValue(primaryAttributeName, indexBo1);
                                            }

                                            // Arguments are joined with '!'. Example:
                                            // "SIZE!4!True!pump!TAG!P-1!12" for attribute SIZE
                                            // with value 4, modified, item type pump, primary TAG
                                            // P-1 and unit 12.
                                            pluginArguments = sAttribute1.ToUpper() + "!" + sValue1 + "!" + Convert.ToString(bModified1) + "!" + sItemType + "!" + primaryAttributeName + "!" + sPrimaryValue + "!" + sUnitId;
                                            
                                            if (sOperator == this.RCode.m_Compare_ExValidation)
                                            {
                                                // The validation's own result is not inspected; only
                                                // the error code is checked after the branch.
                                                invokeAssembly.InvokeAssemble(sAssemblyName, sClassName, CustomValidation, pluginArguments, parmInfo);

                                                if (invokeAssembly.ErrorCode < 0)
                                                {
                                                    sErrorDesc = "Custom Validation failed. " + invokeAssembly.ErrorText;
                                                }
                                            }
                                            else if (sOperator == this.RCode.m_Compare_ExCalculation && !bCalculationDone)
                                            {
                                                // The calculation runs once per call. Its first row
                                                // gathers the attribute, value and modified flag of
                                                // every ExCalculation row, and the shared variables
                                                // then hold the last such row for the rest of this
                                                // iteration.
                                                foreach (DataRow drCalculation in rConsys)
                                                {
                                                    if (this.RCode.CompareOperString(Convert.ToInt32(drCalculation["compare_oper"])) == this.RCode.m_Compare_ExCalculation)
                                                    {
                                                        bResult = this.ReadConsistencyRow(drCalculation, ref sValue1, ref sValue2, ref sOperator, ref sLogical, ref sStatus, ref sCopy, ref bValue2, ref sDesc, ref bModified1, ref bModified2, ref sAttribute1, ref sAttribute2, ref indexBo1, ref indexBo2, ref sOperand1, ref sOperand2, ref sFunc1, ref sFunc2, ref nStart1, ref nLen1, ref nStart2, ref nLen2, ref nAttribute1ID, ref nAttribute2ID);
                                                        if (bResult)
                                                        {
                                                            attributeNameArray = attributeNameArray + sAttribute1 + "!";
                                                            attributeValueArray = attributeValueArray + sValue1 + "!";
                                                            attributeModifiedArray = attributeModifiedArray + Convert.ToString(bModified1) + "!";
                                                            nCalcAttributes += 1L;
                                                        }
                                                    }
                                                }
                                                // Terminal strips, documents and instruments send
                                                // fixed context attributes, whose last entries have
                                                // no trailing '!', so the name, value and flag lists
                                                // split into the same number of parts.
                                                if (sItemType.ToLower() == "terminalstrip")
                                                {
                                                    attributeValueArray = attributeValueArray + Global.BoInterface.GetValue("panel_id", indexBo1) + "!";
                                                    attributeModifiedArray = attributeModifiedArray + Convert.ToString(Global.BoInterface.IsModified("panel_id", indexBo1)) + "!";
                                                    attributeValueArray = attributeValueArray + Global.BoInterface.GetValue("rack_id", indexBo1) + "!";
                                                    attributeModifiedArray = attributeModifiedArray + Convert.ToString(Global.BoInterface.IsModified("rack_id", indexBo1)) + "!";
                                                    attributeValueArray = attributeValueArray + Global.BoInterface.GetValue("position", indexBo1) + "!";
                                                    attributeModifiedArray = attributeModifiedArray + Convert.ToString(Global.BoInterface.IsModified("position", indexBo1)) + "!";
                                                    attributeValueArray += Global.BoInterface.GetValue("appar_id", indexBo1);
                                                    attributeModifiedArray += Convert.ToString(Global.BoInterface.IsModified("appar_id", indexBo1));
                                                    attributeNameArray += "PANEL_ID!RACK_ID!POSITION!APPAR_ID";
                                                }
                                                else if (sItemType.ToLower() == "document")
                                                {
                                                    attributeValueArray += Global.BoInterface.GetValue("DWG_STYLE_ID", indexBo1);
                                                    attributeModifiedArray += Convert.ToString(Global.BoInterface.IsModified("DWG_STYLE_ID", indexBo1));
                                                    attributeNameArray += "DWG_STYLE_ID";
                                                }
                                                else if (sItemType.ToLower() == "instrument")
                                                {
                                                    attributeValueArray = attributeValueArray + Global.BoInterface.GetValue("LOOP_ID", indexBo1) + "!";
                                                    attributeModifiedArray = attributeModifiedArray + Convert.ToString(Global.BoInterface.IsModified("LOOP_ID", indexBo1)) + "!";
                                                    attributeValueArray += Global.BoInterface.GetValue("LINE_ID", indexBo1);
                                                    attributeModifiedArray += Convert.ToString(Global.BoInterface.IsModified("LINE_ID", indexBo1));
                                                    attributeNameArray += "LOOP_ID!LINE_ID";
                                                }
                                                else
                                                {
                                                    // For other item types the usable primary columns
                                                    // are sent as context, and the trailing '!' is then
                                                    // removed. Example: SIZE=4 plus primary TAG=P-1
                                                    // gives names "SIZE!TAG" and values "4!P-1".
                                                    string sPrimaryColumn = "";
                                                    if (Global.BoInterface.PrimaryColumn3(indexBo1) != "" && Global.BoInterface.PrimaryColumn3(indexBo1).ToUpper() != "E_FAIL")
                                                    {
                                                        sPrimaryColumn = Global.BoInterface.PrimaryColumn3(indexBo1);
                                                        attributeNameArray = attributeNameArray + sPrimaryColumn + "!";
                                                        sPrimaryColumn = Global.BoInterface.GetValue(sPrimaryColumn, indexBo1);
                                                        attributeValueArray = attributeValueArray + sPrimaryColumn + "!";
                                                        attributeModifiedArray = attributeModifiedArray + Convert.ToString(Global.BoInterface.IsModified(Global.BoInterface.PrimaryColumn3(indexBo1), indexBo1)) + "!";
                                                    }
                                                    if (Global.BoInterface.PrimaryColumn2(indexBo1) != "" && Global.BoInterface.PrimaryColumn2(indexBo1).ToUpper() != "E_FAIL")
                                                    {
                                                        sPrimaryColumn = Global.BoInterface.PrimaryColumn2(indexBo1);
                                                        attributeNameArray = attributeNameArray + sPrimaryColumn + "!";
                                                        sPrimaryColumn = Global.BoInterface.GetValue(sPrimaryColumn, indexBo1);
                                                        attributeValueArray = attributeValueArray + sPrimaryColumn + "!";
                                                        attributeModifiedArray = attributeModifiedArray + Convert.ToString(Global.BoInterface.IsModified(Global.BoInterface.PrimaryColumn2(indexBo1), indexBo1)) + "!";
                                                    }
                                                    if (Global.BoInterface.PrimaryColumn1(indexBo1) != "" && Global.BoInterface.PrimaryColumn1(indexBo1).ToUpper() != "E_FAIL")
                                                    {
                                                        sPrimaryColumn = Global.BoInterface.PrimaryColumn1(indexBo1);
                                                        attributeNameArray = attributeNameArray + sPrimaryColumn + "!";
                                                        sPrimaryColumn = Global.BoInterface.GetValue(sPrimaryColumn, indexBo1);
                                                        attributeValueArray = attributeValueArray + sPrimaryColumn + "!";
                                                        attributeModifiedArray = attributeModifiedArray + Convert.ToString(Global.BoInterface.IsModified(Global.BoInterface.PrimaryColumn1(indexBo1), indexBo1)) + "!";
                                                    }
                                                    attributeValueArray = attributeValueArray.Substring(0, attributeValueArray.Length - 1);
                                                    attributeNameArray = attributeNameArray.Substring(0, attributeNameArray.Length - 1);
                                                    attributeModifiedArray = attributeModifiedArray.Substring(0, attributeModifiedArray.Length - 1);
                                                }
                                                // The structured parameters repeat the '!' lists as
                                                // arrays, together with the new-item flag and the
                                                // primary key.
                                                parmInfo.ItemNew = Global.BoInterface.getIsNewItem(indexBo1);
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
                                                parmInfo.ItemType = sItemType;
                                                // Convert.ToInt32 throws for a unit id that is not a
                                                // whole number, and the exception is logged by the
                                                // catch below.
                                                parmInfo.LowerPBSID = Convert.ToInt32(sUnitId);
                                                parmInfo.PrimaryAttr = primaryAttributeName;
                                                parmInfo.PrimaryValue = sPrimaryValue;

                                                calcReturnInfo = invokeAssembly.InvokeAssemble(sAssemblyName, sClassName, CustomCalculation, pluginArguments, parmInfo);

                                                // Results are written back only when the plugin
                                                // reports success and returns as many values as
                                                // names.
                                                if (calcReturnInfo.bRet && invokeAssembly.ErrorCode == 0 && calcReturnInfo.AttrName.Length == calcReturnInfo.AttrValue.Length)
                                                {
                                                    for (int i = 0; i < calcReturnInfo.AttrName.Length; i++)
                                                    {
                                                        // The four terminal-strip context attributes and
                                                        // empty names are not written back. Each accepted
                                                        // value is written with the first operand's function
                                                        // and range, and a successful write marks the object
                                                        // for commit.
                                                        if (calcReturnInfo.AttrName[i].Length > 0 && calcReturnInfo.AttrName[i].ToUpper() != "PANEL_ID" && calcReturnInfo.AttrName[i].ToUpper() != "RACK_ID" && calcReturnInfo.AttrName[i].ToUpper() != "POSITION" && calcReturnInfo.AttrName[i].ToUpper() != "APPAR_ID")
                                                        {
                                                            if (this.SetDataBo(indexBo1, calcReturnInfo.AttrName[i], calcReturnInfo.AttrValue[i], sFunc1, nStart1, nLen1) < 0L)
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
                                                else if (invokeAssembly.ErrorCode != 0)
                                                {
                                                    sErrorDesc = "Custom Calculation failed. " + invokeAssembly.ErrorText;
                                                }
                                                // Later ExCalculation rows of this call skip the
                                                // plugin, because this call already handled all of
                                                // them.
                                                bCalculationDone = true;
                                            }

                                        }
                                        // A plugin error is reported with the row's status, and
                                        // the row skips the copy and compare steps.
                                        if (invokeAssembly.ErrorCode < 0)
                                        {
                                            nResult = this.RCode.StatusEnum(sStatus);
                                            if (nResult > 0L)
                                            {
                                                if (indexBo2 > 0L)
                                                {
                                                    bValue2 = false;
                                                }
                                                else
                                                {
                                                    bValue2 = true;
                                                }
                                                this.WriteBufferRow(nRuleId, sRuleName, sErrorDesc, nResult, sStatus, sOperator, bValue2, sAttribute1, sAttribute2, indexBo1, indexBo2, sValue1, sValue2, bModified1, bModified2, sFunc1, nStart1, nLen1, sFunc2, nStart2, nLen2);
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
                            // The second attribute's type is resolved for the copy or compare
                            // below: '@' means string, then the data dictionary, then the object's
                            // field type.
                            if (sAttribute2 != "")
                            {
                                if (sAttribute2.Substring(0, 1) == "@")
                                {
                                    sType2 = "string";
                                }
                                else
                                {
                                    sType2 = this.DDService.GetDataTypebyAttribute(sAttribute2);
                                    if (sType2 == "")
                                    {
                                        sType2 = this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute2, indexBo2));
                                    }
                                }
                            }
                            // A row with a copy operator moves values instead of only comparing
                            // them.
                            if (sCopy != "" && sCopy != this.RCode.m_Copy_None)
                            {
                                // From here bValue2 means "no second object", i.e. the second
                                // value is a constant, which is what CopyData, CompareValues and
                                // WriteBufferRow expect.
                                if (indexBo2 > 0L)
                                {
                                    bValue2 = false;
                                }
                                else
                                {
                                    bValue2 = true;
                                }
                                // A copy is attempted for List rows and when the two values
                                // differ.
                                if (!(sOperator != this.RCode.m_Compare_List) || !(this.TestEqual(sValue1, sValue2, sType1, sType2)))
                                {
                                    // For a List row both sides name attribute 2, the value to
                                    // copy is the key found by the lookup, and the second side
                                    // counts as modified.
                                    if (sOperator == this.RCode.m_Compare_List)
                                    {
                                        nCopyResult = this.CopyData(sCopy, indexBo1, sAttribute2, sValue1, bModified1, indexBo2, sAttribute2, sListValue, true, bValue2, bPropertyChanged, "", 0L, 0L, sFunc2, nStart2, nLen2, sStatus, sOperator, sType2, sType2, nAttribute2ID, nAttribute2ID);
                                    }
                                    else
                                    {
                                        nCopyResult = this.CopyData(sCopy, indexBo1, sAttribute1, sValue1, bModified1, indexBo2, sAttribute2, sValue2, bModified2, bValue2, bPropertyChanged, sFunc1, nStart1, nLen1, sFunc2, nStart2, nLen2, sStatus, sOperator, sType1, sType2, nAttribute1ID, nAttribute2ID);
                                    }
                                    // A nonzero copy result (a failed or unchanging write, or a
                                    // violation found on the original values) is followed by a
                                    // fresh comparison, and a failure is reported.
                                    if (nCopyResult != 0L)
                                    {
                                        bResult = this.CompareValues(sValue1, sValue2, sOperator, sType1, sType2, indexBo1, indexBo2, bValue2, sAttribute1, sAttribute2, true, nAttribute1ID, nAttribute2ID);
                                        if (!(bResult))
                                        {
                                            nResult = this.RCode.StatusEnum(sStatus);
                                            if (nResult > 0L)
                                            {
                                                if (indexBo2 > 0L)
                                                {
                                                    bValue2 = false;
                                                }
                                                else
                                                {
                                                    bValue2 = true;
                                                }

                                                this.WriteBufferRow(nRuleId, sRuleName, sDesc, nResult, sStatus, sOperator, bValue2, sAttribute1, sAttribute2, indexBo1, indexBo2, sValue1, sValue2, bModified1, bModified2, sFunc1, nStart1, nLen1, sFunc2, nStart2, nLen2);
                                            }
                                            if (nResult > (long)CodeList.eConsistencyStatus.Status_Warning_High)
                                            {
                                                return nResult;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // In consistency mode a List row passes when its lookup found a
                                // key.
                                if (bRuleTypeConsistency)
                                {
                                    if (sOperator == this.RCode.m_Compare_List)
                                    {
                                        bResult = sListValue != "-999";
                                    }
                                    else
                                    {
                                        // Other rows are compared only when they are error level
                                        // or an operand was modified; otherwise they pass without
                                        // comparing.
                                        bool bCheckValues = this.RCode.StatusEnum(sStatus) == (long)CodeList.eConsistencyStatus.Status_Error || bModified1 || bModified2;
                                        if (bCheckValues)
                                        {
                                            bResult = this.CompareValues(sValue1, sValue2, sOperator, sType1, sType2, indexBo1, indexBo2, bValue2, sAttribute1, sAttribute2, true, nAttribute1ID, nAttribute2ID);
                                        }
                                        else
                                        {
                                            bResult = true;
                                        }
                                    }
                                  }
                                else
                                {
                                    // In display-rule mode (CheckGUIRule) non-copy rows count as
                                    // passed, so their attribute names are collected below.
                                    bResult = true;
                                }


                                // A violation is reported with the row's status, and the rule
                                // stops when that status exceeds the high warning.
                                if (!bResult & bRuleTypeConsistency)
                                {
                                    nResult = this.RCode.StatusEnum(sStatus);
                                    if (nResult > 0L)
                                    {
                                        if (indexBo2 > 0L)
                                        {
                                            bValue2 = false;
                                        }
                                        else
                                        {
                                            bValue2 = true;
                                        }
                                        // For a constant second value, GetReferenceID gets the
                                        // untranslated property_value, so the buffer row holds the
                                        // stored value rather than its display text.
                                        string sPropertyValue = "";
                                        if (bValue2)
                                        {
                                            sPropertyValue = dataRow["property_value"].ToString().Trim();
                                        }
                                        // '@' attributes are stripped and their stored values read
                                        // back from the objects before the buffer row is written.
                                        this.GetReferenceID(bValue2, indexBo1, indexBo2, sPropertyValue, ref sValue1, ref sValue2, ref sAttribute1, ref sAttribute2);
                                        this.WriteBufferRow(nRuleId, sRuleName, sDesc, nResult, sStatus, sOperator, bValue2, sAttribute1, sAttribute2, indexBo1, indexBo2, sValue1, sValue2, bModified1, bModified2, sFunc1, nStart1, nLen1, sFunc2, nStart2, nLen2);
                                    }
                                    if (nResult > (long)CodeList.eConsistencyStatus.Status_Warning_High)
                                    {
                                        return nResult;
                                    }
                                }
                                else if (bResult && !bRuleTypeConsistency)
                                {
                                    if (sPropertyList != "")
                                    {
                                        sPropertyList += ",";
                                    }
                                    if (sAttribute1.Substring(0, 1) == "@")
                                    {
                                        sPropertyList += sAttribute1.Substring(1);
                                    }
                                    else
                                    {
                                        sPropertyList += sAttribute1;
                                    }
                                    nResult = 0L;
                                }
                            }


                        }
                    }
                }
            }
            // After the loop sOperator still holds the last row's operator, so a pending
            // uniqueness test is run here only when the last row was a Uniqueness row; it uses
            // that row's value and type.
            if (sOperator == this.RCode.m_Compare_Uniqueness)
            {
                if (bUniqueModified | bCondModified)
                {
                    sError = "";
                    nResult = this.TestUniqueness(sUniqueTable, sUniqueField, sValue1, sType1, sUniqueCond, sUniqueStatus, ref sError);
                    if (sError != "")
                    {
                        sUniqueDesc = sUniqueDesc + " " + sError;
                    }
                }
                else
                {
                    nResult = 0L;
                }
                // From the low warning upwards, the uniqueness result is written to the buffer and
                // returned.
                if (nResult >= (long)CodeList.eConsistencyStatus.Status_Warning_Low)
                {

                    this.WriteBufferRow(nRuleId, sRuleName, sUniqueDesc, nResult, sUniqueStatus, this.RCode.m_Compare_Uniqueness, bValue2, sAttribute1, sAttribute2, indexBo1, indexBo2, sValue1, sValue2, bModified1, bModified2, sFunc1, nStart1, nLen1, sFunc2, nStart2, nLen2);
                    return nResult;
                }
            }
            return nResult;
        }
        /// <summary>
        /// Maps the BO index of a failed write back to its item id through the relation table and
        /// asks the data dictionary for that item's name.
        /// </summary>
        public void LogSetValueError(long iBo)
        {
            long itemIDbyIndexBo = 0L;
            itemIDbyIndexBo = this.GetItemIDbyIndexBo(iBo);
            this.DDService.GetItemName(itemIDbyIndexBo);
        }
        /// <summary>
        /// Tests a condition against the values the attributes held before editing: each side's
        /// function is applied first, and the values are compared without consulting any object. A
        /// failing function gives false.
        /// </summary>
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

        /// <summary>
        /// Treats a value as empty only when both the current and the original text are blank after
        /// trimming; null counts as blank. Example: ("", " ") is empty, while ("", "A") is not,
        /// because the attribute had a value originally.
        /// </summary>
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

        /// <summary>
        /// Replaces a stored value with its display text: the enum text first, then the
        /// support-table name for lookup attributes. Returns 0 after a translation and -1 when none
        /// was found, leaving the value as it was.
        /// </summary>
        public long GetReferencedData(long nAttributeID, ref string sValue)
        {
            string sRefText = "";
            string sLookupName = "";
            sLookupName = sValue;
            sRefText = this.DDService.GetEnumText(nAttributeID, sLookupName);
            if (sRefText != "-1")
            {
                sValue = sRefText;
            }
            else if (this.DDService.IsLookupAttributeID(Convert.ToInt32(nAttributeID)))
            {
                sRefText = this.GetSupportName(nAttributeID, sLookupName);
                if (sRefText != "-1")
                {
                    sValue = sRefText;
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
        /// <summary>
        /// Applies a copy operator between the two operands. The direction, and whether an existing
        /// value may be overwritten, follow from the operator, the modified flags, property-change
        /// mode and whether the destination is blank. Returns SetDataBo's result, the row's status
        /// when the original values already broke the rule, or 0 when nothing was written.
        /// </summary>
        public long CopyData(string sCopyOper, long indexBo1, string sAttribute1, string sValue1, bool bModified1, long indexBo2, string sAttribute2, string sValue2, bool bModified2, bool bValue2, bool bPropertyChanged, string sFunc1, long nStart1, long nLen1, string sFunc2, long nStart2, long nLen2, string sStatus, string sOper, string sType1, string sType2, long nAttribute1ID, long nAttribute2ID)
        {
            long result = 0L;
            bool bEmpty1 = false;
            bool bEmpty2 = false;
            bool bCheckOriginal = false;
            string sOrigin1 = "";
            string sOrigin2 = "";
            string sAttribute = "";
            string sCurrent1 = "";
            string sCurrent2 = "";
            // A high-warning row with a second object first checks the pre-edit values, so a
            // mismatch that already existed is reported instead of being overwritten.
            if (sStatus == this.RCode.m_Status_Warning_High && !bValue2)
            {
                bCheckOriginal = true;
            }
            // For a List row the first attribute is stripped of '@' and the original-value check
            // is skipped.
            if (sOper == (this.RCode.m_Compare_List) && sAttribute1.Substring(0, 1) == "@")
            {
                sAttribute1 = sAttribute1.Substring(1);
                bCheckOriginal = false;
            }
            // Original and current values are read from the objects; '@' attributes are read by
            // their stored name and then translated to display text, so both sides compare like
            // the values that were read.
            if (bCheckOriginal)
            {
                if (sAttribute1.Substring(0, 1) == "@")
                {
                    sAttribute = sAttribute1.Substring(1);
                    sOrigin1 = Global.BoInterface.getOrignValue(sAttribute, indexBo1);
                    if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute, indexBo1)) == "integer")
                    {
                        sCurrent1 = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute, indexBo1));
                    }
                    else
                    {
                        sCurrent1 = Global.BoInterface.GetValue(sAttribute, indexBo1);
                    }
                    this.GetReferencedData(nAttribute1ID, ref sOrigin1);
                    this.GetReferencedData(nAttribute1ID, ref sCurrent1);
                }
                else
                {
                    sOrigin1 = Global.BoInterface.getOrignValue(sAttribute1, indexBo1);
                    if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute1, indexBo1)) == "integer")
                    {
                        sCurrent1 = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute1, indexBo1));
                    }
                    else
                    {
                        sCurrent1 = Global.BoInterface.GetValue(sAttribute1, indexBo1);
                    }
                }
                // The second side is read only when a second attribute exists; otherwise it stays
                // empty and counts as not empty.
                if (sAttribute2 != "")
                {
                    if (sAttribute2.Substring(0, 1) == "@")
                    {
                        sAttribute = sAttribute2.Substring(1);
                        sOrigin2 = Global.BoInterface.getOrignValue(sAttribute, indexBo2);
                        if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute, indexBo2)) == "integer")
                        {
                            sCurrent2 = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute, indexBo2));
                        }
                        else
                        {
                            sCurrent2 = Global.BoInterface.GetValue(sAttribute, indexBo2);
                        }
                        this.GetReferencedData(nAttribute2ID, ref sOrigin2);
                        this.GetReferencedData(nAttribute2ID, ref sCurrent2);
                    }
                    else
                    {
                        sOrigin2 = Global.BoInterface.getOrignValue(sAttribute2, indexBo2);
                        if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute2, indexBo2)) == "integer")
                        {
                            sCurrent2 = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute2, indexBo2));
                        }
                        else
                        {
                            sCurrent2 = Global.BoInterface.GetValue(sAttribute2, indexBo2);
                        }
                    }
                }
                // Here a side is empty only when it is blank both now and before editing.
                if (sType1 != "" || (sType1 == "" && sType2 == ""))
                {
                    bEmpty1 = this.IsValueEmpty(sCurrent1, sOrigin1);
                }
                else
                {
                    bEmpty1 = this.IsValueEmpty(sCurrent1, sOrigin1);
                }
                bEmpty2 = false;
                if (sAttribute2 != "")
                {
                    if (sType2 != "" || (sType1 == "" && sType2 == ""))
                    {
                        bEmpty2 = this.IsValueEmpty(sCurrent2, sOrigin2);
                    }
                    else
                    {
                        bEmpty2 = this.IsValueEmpty(sCurrent2, sOrigin2);
                    }
                }
                // When neither side was blank and the original values already failed the
                // comparison, the status is returned and nothing is copied.
                if (!bEmpty1 && !bEmpty2)
                {
                    if (!this.CheckConsistencyOriginalValue(sOrigin1, sFunc1, nStart1, nLen1, sOrigin2, sFunc2, nStart2, nLen2, sOper, sType1, sType2,nAttribute1ID,nAttribute2ID))
                    {
                        return this.RCode.StatusEnum(sStatus);
                    }
                }
            }
            // For the copy decision a side is empty when the value passed in is blank after
            // trimming.
            if (sType1 != "" || (sType1 == "" && sType2 == ""))
            {
                bEmpty1 = this.IsValueEmpty(sValue1, sValue1);
            }
            else
            {
                bEmpty1 = this.IsValueEmpty(sValue1, sValue1);
            }
            bEmpty2 = false;
            if (sAttribute2 != "")
            {
                if (sType2 != "" || (sType1 == "" && sType2 == ""))
                {
                    bEmpty2 = this.IsValueEmpty(sValue2, sValue2);
                }
                else
                {
                    bEmpty2 = this.IsValueEmpty(sValue2, sValue2);
                }
            }
            // With no modified flags outside property-change mode, the object at BO index 1 counts
            // as the modified side; the Always variants use this to pick the direction, while the
            // other branches do not test the flags in this mode.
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
            // Two-way copy fills whichever side is blank. Value 1 goes to the second object first;
            // without a second object a blank value 1 takes the constant; otherwise value 2 fills
            // a blank value 1.
            if (sCopyOper == this.RCode.m_Copy_BiDir)
            {
                if (((bModified1 & bPropertyChanged) || !bPropertyChanged) & bEmpty2 && indexBo2 > 0L)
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
                    // Without a second object the constant is written into the first attribute,
                    // and the result is returned at once so the later branch does not write again.
                    if (indexBo2 == 0L & bEmpty1)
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
                    // In property-change mode the second value is copied only when it was
                    // modified; outside that mode modification is not required.
                    if ((bModified2 & bPropertyChanged || !bPropertyChanged) & bEmpty1 && indexBo1 > 0L)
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
                // The Always variant overwrites without the blank test, copying from whichever
                // side was modified, the first side taking precedence.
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
                    // Without a second object the constant is written into the first attribute,
                    // under the same modified rule as the two-way copy.
                    if (indexBo2 == 0L)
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
                // Fills a blank first value from the second. In property-change mode this needs
                // the second value modified, or a constant second value together with a modified
                // first value.
                if (((bModified2 || (bValue2 && bModified1)) && bPropertyChanged || !bPropertyChanged) && bEmpty1 && indexBo1 > 0L)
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
                // The Always variant, or the New variant when the first object is new, overwrites
                // the first value without the blank test; any second object is enough to allow it.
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
                // Fills a blank second value on a second object from the first value, when either
                // side was modified or outside property-change mode.
                if ((((bModified1 | bModified2) && bPropertyChanged || !bPropertyChanged) && bEmpty2) && indexBo2 > 0L)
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
                // The Always variant, or the New variant when the second object is new, overwrites
                // the second value on an existing second object without the blank test.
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

        /// <summary>
        /// Builds the value stored through a function. "substring" splices the new text into the
        /// current value at the 1-based start, replacing up to nLen characters. trim, lower, upper
        /// and "no spaces" transform the new text alone, and any other function name gives an empty
        /// string.
        /// </summary>
        public string ConvertDatabyFunc(string sFunc, long nStart, long nLen, string sNewValue, string sCurrentValue)
        {
            string result = "";
            string sPadding = "";
            switch (sFunc.ToLower())
            {
                case "substring":
                    // A start below 1 leaves the stored value unchanged.
                    if (nStart < 1L)
                    {
                        return sCurrentValue;
                    }
                    // A start more than one past the end pads the current value with spaces up to
                    // that position. Example: "AB" with start 5 becomes "AB" plus three spaces, so
                    // the new text begins at character 5.
                    if (nStart > sCurrentValue.Length + 1)
                    {
                        sPadding = sPadding.PadRight(Convert.ToInt16(nStart) - sCurrentValue.Length);
                        sCurrentValue += sPadding;
                    }
                    // Example: current "ABCDEF", new "xy", start 2 and length 3 give "A" + "xy" +
                    // "EF" = "AxyEF". When the range reaches past the end, the tail is dropped
                    // instead.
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
                // Trims, then removes the inner spaces as well. Example: " a b " becomes "ab".
                case "no spaces":
                    result = sNewValue.Trim();
                    result = result.Replace(" ", "");
                    break;
            }
            return result;
        }

        /// <summary>
        /// Writes one attribute of a business object and reports whether it changed: the old value
        /// is read, the new value written (merged through ConvertDatabyFunc when a function is
        /// given) and read back. Returns the BO's result, -1 when a successful write left the value
        /// unchanged, and SetValueToSupportedTable's result when the BO declines the attribute.
        /// </summary>
        public long SetDataBo(long IndexBo, string sAttribute, string sValue, string sFunc, long nStart, long nLen)
        {
            string sOldValue = "";
            long nItemId = 0L;
            long result = 0L;
            string sNewValue = "";
            string sAttrName = "";
            // '@' marks a display-text name; the write goes to the plain attribute name.
            if (sAttribute.Substring(0, 1) == "@")
            {
                sAttribute = sAttribute.Substring(1);
                sAttrName = sAttribute;
                nItemId = this.GetItemIDbyIndexBo(IndexBo);
                this.DDService.GetItemName2(nItemId);
                if (sAttribute == "-1")
                {
                    return -1L;
                }
                if (sAttribute.ToUpper() == "UOM_CODE")
                {
                    sAttribute = sAttrName;
                }
            }
            // The old value is captured before the write so it can be compared with what is read
            // back afterwards.
            if (sFunc == "")
            {
                if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute, IndexBo)) == "integer")
                {
                    sOldValue = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute, IndexBo));
                }
                else
                {
                    sOldValue = Global.BoInterface.GetValue(sAttribute, IndexBo);
                    // IsValueNull is queried right after the GetValue it refers to; a null old
                    // value then differs from any text that is read back.
                    if (Global.BoInterface.IsValueNull())
                    {
                        sOldValue = null;
                    }
                }
                result = Global.BoInterface.SetValue(sAttribute, sValue, IndexBo);
                // A result of -999 from SetValue sends the write to the joined table through
                // SetValueToSupportedTable.
                if (result == -999)
                {
                    result = this.SetValueToSupportedTable(sAttribute, DDService.GetItemName2(GetItemIDbyIndexBo(IndexBo)), sValue, IndexBo);
                }
            }
            else
            {
                // A function write needs the current value to splice into, so a null value becomes
                // empty text.
                if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute, IndexBo)) == "integer")
                {
                    sOldValue = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute, IndexBo));
                }
                else
                {
                    sOldValue = Global.BoInterface.GetValue(sAttribute, IndexBo);
                }
                if (sOldValue == null)
                {
                    sOldValue = "";
                }
                sValue = this.ConvertDatabyFunc(sFunc, nStart, nLen, sValue, sOldValue);
                result = Global.BoInterface.SetValue(sAttribute, sValue, IndexBo);
            }
            // The value is read back with the same type rules as the old value so the two can be
            // compared.
            if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute, IndexBo)) == "integer")
            {
                sNewValue = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute, IndexBo));
            }
            else
            {
                sNewValue = Global.BoInterface.GetValue(sAttribute, IndexBo);
                if (Global.BoInterface.IsValueNull())
                {
                    sNewValue = null;
                }
            }
            // A successful write that changed nothing returns -1, so callers treat it like a
            // nonzero result; CheckConsistency then compares the values again.
            if (result == 0L && sOldValue == sNewValue)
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
            // Stays 1 on every path that does not throw, so SetDataBo passes 1 back to its
            // callers.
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

                // Two tables are involved: the item's base table and the attribute's own base
                // table, the joined table that is written.
                sOriginalTable = sBS.GetItemData(sItemName, "BASETABLE", false);
                sTableName = this.DDService.GetAttrDataByName(sItemName, sAttribute, "BASETABLE", false);

                //to get primary key of the table
              
                sBS.GetTablePrimaryKey(sTableName, ref childKeys);
                // Only a single-column primary key on the joined table is handled; other key
                // counts write nothing and still return 1.
                if (childKeys.Length != 0)
                {
                    //to get currect value for the respective table and primary key
                
                    switch (childKeys.Length)
                    {
                        case 1:
                            sChildKey = childKeys[0];
                            if (sChildKey.Length > 0)
                            {

                                // The key value is read from the object under the joined table's
                                // key name.
                                sParentValue = Global.BoInterface.GetValue(sChildKey, IndexBo);
                                // When the object gives "-999" for that key, the key is fetched
                                // from the joined table by the base table's first primary key
                                // value instead, or empty text if no row matches.
                                if (sParentValue == "-999")
                                {
                                    sBS.GetTablePrimaryKey(sOriginalTable, ref parentKeys);
                                    sParentKey = parentKeys[0];
                                    sParentValue = Global.BoInterface.GetValue(sParentKey, IndexBo);
                                    StringBuilder query = new StringBuilder();
                                    // Example: child key "EXT_ID", joined table "equip_ext",
                                    // parent key "EQUIP_ID" with value 42 give "Select EXT_ID From
                                    // equip_ext Where EQUIP_ID = 42".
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

                                // Only after the joined table was updated is the items framework
                                // told about the new value.
                                if (SaveToDataBase(sTableName, childKeys, sPrimaryKeyValues, sAttribute, sValue))
                                {
                                    // The filter uses the base table's first key name with the key
                                    // value read earlier.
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
                // Failures are rethrown as SpiRuntimeException rather than returned, so they
                // travel up through CopyData and CheckConsistency to the catch in ActualRuleList,
                // which reports -1.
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
            // Updates one column of one table for the rows matching all key columns. Returns true,
            // or throws SpiRuntimeException when the update fails.
            try
            {
                bool IsSucceed = true;
                // Example: table "equip_ext", attribute SIZE and keys ["EXT_ID"] with values ["7"]
                // set SIZE to the new value where EXT_ID equals "7".
                using (var query = OrmCommandUpdateHelper.Update(new OrmExecuter().Session, x => tableName).Column(x => x[attributeName] = attributeValue))
                {
                    for (int i = 0; i < primaryKeyName.Length; i++)
                    {
                        // The loop index is copied because a lambda captures the variable itself;
                        // all lambdas capturing i would read its final value, which is one past
                        // the last key.
                        int j = i;
                        query.Where(x => x(primaryKeyName[j]) == primaryKeyValue[j]);
                    }
                    // The query object is disposed by the using block after execution; errors are
                    // reported through LastException rather than thrown.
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
                // The wrapped message starts with "Cannot update to Database", and
                // SetValueToSupportedTable wraps it once more.
                throw new SpiRuntimeException("Cannot update to Database " + ex.Message, ex);
            }

        }

        /// <summary>
        /// Prepares the values of a reported violation when an attribute is a display-text ('@')
        /// attribute: it strips the '@' marks, restores the constant's untranslated text and, when
        /// both sides are '@', reads both stored values back from the objects.
        /// </summary>
        private void GetReferenceID(bool bValue, long indexBo1, long indexBo2, string sValueProperty, ref string sValue1, ref string sValue2, ref string sAttr1, ref string sAttr2)
        {
            // Empty names become a single space so that Substring(0, 1) can be taken; the space
            // stays in the output.
            if (sAttr1.Length == 0)
            {
                sAttr1 = " ";
            }
            if (sAttr2.Length == 0)
            {
                sAttr2 = " ";
            }
            // With no '@' on either side the values are left as they were.
            if (sAttr1.Substring(0, 1) != "@" && sAttr2.Substring(0, 1) != "@")
            {
                return;
            }
            // A constant second value is replaced by the untranslated property_value passed in.
            if (bValue)
            {
                sValue2 = sValueProperty;
            }
            // Example: "@UNIT" and "@UNIT" become "UNIT" and "UNIT" with both values read from the
            // objects; "@UNIT" with "SIZE" only strips the first name and keeps the values.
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

        /// <summary>
        /// Appends one violation row to the rule buffer. The item id columns are resolved from the
        /// BO indexes through the relation table, and they are 0 for a constant second side.
        /// </summary>
        public void WriteBufferRow(long nRuleId, string sRuleName, string sDesc, long nResult, string sStatus, string sOperator, bool bValue2, string sAttribute1, string sAttribute2, long indexBo1, long indexBo2, string sValue1, string sValue2, bool bModified1, bool bModified2, string sFunc1, long nStart1, long nLen1, string sFunc2, long nStart2, long nLen2)
        {
            DataRow dataRow;
            long nItem1ID = 0L;
            long nItem2ID = 0L;
            // The buffer is opened on first use if it has no table yet.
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
            // Value2Flg is set only when the second side is a constant; otherwise the column keeps
            // its default.
            if (bValue2)
            {
                dataRow["Value2Flg"] = "1";
            }
            dataRow["attribute1"] = sAttribute1;
            dataRow["attribute2"] = sAttribute2;
            dataRow["value1"] = sValue1;
            dataRow["value2"] = sValue2;
            // Convert.ToInt16 throws for indexes, starts or lengths above 32767.
            dataRow["item1"] = Convert.ToInt16(indexBo1);
            dataRow["item2"] = Convert.ToInt16(indexBo2);
            nItem1ID = this.GetItemIDbyIndexBo(indexBo1);
            nItem2ID = this.GetItemIDbyIndexBo(indexBo2);
            dataRow["item1ID"] = nItem1ID;
            dataRow["item2ID"] = nItem2ID;
            // ItemModified is 1 when the first side was modified, 2 when only the second was, and
            // keeps its default when neither was.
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

        /// <summary>
        /// Combines the filter rows of a rule strictly left to right: each row's logical operator
        /// joins its result to the next row's, without precedence. Example: A (And), B (Or), C
        /// gives (A and B) or C. An empty list passes.
        /// </summary>
        public bool CheckFilter(DataRow[] RFilter, long nRelationID, ref bool bPropertyChanged)
        {
            bool bResult = false;
            bool bValue2 = false;
            string sLogical = "";
            string sOperator = "";
            string sStatus = "";
            string sValue1 = "";
            string sValue2 = "";
            string sCopy = "";
            string sDesc = "";
            bool bFilter = true;
            string sPrevLogical = "";
            string sOperand1 = "";
            string sOperand2 = "";
            bool bModified1 = false;
            bool bModified2 = false;
            string sType1 = "";
            string sType2 = "";
            string sFunc1 = "";
            string sAttribute1 = "";
            string sAttribute2 = "";
            string sFunc2 = "";
            long indexBo1 = 0L;
            long indexBo2 = 0L;
            long nStart1 = 0L;
            long nLen1 = 0L;
            long nStart2 = 0L;
            long nLen2 = 0L;
            long nAttribute1ID = 0L;
            long nAttribute2ID = 0L;
            foreach (DataRow dataRow in RFilter)
            {
                sValue1 = "";
                sValue2 = "";
                sOperator = "";
                sLogical = "";
                bValue2 = false;
                sDesc = "";
                bModified1 = false;
                bModified2 = false;
                sFunc1 = "";
                sFunc2 = "";
                nStart1 = 0L;
                nLen1 = 0L;
                nStart2 = 0L;
                nLen2 = 0L;
                nAttribute1ID = 0L;
                nAttribute2ID = 0L;
                // A row that cannot be read counts as false.
                bResult = ReadConsistencyRow(dataRow, ref sValue1, ref sValue2, ref sOperator, ref sLogical, ref sStatus, ref sCopy, ref bValue2, ref sDesc, ref bModified1, ref bModified2, ref sAttribute1, ref sAttribute2, ref indexBo1, ref indexBo2, ref sOperand1, ref sOperand2, ref sFunc1, ref sFunc2, ref nStart1, ref nLen1, ref nStart2, ref nLen2, ref nAttribute1ID, ref nAttribute2ID);
                if (bResult)
                {
                    // '@' attributes compare as strings; otherwise the data dictionary type is
                    // used, and the object's field type as a fallback.
                    if (sAttribute1.Substring(0, 1) == "@")
                    {
                        sType1 = "string";
                    }
                    else
                    {
                        sType1 = this.DDService.GetDataTypebyAttribute(sAttribute1);
                    }
                    if (sType1 == "")
                    {
                        sType1 = this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute1, indexBo1));
                    }
                    if (sAttribute2 != "")
                    {
                        if (sAttribute2.Substring(0, 1) == "@")
                        {
                            sType2 = "string";
                        }
                        else
                        {
                            sType2 = this.DDService.GetDataTypebyAttribute(sAttribute2);
                        }
                    }
                    if (nRelationID > 0L)
                    {
                        Array sKeyList = null;
                        this.DDService.GetRelationKeyList(nRelationID, ref sKeyList);
                    }
                    // Filters compare current values only, and the caller's flag is cleared
                    // through the ref argument, which changes how the rule's consistency rows are
                    // gated.
                    bPropertyChanged = false;
                    bResult = this.CompareValues(sValue1, sValue2, sOperator, sType1, sType2, indexBo1, indexBo2, bValue2, sAttribute1, sAttribute2, false, nAttribute1ID, nAttribute2ID);
                }
                else
                {
                    bResult = false;
                }
                // A row without a logical operator joins the next row with And.
                if (sLogical == "")
                {
                    sLogical = this.RCode.m_Logical_And;
                }
                // The first row sets the result; later rows combine with it using the previous
                // row's operator.
                if (sPrevLogical == "")
                {
                    bFilter = bResult;
                }
                else if (sPrevLogical == this.RCode.m_Logical_And)
                {
                    bFilter &= bResult;
                }
                else if (sPrevLogical == this.RCode.m_Logical_Or)
                {
                    bFilter |= bResult;
                }
                sPrevLogical = sLogical;
            }
            // The last row's own logical operator is not applied, since no row follows it.
            return bFilter;
        }
        /// <summary>
        /// Replaces a stored value with its lookup text through the attribute's reference SQL, then
        /// applies the function. Returns 0 on success and -1 when there is no SQL, no row, a
        /// failing function or an exception, leaving the value unchanged in the first two cases.
        /// </summary>
        public long GetLookupData(long nAttrID, string sFunc, long nStart, long nLen, ref string sValue)
        {
            string sCommand = "";
            string sError = "";
            try
            {
                sCommand = this.DDService.GetReferenceSql(nAttrID);
                if (sCommand == "")
                {
                    return -1L;
                }
                // Example: "select name from colors where id = ?" with value "3" becomes "...
                // where id = 3", and with value "red" becomes "... where id = 'red'".
                sCommand = sCommand.Replace("= ?", "= " + ToSqlLiteral(sValue));
                DataSet dataFromSql = this.RBase.GetDataFromSql(sCommand, ref sError);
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
                // The function is applied to the lookup text, not to the stored value.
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
        /// <summary>
        /// Reads one operand: it loads the item's attributes, resolves the attribute name and the
        /// object holding it, and returns the value with its modified flag. With bRefData it
        /// returns the display text with '@' put before the name, and the function is applied last.
        /// Returns 0 on success and -1 when no object is registered, the function fails or an
        /// exception occurs.
        /// </summary>
        public long GetItemdata(long nItemID, long nAttrID, string sFunc, long nStart, long nLen, ref string sResult, ref bool bModified, ref string sAttr, ref long nIndex, bool bRefData)
        {
            string sRefText = "";
            try
            {
                // A negative id marks a source of the same item as the target, so its sign is
                // removed before the attribute list is loaded.
                if (nItemID < 0L)
                {
                    this.DDService.RetrieveAttributeListbyItemId(Convert.ToInt32(nItemID * -1L));
                }
                else
                {
                    this.DDService.RetrieveAttributeListbyItemId(Convert.ToInt32(nItemID));
                }
                // The attribute name is resolved after the list load above.
                sAttr = this.DDService.GetAttributeName2(Convert.ToInt32(nAttrID));
                this.DDService.GetDataTypebyAttribute(sAttr);
                // The lookup uses the signed id, so a negated source finds its own slots and not
                // the target in slot 0.
                nIndex = this.GetBoIndex(nItemID);
                if (nIndex == 0L && nItemID == 1459L)
                {
                    nItemID = 1071L;
                    nIndex = this.GetBoIndex(nItemID);
                }
                // A qualified name such as "equip.TAG" keeps only the part after the dot, "TAG".
                if (sAttr.IndexOf(".") > 0)
                {
                    sAttr = sAttr.Substring(sAttr.IndexOf(".") + 1);
                }
                // The modified flag is read before the index is checked, so it is also set for an
                // index of 0, which then returns -1.
                bModified = Global.BoInterface.IsModified(sAttr, nIndex);
                if (nIndex < 1L)
                {
                    return -1L;
                }
                // Integers are read as numbers; other types may come from a joined table through
                // GetValueFromSupportedTable.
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
                // Translation tries the enum text first, then the support-table name for lookup
                // attributes; only a successful translation adds the '@' mark.
                if (bRefData)
                {
                    sRefText = this.DDService.GetEnumText(nAttrID, sResult);
                    if (sRefText != "-1")
                    {
                        sResult = sRefText;
                        sAttr = "@" + sAttr;
                    }
                    else if (this.DDService.IsLookupAttributeID(Convert.ToInt32(nAttrID)))
                    {
                        sRefText = this.GetSupportName(nAttrID, sResult);
                        if (sRefText != "-1")
                        {
                            sResult = sRefText;
                            sAttr = "@" + sAttr;
                        }
                    }
                }
                // A failing function rejects the operand even though the value was read.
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
            // Returns the plain name for an attribute whose lookup name has no dot. A dotted
            // lookup name counts as a joined-table attribute: when it is referenced-from, the
            // relation on its PATH gives the destination columns, whose attribute name is returned
            // without a trailing comma. Any other case, or an error, gives an empty string.
            string result = string.Empty;
            try
            {
                string lookupSql = this.DDService.GetLookupName(nAttrID);

                if (lookupSql.IndexOf('.') > 0)
                {
                    string sItemName = this.DDService.ItemServ.GetAttrDataByID((int)nAttrID, "ITEMNAME", false);
                    // Only referenced-from lookups are resolved; other dotted lookups return the
                    // empty initial result.
                    if (this.DDService.ItemServ.GetAttrDataByName(sItemName, lookupSql, "ISREFERENCEDFROM", true) == "Y")
                    {
                        string relationID = this.DDService.ItemServ.GetAttrDataByName(sItemName, lookupSql, "PATH", true);

                        // The PATH value is taken as the relation id; a value that is not a number
                        // throws and is logged below.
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
                // Errors are logged and produce an empty name, which callers cannot tell apart
                // from an unresolved lookup.
                SPILogger.LogException("Error in Rule Manager: GetLookUpTableAttrNameInBO", ex);
            }

            return result;
        }

        /// <summary>
        /// Reads an attribute's value. An unmodified joined-table attribute (dotted lookup name) is
        /// read from its table by the key values held on the object; otherwise the value comes from
        /// the object, with null kept as null. Errors are logged and give an empty string.
        /// </summary>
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
                // A modified attribute is read from the object, which holds the edit, rather than
                // from the table.
                if (sSql.Contains(".")&&!bModified)
                {
                    // The lookup name is expected to end with '.' and the attribute name. Example:
                    // "equip_ext.SIZE" with attribute "SIZE" gives table "equip_ext".
                    sTableName = sSql.Substring(0, sSql.Length - sAttr.Length - 1);
                    if (!string.IsNullOrEmpty(sTableName))
                    {
                        Spi.Services.Basic.SpiBasicServices SpiBasicServices = new Spi.Services.Basic.SpiBasicServices();
                        // Keys of one or two columns are handled; any other count leaves the
                        // result empty.
                        SpiBasicServices.GetTablePrimaryKey(sTableName, ref sPrimaryKeyName);
                        if (sPrimaryKeyName.Length != 0)
                        {
                            int iKeysCount = sPrimaryKeyName.Length;
                            switch (iKeysCount)
                            {
                                // Example: key "EXT_ID" whose object value is 7 gives "Select SIZE
                                // From equip_ext Where EXT_ID = 7".
                                case 1:
                                    sPrimaryKeyName1 = sPrimaryKeyName[0];
                                    if (sPrimaryKeyName1.Length > 0)
                                    {
                                        // The key is read from the object under the attribute name
                                        // the object uses for it, which GetLookUpTableAttrNameInBO
                                        // resolves.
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
                                // Two key columns are matched together with "and", each value read
                                // from the object under its resolved name.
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
                    // IsValueNull refers to the GetValue just made, so a null field gives null,
                    // which GetItemdata turns into empty text.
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

        /// <summary>
        /// Maps a stored value to its display name through the attribute's reference SQL, or
        /// through SQL built from its data type. Returns the first cell, or "-1" when nothing
        /// matches or an error is logged.
        /// </summary>
        private string GetSupportName(long nAttributeID, string sValue)
        {
            string sql = string.Empty;
            try
            {
                // Non-numeric values are quoted here, so the SQL builders below insert the value
                // as given.
                if (!IsNumber(sValue))
                {
                    sValue = "'" + sValue.Replace("'", "''") + "'";
                }
                string itemName = this.DDService.ItemServ.GetAttrDataByID(Convert.ToInt32(nAttributeID), "ITEMNAME", false);
                string columnName = this.DDService.ItemServ.GetAttrDataByID(Convert.ToInt32(nAttributeID), "COLUMNNAME", false);
                string dataType = this.DDService.ItemServ.GetMetaAttributeDataByName(columnName, "DATATYPE");
                string tableName = GetTableNameFromDataType(dataType);
                // A reference-to attribute supplies its own SQL; every '?' in it is replaced by
                // the value.
                if (this.DDService.ItemServ.GetAttrDataByName(itemName, columnName, "ISREFERENCETO", true) == "Y")
                {
                    sql = this.DDService.ItemServ.GetAttrDataByName(itemName, columnName, "REFERENCETOSQL", true);
                    sql = sql.Replace("?", sValue);
                }
                else
                {
                    // Otherwise the data type decides between a lookup table and the codelist
                    // table.
                    sql = GetSqlByDataType(dataType, itemName, nAttributeID, columnName, tableName, sValue);
                }
                // Only the first column of the first row is used; a DBNull cell converts to empty
                // text.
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
            // A data type starting with 'L' names a lookup entity, and any other first character a
            // codelist. Example: "L12" selects entity 12; "C7" selects codelist 7. An empty data
            // type throws, and GetSupportName logs it.
            if (attributeDataType[0] == 'L')
            {
                return GetSqlForLookup(itemName, itemAttributionId, attributeName, tableName, value);
            }
            return GetSqlForCodelist(tableName, value, attributeDataType);
        }

        /// <summary>
        /// Example: value 3 with data type "C7" gives "Select codelist_text From Codelists Where
        /// codelist_index = 3 and codelist_number = 7".
        /// </summary>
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

        /// <summary>
        /// Builds the name query for a lookup attribute: the key column comes from the lookup
        /// relation of the attribute found in a generated query definition, and the name column
        /// from the table's NAMECOLUMN setting.
        /// </summary>
        private string GetSqlForLookup(string itemName, long itemAttributionId, string attributeName, string tableName, string value)
        {
            IDefinition definition;
            string keyColumn;
            string nameColumn;
            QueryTokenAttribute tokenAttribute;
            SPRelation relation;
            // The query manager is used only to generate the definition and is disposed before the
            // definition is read.
            using (var queryManager = QueryFactory.Default.MakeQueryManager(default(DefinitionType)))
            {
                queryManager.AddItemByName(itemName, false, false).AddAttributeById(itemAttributionId.ToString(), string.Empty);
                definition = queryManager.GenerateIdefinition(RetrieveMode.Data);
            }
            // The attribute is located in the first query token by its attribution id.
            tokenAttribute = definition.QueryTokens.First().Attributes.FirstOrDefault(att => att.AttributionId == itemAttributionId);
            relation = DataPileHelper.Instance.GetLookupTableRelationObj(tokenAttribute.UniqueAttributeId, tokenAttribute.EntityId, tokenAttribute.LookupTableNumber);
            if (relation == null)
            {
                keyColumn = attributeName;
            }
            else
            {
                // When the attribute is one of the relation's source columns, the first
                // destination column is the key; otherwise the first source column is. Without a
                // relation the attribute name itself is the key.
                keyColumn = relation.SOURCE_CORATT_NAMES.Any(att => att.Equals(attributeName)) ? relation.DEST_CORATT_NAMES.First() : relation.SOURCE_CORATT_NAMES.First();
            }
            nameColumn = this.DDService.ItemServ.GetEntityDataByName(tableName, "NAMECOLUMN");
            // A non-numeric value, already quoted by GetSupportName, is matched against the name
            // column instead of the key.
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

        /// <summary>
        /// A lookup data type names an entity number after its 'L', whose table name is read from
        /// the data dictionary; all other types use the codelist table.
        /// </summary>
        private string GetTableNameFromDataType(string attributeDataType)
        {
            if (attributeDataType[0] == 'L')
            {
                return this.DDService.ItemServ.GetEntityDataByEntityNumber(Convert.ToInt32(attributeDataType.Substring(1)), "TABLENAME");
            }
            return "Codelists";
        }

        /// <summary>
        /// True only for a non-empty string of ASCII digits. Example: "42" is a number; "-5", "1.5"
        /// and " 3" are not. A null argument makes IsMatch throw ArgumentNullException.
        /// </summary>
        private bool IsNumber(string strTextEntry)
        {
            Regex nonDigit = new Regex("[^0-9]");
            return strTextEntry != "" && !nonDigit.IsMatch(strTextEntry);
        }

        /// <summary>
        /// Formats a value for SQL: digit-only text stays unquoted, anything else is quoted with
        /// embedded quotes doubled. Example: "42" gives 42, "O'Neil" gives 'O''Neil', and null
        /// gives ''.
        /// </summary>
        private string ToSqlLiteral(string value)
        {
            value = value ?? "";
            if (IsNumber(value))
            {
                return value;
            }
            return "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Applies a value function in place: substring (1-based start), trim, lower, upper, "no
        /// spaces" and length. Unknown names leave the value unchanged; returns 0, or -1 for a
        /// start below 1 or an invalid cast.
        /// </summary>
        public long RunFormula(string sFunc, long nStart, long nLen, ref string sValue)
        {
            // The 1-based start is converted to a 0-based offset before the switch.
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
                        // A start past the end gives empty text, not an error.
                        if (nStart > sValue.Length - 1)
                        {
                            sValue = "";
                            return 0L;
                        }
                        // The length is cut to what remains. Example: "ABCDEF" with start 2 and
                        // length 3 gives "BCD"; with length 10 it gives "BCDEF".
                        if (nLen > sValue.Length - nStart)
                        {
                            nLen = sValue.Length - nStart;
                        }
                        // A length of 0 keeps everything from the start onwards.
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
                    // Replaces the value with its character count as text, e.g. "ABC" becomes "3".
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

        /// <summary>
        /// Tests LHS &lt; RHS according to the first type: floats within tolerance, integers, and
        /// date or time values; text types parse both sides as doubles. Any conversion failure
        /// gives false, as does a non-text type not listed here.
        /// </summary>
        public bool TestLess(object LHS, object RHS, string sType1, string sType2)
        {
            bool result = false;
            double dDiff = 0.0;
            try
            {
                // Type "string", an empty first type, or a string second type falls through to
                // numeric parsing of the text.
                if (!(sType1 == "string") && !(sType1 == "") && !(sType2 == "string"))
                {
                    // A float counts as less when it is smaller, or when the two differ by less
                    // than the tolerance. Example: tolerance 0.01 makes 5.005 < 5.0 true. With
                    // tolerance 0, equal values are not less.
                    if (sType1 == "float")
                    {
                        dDiff = Convert.ToDouble(RHS) - Convert.ToDouble(LHS);
                        if (dDiff > 0.0)
                        {
                            result = true;
                        }
                        else
                        {
                            dDiff *= -1.0;
                            if (dDiff < this.iTolerance)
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
        /// <summary>
        /// Tests equality according to the first type: floats within tolerance, integers, and date
        /// or time values; text types compare their string forms exactly, case included. A
        /// conversion failure or a null operand gives false.
        /// </summary>
        public bool TestEqual(object LHS, object RHS, string sType1, string sType2)
        {
            bool result = false;
            double dDiff = 0.0;
            try
            {
                // Here any type containing "string" counts as text, while TestLess tests for
                // "string" exactly.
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
                                // A non-text type other than float, integer, date, datetime or
                                // time always counts as equal.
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
                        // Two empty floats are equal; one empty and one numeric float fail to
                        // convert and give false.
                        if (LHS.ToString() == "" && RHS.ToString() == "")
                        {
                            result = true;
                        }
                        else
                        {
                            dDiff = Convert.ToDouble(LHS) - Convert.ToDouble(RHS);
                            if (dDiff < 0.0)
                            {
                                dDiff *= -1.0;
                            }
                            // Example: tolerance 0.01 makes 2.0 and 2.009 equal, and 2.0 and 2.02
                            // unequal.
                            if (dDiff <= this.iTolerance)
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
        /// <summary>
        /// Evaluates one operator between two values. Attribute names are first mapped to the names
        /// the objects use, and with bCheckOriginal an operand that is blank both now and before
        /// editing passes without testing. Unknown operators and exceptions give false.
        /// </summary>
        public bool CompareValues(object LHS, object RHS, string sOper, string sType1, string sType2, long iBoIndex1, long iBoIndex2, bool bValue2, string sAttribute1, string sAttribute2, bool bCheckOriginal, long nAttribute1ID, long nAttribute2ID)
        {
            bool result = false;
            string sOrigin2 = "";
            string sCurrent1 = "";
            string sAttribute = "";
            string sCurrent2 = "";
            string sOrigin1 = "";
            bool bEmpty1 = false;
            bool bEmpty2 = false;
            try
            {
                // For a dotted lookup that is not referenced-from, the mapped name is empty, and
                // the Substring calls below then throw and give false.
                sAttribute1 = GetLookUpTableAttrNameInBO(nAttribute1ID, iBoIndex1, sAttribute1);
                if (iBoIndex2 > 0)
                    sAttribute2 = GetLookUpTableAttrNameInBO(nAttribute2ID, iBoIndex2, sAttribute2);
                // Plugin operators have already run in CheckConsistency, so here they always pass.
                if (sOper == this.RCode.m_Compare_ExCalculation || sOper == this.RCode.m_Compare_ExValidation)
                {
                    return true;
                }
                // Empty and not-empty look only at the text of LHS and are decided before the
                // original-value checks.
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
                // With bCheckOriginal, a first operand on an object that was blank and is still
                // blank passes the rule.
                if (bCheckOriginal)
                {
                    if (iBoIndex1 > 0L)
                    {
                        if (sAttribute1.Substring(0, 1) == "@")
                        {
                            sAttribute = sAttribute1.Substring(1);
                            sOrigin1 = Global.BoInterface.getOrignValue(sAttribute, iBoIndex1);
                            if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute, iBoIndex1)) == "integer")
                            {
                                sCurrent1 = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute, iBoIndex1));
                            }
                            else
                            {
                                sCurrent1 = Global.BoInterface.GetValue(sAttribute, iBoIndex1);
                            }
                            this.GetReferencedData(nAttribute1ID, ref sOrigin1);
                            this.GetReferencedData(nAttribute1ID, ref sCurrent1);
                        }
                        else
                        {
                            sOrigin1 = Global.BoInterface.getOrignValue(sAttribute1, iBoIndex1);
                            if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute1, iBoIndex1)) == "integer")
                            {
                                sCurrent1 = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute1, iBoIndex1));
                            }
                            else
                            {
                                sCurrent1 = Global.BoInterface.GetValue(sAttribute1, iBoIndex1);
                            }
                        }
                        if (sType1 != "" || (sType1 == "" && sType2 == ""))
                        {
                            bEmpty1 = this.IsValueEmpty(sCurrent1, sOrigin1);
                        }
                        else
                        {
                            bEmpty1 = this.IsValueEmpty(sCurrent1, sOrigin1);
                        }
                        if (bEmpty1)
                        {
                            return true;
                        }
                    }
                    // The second operand is checked the same way only when it is held on an object
                    // and is not a constant.
                    if (!bValue2 && iBoIndex2 > 0L)
                    {
                        if (sAttribute2.Substring(0, 1) == "@")
                        {
                            sAttribute = sAttribute2.Substring(1);
                            sOrigin2 = Global.BoInterface.getOrignValue(sAttribute, iBoIndex2);
                            if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute, iBoIndex2)) == "integer")
                            {
                                sCurrent2 = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute, iBoIndex2));
                            }
                            else
                            {
                                sCurrent2 = Global.BoInterface.GetValue(sAttribute, iBoIndex2);
                            }
                            this.GetReferencedData(nAttribute2ID, ref sOrigin2);
                            this.GetReferencedData(nAttribute2ID, ref sCurrent2);
                        }
                        else
                        {
                            if (this.DDService.GetTypeName(Global.BoInterface.getFieldType(sAttribute2, iBoIndex2)) == "integer")
                            {
                                sCurrent2 = Convert.ToString(Global.BoInterface.GetValueNumber(sAttribute2, iBoIndex2));
                            }
                            else
                            {
                                sCurrent2 = Global.BoInterface.GetValue(sAttribute2, iBoIndex2);
                            }
                            sOrigin2 = Global.BoInterface.getOrignValue(sAttribute2, iBoIndex2);
                        }
                        if (sType2 != "" || (sType1 == "" && sType2 == ""))
                        {
                            bEmpty2 = this.IsValueEmpty(sCurrent2, sOrigin2);
                        }
                        else
                        {
                            bEmpty2 = this.IsValueEmpty(sCurrent2, sOrigin2);
                        }
                        if (!bValue2 && bEmpty2)
                        {
                            return true;
                        }
                    }
                }
                // The "none" operator always passes.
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
                    // Less-or-equal is equality or less; with a nonzero float tolerance both tests
                    // already accept values within the tolerance.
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
                    // Greater-than swaps the operands of TestLess, so the tolerance applies here
                    // as well.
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
                    // Commas are added around both sides so that whole items match. Example: "B"
                    // against "A,B,C" tests ",A,B,C," for ",B," and passes; "B" against "A, B"
                    // fails because of the space.
                    if (("," + RHS.ToString() + ",").Contains("," + LHS.ToString() + ","))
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
                    // Like is a case-sensitive substring test of the second value within the
                    // first.
                    result = LHS.ToString().Contains(RHS.ToString());
                }
                else if (sOper == this.RCode.m_Compare_Even)
                {
                    if (sType1 == "integer")
                    {
                        // Even and odd apply only to integers; other types fail. Integer division
                        // keeps the test right for negatives: -3 / 2 * 2 is -2, so -3 is odd.
                        long nValue = Convert.ToInt32(LHS);
                        if (nValue == nValue / 2L * 2L)
                        {
                            result = true;
                        }
                    }
                }
                else if (sOper == this.RCode.m_Compare_Odd)
                {
                    if (sType1 == "integer")
                    {
                        long nValue = Convert.ToInt32(LHS);
                        if (nValue != nValue / 2L * 2L)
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
        /// <summary>
        /// One slot of the relation table.
        /// </summary>
        public struct strBoItemRelation
        {
            /// <summary>
            /// Item id of the object in this slot; a source of the same item as the target is
            /// stored negated.
            /// </summary>
            public long nItemId;

            /// <summary>
            /// BO index of the object; 0 marks the slot as free.
            /// </summary>
            public long BoIndex;

            /// <summary>
            /// Set by SetBoCommitFlg after a successful write; CheckRules clears it and commits the
            /// object when the slot came from a relation.
            /// </summary>
            public bool bCommit;

            /// <summary>
            /// The rule relation through which the object was fetched; 0 for the target and for
            /// directly added sources, which CheckRules does not commit.
            /// </summary>
            public long relationId;
        }
    }
}
