/*
 * Runs rules whose conditions call the RulePlugin plug-in and checks that validation messages,
 * calculated values and load failures reach the rule buffer or the BO. The constructor sets the
 * current directory to the application folder, and the missing-plugin test shows the plug-in is
 * looked for there. Dispose restores the folder afterwards, so each test starts from the same
 * directory.
 */
using System;
using System.IO;
using Xunit;

namespace RuleTests
{
    /// <summary>
    /// The sample rules 'Steam range' and 'Water range' call the plug-in RulePlugin in the application folder.
    /// </summary>
    public class PluginTests : IDisposable
    {
        /// <summary>
        /// Captured when the instance is built, before the constructor body changes the current
        /// directory.
        /// </summary>
        private readonly string m_sFolder = Environment.CurrentDirectory;

        public PluginTests()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = m_sFolder;
        }

        [Fact]
        public void AFailedValidationCarriesThePluginsDescription()
        {
            Session objSession = new Session();
            // fluid_id 2 with a range_max of 500 goes past the 400 in the plug-in's message, so
            // the sample rule 'Steam range' fails with 3.
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101", "fluid_id=2", "range_min=0", "range_max=500");

            Assert.Equal(3, objSession.Rules.CheckItemRules(0, false, 1, nIndex));

            // The plug-in's own text follows the fixed prefix "Custom Validation failed." in the
            // buffer row.
            Assert.Equal("Custom Validation failed. FT-101: a steam range ends at 400", objSession.Row("Steam range")["Description"]);
        }

        [Fact]
        public void ACalculationSetsTheAttributesItReturns()
        {
            Session objSession = new Session();
            // With fluid_id 1 the check returns 0, and the given range of 1 to 5 is replaced by 0
            // and 100.
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101", "fluid_id=1", "range_min=1", "range_max=5");

            Assert.Equal(0, objSession.Rules.CheckItemRules(0, false, 1, nIndex));

            Assert.Equal("0", objSession.Rules.GetValue("range_min", nIndex));
            Assert.Equal("100", objSession.Rules.GetValue("range_max", nIndex));
        }

        [Fact]
        public void ACalculationOnAnotherItemGetsTheModifiedFlagsOfItsNames()
        {
            Session objSession = new Session();
            // The rule is on item 2, the loop; its condition has compare_oper 16, rule_status 1
            // and the plug-in class in property_value, and the result goes to attribute 203.
            objSession.AddRule("4002, 'Loop calculation', 2, 0, 0, 0", "4502, 'C', 2, 203, 0, 0, 0, 16, 1, 'RulePlugin.RangeService'");
            long nLoop = objSession.LoadBo("loop", "loop_id=1", "loop_name=L-100", "loop_service=Flow");
            objSession.Rules.SetValue("loop_name", "L-101", nLoop);

            Assert.Equal(0, objSession.Rules.CheckItemRules(0, false, 1, nLoop));

            // The plug-in receives the modified flag of loop_name, set by the SetValue above, and
            // its answer is stored as loop_service.
            Assert.Equal("loop_name modified: True", objSession.Rules.GetValue("loop_service", nLoop));
        }

        [Fact]
        public void AClassThatIsNoServiceHasNoFunction()
        {
            Session objSession = new Session();
            // RulePlugin.RangeTable is not a service, so no function is found and the rule fails
            // with its status 3.
            objSession.AddRule("4002, 'Range table', 1, 0, 0, 0", "4502, 'C', 1, 107, 0, 0, 0, 15, 3, 'RulePlugin.RangeTable'");
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101", "range_min=0", "range_max=50");

            Assert.Equal(3, objSession.Rules.CheckItemRules(0, false, 1, nIndex));

            Assert.Equal("Custom Validation failed. Function not found", objSession.Row("Range table")["Description"]);
        }

        [Fact]
        public void AMissingPluginIsAnInconsistency()
        {
            string sEmpty = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            // An empty temporary folder as the current directory leaves the plug-in unfound, and
            // the message names the folder that was searched.
            Environment.CurrentDirectory = sEmpty;
            Session objSession = new Session();
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101", "fluid_id=2", "range_min=0", "range_max=500");

            Assert.Equal(3, objSession.Rules.CheckItemRules(0, false, 1, nIndex));

            Assert.Equal("Custom Assembly failed. Cannot find Plugin 'RulePlugin' in " + sEmpty, objSession.Row("Steam range")["Description"]);
            Directory.Delete(sEmpty);
        }
    }
}
