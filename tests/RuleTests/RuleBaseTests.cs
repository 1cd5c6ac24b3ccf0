/*
 * Edits the rule repository through RuleBase, saves it with SaveData, reads it back with
 * RetrieveRuleBase, and checks the stored groups, rules and conditions. Several editing members
 * are static, yet the instance's SaveData writes their changes, so they share state with the
 * RuleBase instance. AddNewRow, IsItemUnique and IsNameExist take "F" for groups and "R" for
 * rules.
 */
using System.Data;
using System.Linq;
using Melradex.DataModel.Rules;
using Melradex.Shared.DataConnection;
using Xunit;

namespace RuleTests
{
    /// <summary>
    /// The rule repository as a rule manager edits it, read back after SaveData.
    /// </summary>
    public class RuleBaseTests
    {
        private static RuleBase OpenRepository()
        {
            // Constructing a Session reloads the sample database and opens the rule session that
            // RuleBase reads from.
            new Session();
            RuleBase objBase = new RuleBase();
            string sErr = "";
            // RetrieveRuleBase returns 1 when the repository loads.
            Assert.Equal(1, objBase.RetrieveRuleBase(ref sErr));
            return objBase;
        }

        private static RuleBase SaveAndReload(RuleBase objBase)
        {
            string sErr = "";
            // sErr is passed as the assertion message, so a failed save shows its cause.
            Assert.True(objBase.SaveData(ref sErr), sErr);
            Assert.Equal(1, objBase.RetrieveRuleBase(ref sErr));
            return objBase;
        }

        private static DataRow[] Rows(DataSet dsData, string sFilter)
        {
            return dsData.Tables[0].Select(sFilter);
        }

        [Fact]
        public void AddsAndRenamesGroupsAndRules()
        {
            RuleBase objBase = OpenRepository();

            // AddNewRow("F", id, name, parent) adds group 4 under group 1; after the rename before
            // saving, the group must still sit under parent 1.
            Assert.True(RuleBase.AddNewRow("F", 4, "Temperatures", 1));
            Assert.True(RuleBase.UpdateGroupData(4, "Temperature"));
            Assert.True(RuleBase.UpdateRuleName(101, "Range order"));
            // Rule 4002 goes into group 3 and is renamed only after it has been saved, which
            // checks that a stored rule can be renamed and saved again.
            Assert.True(RuleBase.AddNewRow("R", 4002, "Level check", 3));
            SaveAndReload(objBase);
            Assert.True(RuleBase.UpdateRuleName(4002, "Level limit"));
            SaveAndReload(objBase);

            Assert.Equal(1, Rows(objBase.GetGroupDset, "group_name = 'Temperature'").Single()["parent_id"]);
            Assert.Single(Rows(objBase.GetRuleData, "rule_id = 101 and rule_name = 'Range order'"));
            Assert.Equal(3, Rows(objBase.GetRuleData, "rule_name = 'Level limit'").Single()["group_id"]);
        }

