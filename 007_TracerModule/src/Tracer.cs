/*
 * Writes an execution trace to a UTF-8 text file, one line per reported event, each line starting
 * with the managed thread id of the caller. The static constructor opens the writer once and
 * truncates any earlier trace. Every public method takes the same lock, so lines from different
 * threads do not interleave. Every method swallows any exception, so a tracing failure never
 * reaches the code being traced. The variable methods share one layout: a kind code, then one of
 * three branches for a value type, a reference or null.
 */
using System;
using System.Runtime.CompilerServices;
using System.IO;
using System.Text;
using System.Threading;

namespace TracerModule
{
    public static class Tracer
    {
		static string traceFile;
        static StreamWriter sw;

        /// <summary>
        /// A single lock shared by every write method, because the writer is shared and its writes
        /// are not synchronized on their own.
        /// </summary>
        static object lockObj;
        static Tracer()
        {
            // A relative path, so it resolves against the process's current working directory.
            traceFile = "trcFile.txt";
            lockObj = new object();

            // If opening fails, sw stays null; each later WriteLine then throws and is caught by
            // that method's own catch, so tracing silently does nothing.
            try
            {
                // Passing false overwrites any existing file instead of appending, so each run
                // starts a fresh trace.
                sw = new StreamWriter(traceFile, false, System.Text.Encoding.UTF8);
                // Flushes after every WriteLine, so lines already written stay in the file if the
                // process ends abruptly.
                sw.AutoFlush = true;
           }
            catch
            {
            }
        }

