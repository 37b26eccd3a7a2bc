namespace ReflectionStudio.Core.Events
{
    using ReflectionStudio.Core.Database;
    using ReflectionStudio.Core.Process;
    using System;
    using System.Data;
    using System.Data.OracleClient;
    using System.Threading;

    public enum StatusEventType
    {
        StartProgress
    }

    /// <summary>
    /// Hands the pages' messages to the data classes that answer them and counts their jobs.
    /// </summary>
    public class EventDispatcher
    {
        public static readonly EventDispatcher Instance = new EventDispatcher();

        private int totalJobs;
        private int finishedJobs;

        /// <summary>
        /// Creates the data class WPFExcelReport.[name] for the row and runs its BuildABPOS on the
        /// caller's thread, since the row is bound to the page's grid.
        /// </summary>
        public void RaiseUIMessage(string name, DataRow row, OracleConnection OracleDB, IntexReptServBLClient proxy, INTEXDataSet setUI)
        {
            Type type = Type.GetType("WPFExcelReport." + name + ", WPFExcelReport", true);
            BaseFunction job = (BaseFunction)Activator.CreateInstance(type, OracleDB, proxy, setUI);
            job.ThreadID = Interlocked.Increment(ref totalJobs);
            job.BuildABPOS(row);
        }

        /// <summary>
        /// Counts a finished job and traces the message with its counts filled in.
        /// </summary>
        public void RaiseStatus(string message, StatusEventType type)
        {
            int finished = Interlocked.Increment(ref finishedJobs);
            message = message.Replace("<-FinishedJobs->", finished.ToString()).Replace("<-TotalJobs->", totalJobs.ToString());
            Tracer.Verbose(type.ToString(), message);
        }
    }
}
