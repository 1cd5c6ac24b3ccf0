/*
 * Drives rule checks through the BoWrapper of a Session. Each test builds BOs with NewBo or
 * LoadBo, sometimes adds a rule with AddRule, calls CheckItemRules, and then reads the result
 * code, the rule buffer rows or the values the rules wrote back. A nonzero result comes with
 * buffer rows that name each failing rule, with its description and status. Between two checks on
 * the same BO the tests call OpenRuleBuffer, so later assertions see only the later check's rows.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace RuleTests
{
    public class ItemRuleTests
    {
        [Fact]
        public void ABoThatBreaksAnErrorRuleIsAnErrorTheBufferDescribes()
        {
            Session objSession = new Session();
            // A range_min of 10 above a range_max of 5 is what the sample rule "Range check"
            // catches, as its description below shows.
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101", "range_min=10", "range_max=5");

            // The 3 returned here goes with the row status "Error" asserted below.
            Assert.Equal(3, objSession.Rules.CheckItemRules(0, false, 1, nIndex));

            DataRow row = objSession.Row("Range check");
            // The description shows each side as item(tag).attribute(value), with values taken
            // from the BO, and Value1 and Value2 hold the same values as text.
            Assert.Equal("instrument(FT-101).range_max(5) > instrument(FT-101).range_min(10)", row["Description"]);
            Assert.Equal("Error", row["Status"]);
            Assert.Equal("5", row["Value1"]);
            Assert.Equal("10", row["Value2"]);
        }

        [Fact]
        public void ABoThatKeepsEveryRulePasses()
        {
            Session objSession = new Session();
            // With a range of 0 to 100 and both status and service set, the sample rules find
            // nothing: the result is 0 and the buffer stays empty.
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101", "range_min=0", "range_max=100", "status=1", "service=Flow");

            Assert.Equal(0, objSession.Rules.CheckItemRules(0, false, 1, nIndex));
            Assert.Empty(objSession.Buffer().Rows);
        }

        [Fact]
        public void ACopyRuleWritesIntoTheRelatedBoAndCommitsIt()
        {
            Session objSession = new Session();
            // LoadBo registers existing BOs with the host, while NewBo creates a new one through
            // the wrapper; the instrument and the loop start with the same loop_id 1 and service
            // Flow.
            long nInstrument = objSession.LoadBo("instrument", "instrument_id=1", "tag_name=FT-100", "loop_id=1", "service=Flow");
            long nLoop = objSession.LoadBo("loop", "loop_id=1", "loop_name=L-100", "loop_service=Flow");
            // Relation 1 links the instrument to the loop, and the copy rule reaches the loop
            // through this link.
            objSession.Host.Relate(nInstrument, 1, nLoop);
            // Changing service to Level is the change the copy carries over to the loop's
            // loop_service.
            objSession.Rules.SetValue("service", "Level", nInstrument);

            Assert.Equal(0, objSession.Rules.CheckItemRules(0, false, 1, nInstrument));

            Assert.Equal("Level", objSession.Rules.GetValue("loop_service", nLoop));
            // The loop, which the copy wrote, is committed once, while the instrument whose change
            // started the check is not committed.
            Assert.Equal(1, objSession.Host.Commits(nLoop));
            Assert.Equal(0, objSession.Host.Commits(nInstrument));
            long nStart = 0;
            long nCount = 0;
            // ReteriveRelatedItems returns 1 and fills nStart with the loop's index and nCount
            // with 1 for relation 1.
            Assert.Equal(1, objSession.Rules.ReteriveRelatedItems(1, ref nStart, ref nCount, nInstrument));
            Assert.Equal(nLoop, nStart);
            Assert.Equal(1, nCount);
        }

        [Fact]
        public void EachRuleReadsTheBosOfItsOwnRelation()
        {
            Session objSession = new Session();
            // Both added rules compare attribute 105, the instrument's Service, with attribute 203
            // of item 2, and differ only in relation_id: 1 here, 4 in the next rule.
            objSession.AddRule("4002, 'Loop service again', 1, 2, 0, 1", "4502, 'C', 1, 105, 2, 203, 0, 1, 2, ''");
            objSession.AddRule("4003, 'Secondary loop service', 1, 2, 0, 4", "4503, 'C', 1, 105, 2, 203, 0, 1, 2, ''");
            // Rule 4004 has no second item and tests attribute 104 of the instrument alone with
            // compare_oper 8; it is one of the two failing rules below.
            objSession.AddRule("4004, 'Loop tag given', 1, 0, 0, 0", "4504, 'C', 1, 104, 0, 0, 0, 8, 2, ''");
            long nInstrument = objSession.NewBo("instrument", "tag_name=FT-101", "service=Level", "loop_tag=");
            // Over relation 1 the loop has the same service, Level, so 'Loop service again' is not
            // among the failures.
            objSession.Host.Relate(nInstrument, 1, objSession.LoadBo("loop", "loop_id=2", "loop_name=L-200", "loop_service=Level"));
            // Relation 4 holds two loops; L-100 with Flow differs from Level, and that is enough
            // for 'Secondary loop service' to fail even though L-300 matches.
            objSession.Host.Relate(nInstrument, 4, objSession.LoadBo("loop", "loop_id=1", "loop_name=L-100", "loop_service=Flow"));
            objSession.Host.Relate(nInstrument, 4, objSession.LoadBo("loop", "loop_id=3", "loop_name=L-300", "loop_service=Level"));

            // The result 2 matches the rule_status 2 given to both failing rules.
            Assert.Equal(2, objSession.Rules.CheckItemRules(0, false, 1, nInstrument));

            DataRow[] rows = objSession.Buffer().Rows.Cast<DataRow>().ToArray();
            Assert.Equal(new[] { "Secondary loop service", "Loop tag given" }, rows.Select(row => row["Name"]));
            // The description names the loop that did not match, L-100, not L-300.
            Assert.Equal("instrument(FT-101).service(Level) = loop(L-100).loop_service(Flow)", rows[0]["Description"]);
        }

        [Fact]
        public void AnEqualityOnANumberComparesItsValue()
        {
            Session objSession = new Session();
            // The condition compares attribute 107, range_max, with the fixed property_value '100'
            // and carries rule_status 3.
            objSession.AddRule("4002, 'Standard range', 1, 0, 0, 0", "4502, 'C', 1, 107, 0, 0, 0, 1, 3, '100'");
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101", "range_min=0", "range_max=50");

            // With range_max at 50 the check fails with 3; after range_max is set to 100, the same
            // check returns 0.
            Assert.Equal(3, objSession.Rules.CheckItemRules(0, false, 1, nIndex));

            objSession.Rules.OpenRuleBuffer();
            objSession.Rules.SetValue("range_max", "100", nIndex);
            Assert.Equal(0, objSession.Rules.CheckItemRules(0, false, 1, nIndex));
        }

        [Fact]
        public void EvenAndOddTestTheValueAlone()
        {
            Session objSession = new Session();
            // The condition names attribute 101, instrument_id, with compare_oper 11, no second
            // item and no property_value.
            objSession.AddRule("4002, 'Even id', 1, 0, 0, 0", "4502, 'C', 1, 101, 0, 0, 0, 11, 3, ''");
            long nIndex = objSession.NewBo("instrument", "instrument_id=3", "tag_name=FT-101", "range_min=0", "range_max=50");

            // With instrument_id 3 the rule fails; after the change to 4, 'Even id' is absent from
            // the buffer, whatever else the second check finds.
            Assert.Equal(3, objSession.Rules.CheckItemRules(0, false, 1, nIndex));

            objSession.Rules.OpenRuleBuffer();
            objSession.Rules.SetValue("instrument_id", "4", nIndex);
            objSession.Rules.CheckItemRules(0, false, 1, nIndex);
            Assert.Empty(objSession.Buffer().Select("Name = 'Even id'"));
        }

        [Fact]
        public void ABidirectionalCopyWritesIntoALookupAttribute()
        {
            Session objSession = new Session();
            // The condition's property_value '2' is written into fluid_id, a lookup attribute,
            // replacing the 1 set below.
            objSession.AddRule("4002, 'Steam by default', 1, 0, 0, 0", "4502, 'C', 1, 109, 0, 106, 6, 1, 2, '2'");
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101", "fluid_id=1", "range_min=0", "range_max=50");

            objSession.Rules.CheckItemRules(0, false, 1, nIndex);

            // GetValue reads back the lookup's text, Steam, rather than the '2' that was written.
            Assert.Equal("Steam", objSession.Rules.GetValue("fluid_id", nIndex));
        }

        [Fact]
        public void AFailedHostCallIsAFailure()
        {
            Session objSession = new Session();

            // No BO has been created or loaded in this session, and both host calls report the
            // failure as -1.
            Assert.Equal(-1, objSession.Rules.CommitItem(1));
            Assert.Equal(-1, objSession.Rules.CreateItem(1));
        }

        [Fact]
        public void GuiRulesListTheirPropertiesWhenTheirFilterHolds()
        {
            Session objSession = new Session();
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101", "status=2");

            // CheckGUIRules takes the item id and returns the listed properties joined by commas;
            // with status 2 the filter holds and the list is range_min,range_max.
            Assert.Equal("range_min,range_max", objSession.Rules.CheckGUIRules(1));

            objSession.Rules.SetValue("status", "1", nIndex);
            // With status 1 the filter no longer holds and the result is the empty string.
            Assert.Equal("", objSession.Rules.CheckGUIRules(1));
        }

        [Fact]
        public void SystemRuleModeLeavesUserRulesUnchecked()
        {
            Session objSession = new Session();
            long nInstrument = objSession.NewBo("instrument", "tag_name=FT-101", "service=Level");
            long nLoop = objSession.LoadBo("loop", "loop_id=1", "loop_name=L-100", "loop_service=Flow");
            objSession.Host.Relate(nInstrument, 1, nLoop);
            // The instrument's Level service set against the related loop's Flow makes the sample
            // rules return 2 before system mode is turned on.
            Assert.Equal(2, objSession.Rules.CheckItemRules(0, false, 1, nInstrument));
            objSession.Rules.OpenRuleBuffer();

            // With system-level mode on, the same BO passes with 0 and an empty buffer, because
            // user rules are left unchecked.
            objSession.Rules.RuleSystemLevelMode(true);

            Assert.Equal(0, objSession.Rules.CheckItemRules(0, false, 1, nInstrument));
            Assert.Empty(objSession.Buffer().Rows);
        }
    }
}
