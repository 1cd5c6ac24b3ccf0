/*
 * Runs the batch mode tests with the "temp" environment variable pointed at a fresh folder, so the
 * inconsistency log each test writes can be read back and then deleted. xUnit builds a new
 * instance for each test, so the constructor and Dispose bracket every test. Three tests set batch
 * mode 2 before the check; the last one leaves batch mode unset.
 */
using System;
using System.IO;
using Xunit;

namespace RuleTests
{
    public class BatchModeTests : IDisposable
    {
        /// <summary>
        /// Kept so that Dispose can restore it. If it was unset this is null, and restoring null
        /// removes the variable again.
        /// </summary>
        private readonly string m_sTemp = Environment.GetEnvironmentVariable("temp");
        private readonly string m_sLogFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + Path.DirectorySeparatorChar;

        public BatchModeTests()
        {
            Directory.CreateDirectory(m_sLogFolder);
            Environment.SetEnvironmentVariable("temp", m_sLogFolder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("temp", m_sTemp);
            Directory.Delete(m_sLogFolder, true);
        }

        /// <summary>
        /// The inconsistency log Global.WritelogRuleInconsistency writes.
        /// </summary>
        private string InconsistencyLog()
        {
            string sLog = m_sLogFolder + @"\SPIRulesInconsistency.log";
            // Returns "" when no log was written, so a test can assert that nothing was logged.
            return File.Exists(sLog) ? File.ReadAllText(sLog) : "";
        }

        [Fact]
        public void ModeTwoCopiesTheModifiedItemsValueAndCommits()
        {
            Session objSession = new Session();
            objSession.Rules.BatchModeParm(true, 2);
            long nInstrument = objSession.NewBo("instrument", "tag_name=FT-101", "service=Level");
            long nLoop = objSession.LoadBo("loop", "loop_id=1", "loop_name=L-100", "loop_service=Flow");
            objSession.Host.Relate(nInstrument, 1, nLoop);
            // A new instrument with service Level is related through relation 1 to a loaded loop
            // with service Flow. The test expects 2, an accepted buffer, the loop taking Level and
            // one commit of the loop.
            Assert.Equal(2, objSession.Rules.CheckItemRules(0, false, 1, nInstrument));

            Assert.True(objSession.Rules.ViewBuffer());

            Assert.Equal("Level", objSession.Rules.GetValue("loop_service", nLoop));
            Assert.Equal(1, objSession.Host.Commits(nLoop));
            Assert.Equal("", InconsistencyLog());
        }

        [Fact]
        public void ModeTwoPassesOverARowWhoseItemsAreUnmodified()
        {
            Session objSession = new Session();
            objSession.Rules.BatchModeParm(true, 2);
            // Here both BOs are loaded and unmodified. The check still returns 2, but the loop
            // keeps its own value.
            long nInstrument = objSession.LoadBo("instrument", "instrument_id=1", "tag_name=FT-100", "loop_id=1", "service=Flow");
            long nLoop = objSession.LoadBo("loop", "loop_id=1", "loop_name=L-100", "loop_service=Level");
            objSession.Host.Relate(nInstrument, 1, nLoop);
            Assert.Equal(2, objSession.Rules.CheckItemRules(0, false, 1, nInstrument));

            Assert.True(objSession.Rules.ViewBuffer());

            Assert.Equal("Level", objSession.Rules.GetValue("loop_service", nLoop));
        }

        [Fact]
        public void AnErrorIsLoggedAndRefused()
        {
            Session objSession = new Session();
            objSession.Rules.BatchModeParm(true, 2);
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101", "range_min=10", "range_max=5");
            // A range_min of 10 above a range_max of 5 gives 3. The buffer is refused, the Error
            // row is logged and the buffer ends up empty.
            Assert.Equal(3, objSession.Rules.CheckItemRules(0, false, 1, nIndex));

            Assert.False(objSession.Rules.ViewBuffer());

            Assert.Contains("Rule name:Range check ,Description:instrument(FT-101).range_max(5) > instrument(FT-101).range_min(10) ,Status:Error", InconsistencyLog());
            Assert.Empty(objSession.Buffer().Rows);
        }

        [Fact]
        public void ALogBufferIsOnlyLogged()
        {
            Session objSession = new Session();
            long nIndex = objSession.LoadBo("instrument", "instrument_id=1", "tag_name=FT-100", "service=Flow");
            // Clearing service on a loaded BO gives one Log row. The test expects it to be logged
            // while the value stays cleared and the BO is not committed.
            objSession.Rules.SetValue("service", "", nIndex);
            Assert.Equal(1, objSession.Rules.CheckItemRules(0, false, 1, nIndex));

            Assert.True(objSession.Rules.ViewBuffer());

            Assert.Contains("Rule name:Service recorded ,Description:instrument(FT-100).service() Not Empty  ,Status:Log", InconsistencyLog());
            Assert.Equal("", objSession.Rules.GetValue("service", nIndex));
            Assert.Equal(0, objSession.Host.Commits(nIndex));
        }
    }
}