        [Fact]
        public void SavesAnEditedRuleWithItsConditions()
        {
            RuleBase objBase = OpenRepository();
            // RuleID stays 0, so UpdateDsRuleProperty allocates a new id; the same objRule and
            // objConditions are reused below for three updates.
            RuleData objRule = new RuleData { RuleName = "Tag given", RuleDesc = "An instrument has a tag", RuleEnabled = true, ParentID = 3, RuleItem1ID = 1, RuleStandalone = true };
            RuleConditions objConditions = new RuleConditions();
            objConditions.Add(new RuleCondition { RuleSeq = 1, CondType = "C", Item1ID = 1, Attribute1ID = 102, CompareOper = 8, RuleStatus = 3, Func1 = "", Func2 = "", PropertyValue = "" });
            objBase.GetRuleDataTmp = objRule;
            objBase.GetRuleCondTmp = objConditions;

            // A user rule gets 5001, and its condition takes the next id, 5002.
            Assert.Equal(5001, objBase.UpdateDsRuleProperty());
            objRule.RuleID = 0;
            objRule.RuleLevel = 1;
            objRule.RuleName = "System tag given";
            // With RuleLevel 1 the rule gets 111, right after the sample's 101 to 110, and its
            // condition gets 2001.
            Assert.Equal(111, objBase.UpdateDsRuleProperty());
            objRule.RuleID = 4001;
            objRule.RuleLevel = 0;
            objRule.RuleName = "Loop service";
            objRule.RelationID = 1;
            objRule.RuleEnabled = false;
            // An existing RuleID updates rule 4001 in place; its condition becomes the shared
            // attribute-102 condition, and RuleEnabled false is stored as enable_flg 'N'.
            Assert.Equal(4001, objBase.UpdateDsRuleProperty());
            SaveAndReload(objBase);

            Assert.Equal("An instrument has a tag", Rows(objBase.GetRuleData, "rule_id = 5001").Single()["rule_desc"]);
            Assert.Equal(5002, Rows(objBase.GetRuleCondition, "rule_id = 5001").Single()["rule_detail_id"]);
            Assert.Equal(2001, Rows(objBase.GetRuleCondition, "rule_id = 111").Single()["rule_detail_id"]);
            Assert.Equal("N", Rows(objBase.GetRuleData, "rule_id = 4001").Single()["enable_flg"]);
            Assert.Equal(102, Rows(objBase.GetRuleCondition, "rule_id = 4001").Single()["attribute1_id"]);
            // GetEnabledRuleData leaves out the disabled rule.
            Assert.Empty(Rows(objBase.GetEnabledRuleData, "rule_id = 4001"));

            // Without the id_counter table no new id can be drawn, and UpdateDsRuleProperty
            // returns -1.
            SqlExecuter.Instance.InsertOrUpdate("drop table id_counter");
            Assert.Equal(-1, objBase.UpdateDsRuleProperty());
        }

        [Fact]
        public void DuplicatesARuleUnderAFreeName()
        {
            RuleBase objBase = OpenRepository();

            // DuplicateRule(group, rule) returns the copy's new id; the second copy of the same
            // rule is named "Copy1 of" because "Copy of" is already taken.
            Assert.Equal(5001, objBase.DuplicateRule(3, 4001));
            Assert.Equal(5002, objBase.DuplicateRule(3, 4001));
            // The apostrophe in this name carries into the copy's name and through the save.
            Assert.True(RuleBase.AddNewRow("R", 4002, "Operator's check", 3));
            Assert.Equal(5003, objBase.DuplicateRule(3, 4002));
            SaveAndReload(objBase);

            Assert.Equal("Copy of Loop service", Rows(objBase.GetRuleData, "rule_id = 5001").Single()["rule_name"]);
            Assert.Equal("Copy1 of Loop service", Rows(objBase.GetRuleData, "rule_id = 5002").Single()["rule_name"]);
            // The copy keeps the original condition, including attribute2_id 203.
            Assert.Equal(203, Rows(objBase.GetRuleCondition, "rule_id = 5002").Single()["attribute2_id"]);
            Assert.Equal("Copy of Operator's check", Rows(objBase.GetRuleData, "rule_id = 5003").Single()["rule_name"]);
        }

