/*
 * Runs the rules engine from the command line against one business object. It registers a
 * HostProxy as the host in Global before the BoWrapper is created and used. It then opens the rule
 * session, service and buffer in that order and creates a BO of the given item type. It sets each
 * property=value pair, checks the item rules and shows the buffer. Finally it prints the BO's
 * values as the host holds them after the check, and the GUI rule result. It exits with 2 on bad
 * arguments, 1 when the session cannot be opened and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using Melradex.DataModel.Rules;
using Melradex.Host;

namespace RuleHost
{
    /// <summary>
    /// Does the host application's part: opens a rule session, creates a business object with the
    /// values given, checks its rules, shows the rule buffer and lists the object's GUI rules.
    /// Usage: RuleHost.exe "connection string" item-type [--batch N] property=value ...
    /// </summary>
    public static class Program
    {
        private const string Usage = "Usage: RuleHost.exe \"connection string\" item-type [--batch N] property=value ...";

        public static int Main(string[] args)
        {
            // Only the connection string and the item type are required; with no pairs the BO is
            // checked as created.
            if (args.Length < 2)
            {
                Console.WriteLine(Usage);
                return 2;
            }

            HostProxy objHost = new HostProxy();
            Melradex.Core.Initialize.Global.Instance.Proxy = objHost;
            BoWrapper objRules = new BoWrapper();
            objRules.getSPISession(objHost);
            // Nothing else is opened when the session fails, so the program leaves before touching
            // the service or the buffer.
            if (objRules.OpenRuleSession(args[0]) != 0)
            {
                Console.WriteLine("Cannot open the rule session.");
                return 1;
            }
            objRules.OpenRuleService();
            objRules.OpenRuleBuffer();

            List<string> sValues = new List<string>(args);
            // Drops the connection string and item type, so only options and pairs remain.
            sValues.RemoveRange(0, 2);
            // Only the first "--batch" counts, and it may stand anywhere among the pairs; its
            // value is the argument after it.
            int nBatch = sValues.IndexOf("--batch");
            bool bBatch = nBatch >= 0;
            if (bBatch)
            {
                // For example, with "cs instrument tag=X --batch", sValues is ["tag=X", "--batch"]
                // and nBatch is 1; since 2 >= 2 there is no value, so the usage is shown.
                if (nBatch + 1 >= sValues.Count)
                {
                    Console.WriteLine(Usage);
                    return 2;
                }
                objRules.BatchModeParm(true, Convert.ToInt64(sValues[nBatch + 1]));
                // Removes the flag and its value, so the loop below sees only pairs.
                sValues.RemoveRange(nBatch, 2);
            }

            long nIndex = objRules.CreateBo(args[1]);
            foreach (string sValue in sValues)
            {
                // Splits at the first '='. So "a=b=c" sets a to "b=c", and "a=" sets a to "".
                int nEqual = sValue.IndexOf('=');
                if (nEqual < 0)
                {
                    // Pairs before this one have already been written to the BO when the program
                    // stops here.
                    Console.WriteLine(Usage);
                    return 2;
                }
                objRules.SetValue(sValue.Substring(0, nEqual), sValue.Substring(nEqual + 1), nIndex);
            }

            Console.WriteLine("CheckItemRules: " + objRules.CheckItemRules(0, false, 1, nIndex));
            Console.WriteLine("ViewBuffer: " + objRules.ViewBuffer());
            foreach (KeyValuePair<string, string> value in objHost.Values(nIndex))
            {
                Console.WriteLine("  " + value.Key + " = " + value.Value);
            }
            Console.WriteLine("CheckGUIRules: " + objRules.CheckGUIRules(1));
            objRules.CloseRuleBase();
            return 0;
        }
    }
}
