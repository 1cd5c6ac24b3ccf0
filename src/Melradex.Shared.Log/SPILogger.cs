/*
 * Writes the message and the exception's full text to the Trace listeners.
 */
using System;
using System.Diagnostics;

namespace Melradex.Shared.Log
{
    public static class SPILogger
    {
        public static void LogException(string sMessage, Exception ex)
        {
            Trace.WriteLine(sMessage + ": " + ex);
        }
    }
}