        [Fact]
        public void DeletesRulesAndGroupsWithTheirContents()
        {
            RuleBase objBase = OpenRepository();
            string sKey = "";
            string[] sDeleted = new string[10];
            long nDeleted = 0;

            // DeleteRule writes the deleted rule's id into sKey as text.
            Assert.True(RuleBase.DeleteRule(4001, ref sKey));
            Assert.Equal("4001", sKey);
            // DeleteGroup fills sDeleted with the ids of the removed groups, child group 2 before
            // group 1, and sets nDeleted to their count.
            Assert.True(RuleBase.DeleteGroup(1, ref sDeleted, ref nDeleted));
            Assert.Equal(new[] { "2", "1" }, sDeleted.Take((int)nDeleted));
            SaveAndReload(objBase);

            // After the save only group 3 remains, and no rule and no rule_detail row is left in
            // the database.
            Assert.Equal(new object[] { 3 }, objBase.GetGroupDset.Tables[0].Rows.Cast<DataRow>().Select(row => row["group_id"]));
            Assert.Empty(objBase.GetRuleData.Tables[0].Rows);
            Assert.Empty(Rows(objBase.GetRuleCondition, "rule_id = 4001"));
            Assert.Empty(SqlExecuter.Instance.Query("select rule_id from rule_detail").Rows);
        }

        [Fact]
        public void OpensARuleWithItsConditions()
        {
            RuleBase objBase = OpenRepository();
            RuleData objRule = new RuleData();
            RuleConditions objConditions = new RuleConditions();

            // OpenRuleData fills the rule and its conditions and returns 1, or -1 for an id such
            // as 999 that does not exist.
            Assert.Equal(1, objBase.OpenRuleData(106, ref objRule, ref objConditions));

            Assert.Equal("Loop exists", objRule.RuleName);
            Assert.Equal(1, objRule.RuleLevel);
            Assert.Equal(new[] { "F", "C" }, objConditions.Cast<RuleCondition>().Select(condition => condition.CondType));
            Assert.Equal(14, objConditions.Item(1).CompareOper);
            Assert.Equal(-1, objBase.OpenRuleData(999, ref objRule, ref objConditions));
        }

        [Fact]
        public void AnswersNameAndReferenceQuestions()
        {
            RuleBase objBase = OpenRepository();

            // IsItemUnique(id, name, type) is false when another row of that type already has the
            // name: "Range check" belongs to rule 101, so it is unique for 101 but not for 102.
            Assert.False(RuleBase.IsItemUnique(102, "Range check", "R"));
            Assert.True(RuleBase.IsItemUnique(101, "Range check", "R"));
            Assert.True(objBase.IsNameExist("F", "Ranges"));
            Assert.False(objBase.IsNameExist("R", "Ranges"));
            // For the same existing name "Loop service", the flag turns the answer from false with
            // true to true with false.
            Assert.False(objBase.CheckUniquenessRuleName("Loop service", true));
            Assert.True(objBase.CheckUniquenessRuleName("Loop service", false));
            // Names with an apostrophe are looked up without a quoting error.
            Assert.True(RuleBase.IsItemUnique(101, "Operator's check", "R"));
            Assert.True(RuleBase.IsItemUnique(3, "Operator's rules", "F"));
            Assert.False(objBase.IsNameExist("R", "Operator's check"));
            Assert.True(objBase.CheckUniquenessRuleName("Operator's check", true));
            // RuleRefGroup is true for group 1, which holds rules, and false for the new empty
            // group 4.
            Assert.True(RuleBase.RuleRefGroup(1));
            RuleBase.AddNewRow("F", 4, "Empty", 3);
            Assert.False(RuleBase.RuleRefGroup(4));
        }

        [Fact]
        public void AFailedQueryReturnsItsError()
        {
            RuleBase objBase = OpenRepository();
            string sErr = "";

            // A failing statement returns a DataSet with no tables and puts the database's error
            // text, which names the table, into sErr.
            Assert.Empty(objBase.GetDataFromSql("select rule_id from no_such_table", ref sErr).Tables);
            Assert.Contains("no_such_table", sErr);
        }

        [Fact]
        public void ExternalValidationFollowsThePreference()
        {
            RuleBase objBase = OpenRepository();
            Assert.True(objBase.ExternalValidationOption());

            SqlExecuter.Instance.InsertOrUpdate("delete from preferences");
            // With the preferences rows deleted, the option reads as false.
            Assert.False(objBase.ExternalValidationOption());
        }
    }
}
