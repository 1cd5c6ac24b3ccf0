/*
 * Opens a BoWrapper session step by step without the Session helper and checks the return codes:
 * on success, 1 from getSPISession, 0 from OpenRuleSession and 1 from OpenRuleService; on failure,
 * -1 from either open call.
 */
using System.Data;
using System.Linq;
using Melradex.DataModel.Rules;
using Melradex.Shared.DataConnection;
using Xunit;

namespace RuleTests
{
    public class SessionTests
    {
        [Fact]
        public void OpensARuleSessionAndLoadsTheRuleBase()
        {
            Session.LoadSample();
            BoWrapper objRules = new BoWrapper();

            // getSPISession accepts a null host here and still returns 1.
            Assert.Equal(1, objRules.getSPISession(null));
            Assert.Equal(0, objRules.OpenRuleSession(Session.ConnectionString));
            Assert.Equal(1, objRules.OpenRuleService());

            DataTable dtRules = new RuleBase().GetRuleData.Tables[0];
            // The loaded rule base holds the sample's rules 101 to 110 and 4001, in that order.
            Assert.Equal(new object[] { 101, 102, 103, 104, 105, 106, 107, 108, 109, 110, 4001 }, dtRules.Rows.Cast<DataRow>().Select(row => row["rule_id"]));
        }

        [Fact]
        public void AWrongPasswordFailsTheSession()
        {
            BoWrapper objRules = new BoWrapper();
            objRules.getSPISession(null);

            Assert.Equal(-1, objRules.OpenRuleSession(Session.ConnectionString + ";Password=wrong"));
        }

        [Fact]
        public void AnUnreadableDictionaryFailsTheRuleService()
        {
            Session.LoadSample();
            BoWrapper objRules = new BoWrapper();
            objRules.getSPISession(null);
            Assert.Equal(0, objRules.OpenRuleSession(Session.ConnectionString));
            // Dropping dd_item after the session has opened makes OpenRuleService fail when it
            // reads the dictionary.
            SqlExecuter.Instance.InsertOrUpdate("drop table dd_item");

            Assert.Equal(-1, objRules.OpenRuleService());
        }
    }
}
