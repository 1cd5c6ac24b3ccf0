/*
 * Checks how rule conditions read the data dictionary and supporting tables. Each test builds a
 * new Session and creates or loads an instrument BO. It then compares CheckItemRules' return
 * value, and either the buffer row for a rule name or database contents. Two tests first add a
 * rule of their own with AddRule.
 */
using System.Data;
using Melradex.Shared.DataConnection;
using Xunit;

namespace RuleTests
{
    public class DictionaryConditionTests
    {
        [Fact]
        public void ACodelistAttributeIsComparedByItsText()
        {
            Session objSession = new Session();
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101", "status=3");

            Assert.Equal(3, objSession.Rules.CheckItemRules(0, false, 1, nIndex));

            // The description shows the codelist attribute by its text, not by the stored number.
            Assert.Equal("instrument(FT-101).@status(Removed) <> Removed", objSession.Row("Removed instrument")["Description"]);
        }

        [Fact]
        public void ALookupAttributeIsComparedByTheLookupTablesName()
        {
            Session objSession = new Session();
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101", "fluid_id=3");

            Assert.Equal(3, objSession.Rules.CheckItemRules(0, false, 1, nIndex));

            Assert.Equal("instrument(FT-101).@fluid_id(Air) <> Air", objSession.Row("Air not a process fluid")["Description"]);
        }

        [Fact]
        public void ALookupValueTheTableLacksKeepsItsValue()
        {
            Session objSession = new Session();
            // The added rule compares fluid_id; 9 is a value the lookup table lacks, and the test
            // expects no row.
            objSession.AddRule("4002, 'Fluid recorded', 1, 0, 0, 0", "4502, 'C', 1, 109, 0, 0, 0, 8, 3, ''");
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101", "fluid_id=9");

            Assert.Equal(0, objSession.Rules.CheckItemRules(0, false, 1, nIndex));
        }

        [Fact]
        public void AValueInASupportingTableIsReadAndWritten()
        {
            Session objSession = new Session();
            long nIndex = objSession.LoadBo("instrument", "instrument_id=1", "tag_name=FT-100", "loop_id=1");
            objSession.Rules.SetValue("tag_name", "FT-101", nIndex);

            // The rule's row holds the new tag as Value1 and the loaded tag as Value2. The check
            // also writes the new tag into instrument_spec for instrument 1.
            Assert.Equal(1, objSession.Rules.CheckItemRules(0, false, 1, nIndex));

            DataRow row = objSession.Row("Spec sheet");
            Assert.Equal("FT-101", row["Value1"]);
            Assert.Equal("FT-100", row["Value2"]);
            Assert.Equal("FT-101", SqlExecuter.Instance.Query("select spec_sheet from instrument_spec where instrument_id = 1").Rows[0][0]);
        }

        [Fact]
        public void AWriteTheDatabaseRefusesFailsTheCheck()
        {
            Session objSession = new Session();
            long nIndex = objSession.LoadBo("instrument", "instrument_id=1", "tag_name=FT-100", "loop_id=1");
            // A 65-character tag makes the database write fail, and the test expects -1 rather
            // than a buffer status.
            objSession.Rules.SetValue("tag_name", new string('F', 65), nIndex);

            Assert.Equal(-1, objSession.Rules.CheckItemRules(0, false, 1, nIndex));
        }

        [Fact]
        public void ALoopTagMustNameAnExistingLoop()
        {
            Session objSession = new Session();
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101", "loop_tag=L-999");

            Assert.Equal(3, objSession.Rules.CheckItemRules(0, false, 1, nIndex));
            Assert.Equal("Error", objSession.Row("Loop exists")["Status"]);

            objSession.Rules.OpenRuleBuffer();
            // After the Error row, pointing loop_tag at L-200 is expected to pass with 0.
            objSession.Rules.SetValue("loop_tag", "L-200", nIndex);
            Assert.Equal(0, objSession.Rules.CheckItemRules(0, false, 1, nIndex));
        }

        [Fact]
        public void ATagIsUniqueInItsLoop()
        {
            Session objSession = new Session();
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-100", "loop_id=1");

            Assert.Equal(3, objSession.Rules.CheckItemRules(0, false, 1, nIndex));
            Assert.Equal("Error", objSession.Row("Unique tag")["Status"]);

            objSession.Rules.OpenRuleBuffer();
            // Moving the same tag to loop 2 is expected to clear the uniqueness error.
            objSession.Rules.SetValue("loop_id", "2", nIndex);
            Assert.Equal(0, objSession.Rules.CheckItemRules(0, false, 1, nIndex));
        }

        [Fact]
        public void AUniquenessScopedByAnEmptyNumberIsChecked()
        {
            Session objSession = new Session();
            objSession.AddRule("4002, 'Unique tag per range', 1, 0, 0, 0", "4502, 'C', 1, 102, 1, 107, 0, 13, 3, ''");
            // Only tag_name is set, and the added uniqueness rule is expected to report nothing.
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101");

            Assert.Equal(0, objSession.Rules.CheckItemRules(0, false, 1, nIndex));
        }
    }
}