        public static void DoTrace(uint startLine, uint startColumn, uint endLine, uint endColumn)
        {
            try
            {
                lock (lockObj)
                {
                    // The thread id comes first and "T" separates it from the span; for thread 5
                    // and span 10:3 to 12:7 the line is "5T10:3-12:7".
                    sw.WriteLine("{4}T{0}:{1}-{2}:{3}", startLine, startColumn, endLine, endColumn, Thread.CurrentThread.ManagedThreadId);
                }
            }
            catch
            {
            }
        }
        public static void DoFunc(uint startLine, uint startColumn, uint endLine, uint endColumn, uint functionID, uint action)
        {
            try
            {
                lock (lockObj)
                {
                    // An action of 2 gives 'L', and any other value, including 0, gives 'E'.
                    char c = 'E';
                    if (action == 2)
                      c  = 'L';
                    // No separator sits between the function id and the letter; for thread 5,
                    // function 42, action 2 and span 10:3 to 12:7 the line is "5T42L10:3-12:7".
                    sw.WriteLine("{6}T{5}{4}{0}:{1}-{2}:{3}",startLine, startColumn, endLine, endColumn, c,functionID,Thread.CurrentThread.ManagedThreadId);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A value-type argument arrives boxed; its type still reports IsValueType, which selects
        /// the value branch.
        /// </summary>
        public static void DoLocalVarUse(Object var, uint index) {
            try {
                lock (lockObj) {
                    if (var != null) {
                        Type v_type = var.GetType();
                        if ( true == v_type.IsValueType ) {
                            // For thread 3, index 1 and a boxed int 7, this writes
                            // "3LUV1:System.Int32:7", with the type printed by its full name.
                            sw.WriteLine("{3}LUV{0}:{1}:{2}", index, v_type, var.ToString(), Thread.CurrentThread.ManagedThreadId);
                        }
                        else {
                            // RuntimeHelpers.GetHashCode ignores any GetHashCode override, so the
                            // same object yields the same number on every line that mentions it.
                            // An override of ToString that throws loses the whole line to the
                            // catch.
                            sw.WriteLine("{4}LU{2}R{0}:{1}:{3}", index, v_type, RuntimeHelpers.GetHashCode(var), var.ToString(), Thread.CurrentThread.ManagedThreadId);
                        }
                    }
                    else {
                        // For thread 3 and index 1 this writes "3LU1NULL", with no type because a
                        // null reference has none.
                        sw.WriteLine("{1}LU{0}NULL", index, Thread.CurrentThread.ManagedThreadId);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same three branches as the local-use method, with "LD" in place of "LU".
        /// </summary>
        public static void DoLocalVarDef(Object var, uint index) {
            try {
                lock (lockObj) {
                    if (var != null) {
                        Type v_type = var.GetType();
                        if ( true == v_type.IsValueType ) {
                            sw.WriteLine("{3}LDV{0}:{1}:{2}", index, v_type, var.ToString(), Thread.CurrentThread.ManagedThreadId);
                        } else {
                            sw.WriteLine("{4}LD{2}R{0}:{1}:{3}", index, v_type, RuntimeHelpers.GetHashCode(var), var.ToString(), Thread.CurrentThread.ManagedThreadId);
                        }
                    } else {
                        sw.WriteLine("{1}LD{0}NULL", index, Thread.CurrentThread.ManagedThreadId);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same layout, with "PU" as the kind code; the index identifies a parameter.
        /// </summary>
        public static void DoParamVarUse(Object var, uint index) {
            try {
                lock (lockObj) {
                    if (var != null) {
                        Type v_type = var.GetType();
                        if ( true == v_type.IsValueType ) {
                            sw.WriteLine("{3}PUV{0}:{1}:{2}", index, v_type, var.ToString(), Thread.CurrentThread.ManagedThreadId);
                        }
                        else {
                            sw.WriteLine("{4}PU{2}R{0}:{1}:{3}", index, v_type, RuntimeHelpers.GetHashCode(var), var.ToString(), Thread.CurrentThread.ManagedThreadId);
                        }
                    }
                    else {
                        sw.WriteLine("{1}PU{0}NULL", index, Thread.CurrentThread.ManagedThreadId);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same layout, with "PD" as the kind code.
        /// </summary>
        public static void DoParamVarDef(Object var, uint index) {
            try {
                lock (lockObj) {
                    if (var != null) {
                        Type v_type = var.GetType();
                        if ( true == v_type.IsValueType ) {
                            sw.WriteLine("{3}PDV{0}:{1}:{2}", index, v_type, var.ToString(), Thread.CurrentThread.ManagedThreadId);
                        }
                        else {
                            sw.WriteLine("{4}PD{2}R{0}:{1}:{3}", index, v_type, RuntimeHelpers.GetHashCode(var), var.ToString(), Thread.CurrentThread.ManagedThreadId);
                        }
                    }
                    else {
                        sw.WriteLine("{1}PD{0}NULL", index, Thread.CurrentThread.ManagedThreadId);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same layout, with "FU" as the kind code; the number written after the code is the token
        /// argument, not an index.
        /// </summary>
        public static void DoFieldVarUse(Object var, uint token) {
            try {
                lock (lockObj) {
                    if (var != null) {
                        Type v_type = var.GetType();
                        if ( true == v_type.IsValueType) {
                            sw.WriteLine("{3}FUV{0}:{1}:{2}", token, v_type, var.ToString(), Thread.CurrentThread.ManagedThreadId);
                        }
                        else {
                            sw.WriteLine("{4}FU{2}R{0}:{1}:{3}", token, v_type, RuntimeHelpers.GetHashCode(var), var.ToString(), Thread.CurrentThread.ManagedThreadId);
                        }
                    }
                    else {
                        sw.WriteLine("{1}FU{0}NULL", token, Thread.CurrentThread.ManagedThreadId);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same layout, with "FD" as the kind code and the token in the index position.
        /// </summary>
        public static void DoFieldVarDef(Object var, uint token) {
            try {
                lock (lockObj) {
                    if (var != null) {
                        Type v_type = var.GetType();
                        if ( true == v_type.IsValueType ) {
                            sw.WriteLine("{3}FDV{0}:{1}:{2}", token, v_type, var.ToString(), Thread.CurrentThread.ManagedThreadId);
                        }
                        else {
                            sw.WriteLine("{4}FD{2}R{0}:{1}:{3}", token, v_type, RuntimeHelpers.GetHashCode(var), var.ToString(), Thread.CurrentThread.ManagedThreadId);
                        }
                    }
                    else {
                        sw.WriteLine("{1}FD{0}NULL", token, Thread.CurrentThread.ManagedThreadId);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
