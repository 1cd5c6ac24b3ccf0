/*
 * Holds process-wide static references and two append-only logging helpers that write under the
 * folder named by the "temp" environment variable. Writelog draws an indented call tree: nMark is
 * the shared nesting depth, level 0 opens a branch and level 9 closes it, and any other level
 * writes nothing. WritelogRuleInconsistency appends a timestamped block to a second file.
 */
using Melradex.Shared.Log;

using System;
using System.IO;

namespace Melradex.DataModel.Rules
{
    class Global
    {
        /// <summary>
        /// Static references shared by every caller in the process; nothing in this class assigns
        /// them.
        /// </summary>
        public static Communication.Proxy.ProxyObject objMainInterface;
        public static BoWrapper BoInterface;
        static bool bChecked = false;
        //logging
        public static bool bPrevStop = false;
        /// <summary>
        /// Current Writelog depth: raised by each level-0 call and lowered by each level-9 call, so
        /// unmatched starts and stops shift every later line.
        /// </summary>
        public static int nMark = 0;
        /// <summary>
        /// Rebinds the caller's Array variable to a new string[] and copies element by element; it
        /// does not fill the existing array in place.
        /// </summary>
        public static void ConvertStringArray(ref Array arTarget, string[] sSource)
        {
            arTarget = new string[sSource.Length];
            for (int i = 0; i <= sSource.Length - 1; i++)
            {
                arTarget.SetValue(sSource[i], i);
            }
        }
        public static void Writelog(string sMessage, long iLevel)
        {
            string sLogPath;
            string sMark = "";
            StreamWriter w = null;
            try
            {
                sLogPath = Environment.GetEnvironmentVariable("temp") + @"\SPIRules.LOG";
                // Logging is opt-in: without an existing file nothing is written and no file is
                // created.
                if ((File.Exists(sLogPath)))
                {
                    w = File.AppendText(sLogPath);
                }
                else
                {
                    return;
                }

                sMark = "";
                // Example: with nMark 2 a start writes "| | |----------msg" and nMark becomes 3;
                // the matching stop draws nMark-1 = 2 bars, so both lines align, and nMark returns
                // to 2.
                if (iLevel == 0)//start
                {
                    if (nMark > 0)
                    {
                        for (int i = 0; i < nMark; i++)
                        {
                            sMark += "| ";
                        }

                    }
                    sMark += "|----------";
                    w.WriteLine(sMark + sMessage);
                    nMark++;
                    sMark = "";

                }

                bPrevStop = false;
                sMark = "";
                if (iLevel == 9)//stop
                {
                    sMark = "";
                    {
                        if (nMark > 1)
                        {
                            for (int i = 0; i < nMark - 1; i++)
                            {
                                sMark += "| ";
                            }

                        }
                        sMark += "|----------";
                        w.WriteLine(sMark + sMessage);
                        nMark--;
                        bPrevStop = true;
                    }
                   
                }

                w.Close();

            }
            catch (Exception)
            {
                if (w != null)
                {
                    try { w.Close(); } catch { }
                }
            }
        }
        public static void WritelogRuleInconsistency(string sMessage)
        {
            try
            {
                string sFileName;

                sFileName = Environment.GetEnvironmentVariable("temp") + @"\SPIRulesInconsistency.log";
                
                // Four separate appends, each of which opens the file and creates it if needed: a
                // newline, the local timestamp, another newline, then the message. Any failure is
                // swallowed.
                File.AppendAllText(sFileName, Environment.NewLine.ToString());
                File.AppendAllText(sFileName, DateTime.Now.ToString());

                File.AppendAllText(sFileName, Environment.NewLine.ToString());
                File.AppendAllText(sFileName, sMessage);
            }
            catch
            {
            }
        }


    }
}
