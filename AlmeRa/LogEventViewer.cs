using System;
using System.Diagnostics;

namespace AlmeRa
{
    /// <summary>
    /// Writes to the event log under the Uranus or the Zenrilin source. A failure to log is
    /// swallowed, so logging never throws at its caller.
    /// </summary>
    public static class LogEventViewer
    {
        public static void WriteToUranusLog(string message, bool isInformation)
        {
            WriteToLog("Uranus", message, isInformation ? EventLogEntryType.Information : EventLogEntryType.Error);
        }

        public static void WriteToZenrilinLog(string message)
        {
            WriteToLog("Zenrilin", message, EventLogEntryType.Error);
        }

        private static void WriteToLog(string source, string message, EventLogEntryType type)
        {
            try
            {
                EventLog eventLog = new EventLog();
                eventLog.Source = source;
                eventLog.WriteEntry(message, type);
            }
            catch (Exception)
            {
            }
        }
    }
}
