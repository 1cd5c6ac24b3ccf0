using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Melradex.DataModel.Rules;
using Melradex.Host;
using Melradex.Shared.DataConnection;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RuleTests
{
    /// <summary>
    /// A rule session as the host opens it, on the sample database loaded anew.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// MELRADEX_DB overrides the local default. All tests share this one database, so parallel
        /// runs are disabled.
        /// </summary>
        public static readonly string ConnectionString = Environment.GetEnvironmentVariable("MELRADEX_DB")
            ?? "Server=127.0.0.1;Port=3307;Database=melradex;User ID=root";

        public readonly HostProxy Host = new HostProxy();
        public readonly BoWrapper Rules = new BoWrapper();

        /// <summary>
        /// Each session reloads the sample first, so every test starts from the same data.
        /// </summary>
        public Session()
        {
            LoadSample();
            Melradex.Core.Initialize.Global.Instance.Proxy = Host;
            Rules.getSPISession(Host);
            // OpenRuleSession signals success with 0, while OpenRuleService signals it with 1.
            Assert.Equal(0, Rules.OpenRuleSession(ConnectionString));
            Assert.Equal(1, Rules.OpenRuleService());
            Rules.OpenRuleBuffer();
        }

        public static void LoadSample()
        {
            string sDb = Path.Combine(RepositoryFolder(), "db");
            using (MySqlConnection objConnection = new MySqlConnection(ConnectionString))
            {
                objConnection.Open();
                foreach (string sFile in new[] { "schema.sql", "sample.sql" })
                {
                    // Each file runs as one multi-statement command, with the schema before the
                    // data.
                    new MySqlCommand(File.ReadAllText(Path.Combine(sDb, sFile)), objConnection).ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Walks up from the output folder to the first folder that holds db/schema.sql.
        /// </summary>
        public static string RepositoryFolder()
        {
            string sFolder = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(sFolder, "db", "schema.sql")))
            {
                sFolder = Path.GetDirectoryName(sFolder.TrimEnd(Path.DirectorySeparatorChar));
            }
            return sFolder;
        }

        /// <summary>
        /// Creates a new BO and sets the values given as property=value.
        /// </summary>
        public long NewBo(string sItemType, params string[] sValues)
        {
            long nIndex = Rules.CreateBo(sItemType);
            foreach (string sValue in sValues)
            {
                // Only the text between the first and second '=' is used as the value.
                string[] sPair = sValue.Split('=');
                Assert.Equal(0, Rules.SetValue(sPair[0], sPair[1], nIndex));
            }
            return nIndex;
        }

        /// <summary>
        /// Loads an existing BO with the values given as property=value.
        /// </summary>
        public long LoadBo(string sItemType, params string[] sValues)
        {
            // A repeated property name makes ToDictionary throw.
            return Host.LoadBo(sItemType, sValues.Select(sValue => sValue.Split('=')).ToDictionary(sPair => sPair[0], sPair => sPair[1]));
        }

        /// <summary>
        /// Adds a rule (rule_id, rule_name, item1_id, item2_id, rule_type, relation_id) with one condition
        /// (rule_detail_id, condition_type, item1_id, attribute1_id, item2_id, attribute2_id, copy_oper,
        /// compare_oper, rule_status, property_value) and loads the rule base again; it is checked after the sample's rules.
        /// </summary>
        public void AddRule(string sRule, string sCondition)
        {
            // The first field is the rule id. It is reused as the condition's rule_id and as
            // priority, so added rules sort after the sample's.
            string sRuleID = sRule.Split(',')[0];
            SqlExecuter.Instance.InsertOrUpdate("insert into rule_general (rule_id, rule_name, item1_id, item2_id, rule_type, relation_id, enable_flg, standalone_flg, priority)"
                + " values (" + sRule + ", 'Y', 'Y', " + sRuleID + ")");
            SqlExecuter.Instance.InsertOrUpdate("insert into rule_detail (rule_id, rule_seq, rule_detail_id, condition_type, item1_id, attribute1_id, item2_id,"
                + " attribute2_id, copy_oper, compare_oper, rule_status, property_value) values (" + sRuleID + ", 1, " + sCondition + ")");
            Assert.Equal(1, Rules.OpenRuleService());
        }

        /// <summary>
        /// The rule buffer's row of the rule.
        /// </summary>
        public DataRow Row(string sRuleName)
        {
            // Single throws unless exactly one buffer row has the name.
            return Buffer().Select("Name = '" + sRuleName + "'").Single();
        }

        /// <summary>
        /// The rows of the rule buffer the session holds.
        /// </summary>
        public DataTable Buffer()
        {
            // These are non-public fields read by reflection, so the names must match the field
            // declarations.
            object objRule = Field(Rules, "CRule");
            DataSet dsBuffer = (DataSet)Field(Field(objRule, "RuleBufferResult"), "dsBuffer");
            return dsBuffer.Tables[0];
        }

        private static object Field(object objOwner, string sName)
        {
            return objOwner.GetType().GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(objOwner);
        }
    }
}
