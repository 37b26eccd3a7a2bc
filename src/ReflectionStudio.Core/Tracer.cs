/*
 * Sends errors and progress to System.Diagnostics.Trace: Error writes the exception's message, a
 * new line, then the source; Verbose writes "source: message".
 */
namespace ReflectionStudio.Core.Events
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Writes errors and progress to System.Diagnostics.Trace.
    /// </summary>
    public static class Tracer
    {
        public static void Error(string source, Exception exception)
        {
            Trace.TraceError("{0}{1}{2}", exception.Message, Environment.NewLine, source);
        }

        public static void Verbose(string source, string message)
        {
            Trace.TraceInformation("{0}: {1}", source, message);
        }
    }
}
