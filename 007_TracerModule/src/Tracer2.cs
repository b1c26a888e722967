/*
 * Opens a UTF-8 trace file when the class is first used, overwriting any earlier contents, and
 * flushes the buffered writer when the process exits. The public Do methods are static entry
 * points that take source spans, ids and variable values.
 */
using System;
using System.Text;
using System.IO;

namespace TracerModule
{
    public static class Tracer2
    {
        private static object lockObj = new Object();
        private static StreamWriter sw;
        /// <summary>
        /// A relative path, so the file is created in the process's current working directory.
        /// </summary>
        private static string traceFile = "trcFile.txt";

        static Tracer2()
        {
            // If opening the file throws, the exception is swallowed: sw stays null and the exit
            // handler is never registered.
            try
            {
                // Passing false for append truncates any existing file at the start of each run.
                sw = new StreamWriter(traceFile, false, Encoding.UTF8);
                // Set up a listener on the process exit to flush the file buffer when we quit
                AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
            }
            catch
            {
            }
        }

        static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            // StreamWriter buffers its writes, so without this flush the tail of the trace could
            // be lost. The handler is registered only after sw was created, so sw is non-null
            // here.
            sw.Flush();
        }

        public static void DoFunc(uint startLine, uint startColumn, uint endLine, uint endColumn, uint functionID, uint action)
        {
        }

        public static void DoTrace(uint startLine, uint startColumn, uint endLine, uint endColumn)
        {
        }

        public static void DoFieldVarDef(object var, uint token)
        {
        }

        public static void DoFieldVarUse(object var, uint token)
        {
        }

        public static void DoLocalVarDef(object var, uint index)
        {
        }

        public static void DoLocalVarUse(object var, uint index)
        {
        }

        public static void DoParamVarDef(object var, uint index)
        {
        }

        public static void DoParamVarUse(object var, uint index)
        {

        }
    }
}
