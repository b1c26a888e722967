/*
 * Builds a DataContainer from two text files. LoadFunctions runs first and registers each
 * function, its source file and its sequence points. LoadTrace then replays the trace line by
 * line, with one call stack per thread. Each statement record becomes a numbered
 * SequencePointInstance, and each variable record becomes a usage linked to the latest definition
 * in its scope. The order matters because call records look functions up by id, and statement
 * records look sequence points up in the current function's source. Between lines, the only state
 * kept is the per-thread stacks and one field table shared by all threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Documents.ProfilerDocuments;

namespace DataAccess
{
    /// <summary>
    /// Loads a recorded run: the functions file that the instrumenting profiler writes, and the
    /// trace file that TracerModule.Tracer writes while the instrumented program runs.
    /// </summary>
    public static class Accessor
    {
        /// <summary>
        /// Captures the id, the name, and the rest of the line as the source path, so the path may
        /// contain spaces.
        /// </summary>
        private static readonly Regex FunctionLine = new Regex(@"^F(\d+) (\S+) (.+)$");
        private static readonly Regex RangeLine = new Regex(@"^(\d+):(\d+)-(\d+):(\d+)$");
        /// <summary>
        /// Splits the leading thread id from the record: "12T5:1-5:6" gives thread 12 and record
        /// "T5:1-5:6".
        /// </summary>
        private static readonly Regex ThreadLine = new Regex(@"^(\d+)(.*)$");
        /// <summary>
        /// Captures the function id and E or L. The range is matched but not used, so "T2E4:1-5:6"
        /// enters function 2.
        /// </summary>
        private static readonly Regex CallLine = new Regex(@"^T(\d+)([EL])\d+:\d+-\d+:\d+$");
        /// <summary>
        /// Only the start line and column are captured, because they alone are used to find the
        /// sequence point.
        /// </summary>
        private static readonly Regex StatementLine = new Regex(@"^T(\d+):(\d+)-\d+:\d+$");
        /// <summary>
        /// There are three forms. "V&lt;n&gt;:&lt;type&gt;:&lt;value&gt;" fills groups 3 to 5.
        /// "&lt;hash&gt;R&lt;n&gt;:&lt;type&gt;:&lt;value&gt;" fills groups 6 to 9, and the hash
        /// may be negative. "&lt;n&gt;NULL" fills group 10. The type cannot hold a colon, but the
        /// value can. Example: "LU7R0:System.String:a" is a local use, hash 7, number 0.
        /// </summary>
        private static readonly Regex VariableLine = new Regex(@"^([LPF])([UD])(?:V(\d+):([^:]*):(.*)|(-?\d+)R(\d+):([^:]*):(.*)|(\d+)NULL)$");

        /// <summary>
        /// One call on a thread's stack: its function, the instance of the statement it runs now,
        /// and the latest definition of each of its locals and arguments.
        /// </summary>
        private class Call
        {
            private FunctionInfo _Function;
            /// <summary>
            /// Stays null until the call's first statement record arrives.
            /// </summary>
            private SequencePointInstance _Current;
            /// <summary>
            /// Keyed by kind letter plus number, such as "L0" or "P1".
            /// </summary>
            private Dictionary<string, SequencePointInstance> _Definitions;

            public Call(FunctionInfo function)
            {
                _Function = function;
                _Definitions = new Dictionary<string, SequencePointInstance>();
            }

            public FunctionInfo Function
            {
                get { return _Function; }
            }

            public SequencePointInstance Current
            {
                get { return _Current; }
                set { _Current = value; }
            }

            public Dictionary<string, SequencePointInstance> Definitions
            {
                get { return _Definitions; }
            }
        }

        public static DataContainer LoadData(string functionsFile, string traceFile)
        {
            DataContainer dc = new DataContainer();
            LoadFunctions(dc, functionsFile);
            LoadTrace(dc, traceFile);
            return dc;
        }

        /// <summary>
        /// A line "F&lt;id&gt; &lt;name&gt; &lt;source file&gt;" starts a function, and each
        /// "&lt;startLine&gt;:&lt;startColumn&gt;-&lt;endLine&gt;:&lt;endColumn&gt;" after it is
        /// one of its sequence points. A relative source file is taken from the functions file's
        /// folder.
        /// </summary>
        private static void LoadFunctions(DataContainer dc, string functionsFile)
        {
            // The folder is made absolute, so relative source paths resolve against the functions
            // file rather than the working directory.
            string folder = Path.GetDirectoryName(Path.GetFullPath(functionsFile));
            FunctionInfo function = null;
            foreach (string line in File.ReadAllLines(functionsFile))
            {
                Match m = FunctionLine.Match(line);
                if (m.Success)
                {
                    // Path.Combine keeps the second path when it is rooted. GetFullPath normalizes
                    // the result, so functions naming the same file by equal paths share one
                    // SourceInfo.
                    string path = Path.GetFullPath(Path.Combine(folder, m.Groups[3].Value));
                    SourceInfo si = dc.FindSourceInfoByName(path);
                    if (si == null)
                    {
                        si = new SourceInfo(path);
                        dc.SourceInfos.Add(si);
                    }
                    function = new FunctionInfo(uint.Parse(m.Groups[1].Value), m.Groups[2].Value, si);
                    dc.FunctionInfos.Add(function);
                    continue;
                }
                m = RangeLine.Match(line);
                if (m.Success)
                {
                    // A range line must follow a function line, since function is still null
                    // before the first one.
                    SequencePoint sp = new SequencePoint(function, Number(m, 1), Number(m, 2), Number(m, 3), Number(m, 4));
                    function.SequencePoints.Add(sp);
                    // Each point is also added to its source file, because statement records are
                    // later resolved by position within the whole source.
                    function.SourceInfo.SequencePoints.Add(sp);
                }
                else if (line.Trim().Length > 0)
                {
                    throw new FormatException(functionsFile + ": not a function or sequence point: " + line);
                }
            }
        }

        /// <summary>
        /// Each thread has its own call stack. Locals and arguments are defined per call, fields
        /// per token across the whole trace; a use is linked to the latest definition.
        /// </summary>
        private static void LoadTrace(DataContainer dc, string traceFile)
        {
            // Created lazily per thread on the thread's first record.
            Dictionary<int, Stack<Call>> stacks = new Dictionary<int, Stack<Call>>();
            // Field definitions are keyed only by token, so they are shared across calls and
            // threads.
            Dictionary<string, SequencePointInstance> fields = new Dictionary<string, SequencePointInstance>();
            // The Tracer may still hold the file open for writing.
            using (StreamReader reader = new StreamReader(new FileStream(traceFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Match m = ThreadLine.Match(line);
                    if (!m.Success)
                    {
                        if (line.Trim().Length > 0)
                            throw new FormatException(traceFile + ": not a trace line: " + line);
                        continue;
                    }
                    int tid = Number(m, 1);
                    string record = m.Groups[2].Value;
                    Stack<Call> stack;
                    if (!stacks.TryGetValue(tid, out stack))
                    {
                        stack = new Stack<Call>();
                        stacks.Add(tid, stack);
                        // Threads are registered in order of first appearance, which is why the
                        // accessor test sees 1 then 2.
                        dc.ThreadIDs.Add(tid);
                        dc.RunsByThread.Add(tid, new List<SequencePointInstance>());
                    }

                    if ((m = CallLine.Match(record)).Success)
                    {
                        // E pushes a call with empty definitions, so a callee's local 0 does not
                        // see the caller's. L pops it and restores the caller's Call with its
                        // Current and Definitions unchanged. A pop on an empty stack throws.
                        if (m.Groups[2].Value == "E")
                            stack.Push(new Call(dc.FindFunctionInfoByID(Number(m, 1))));
                        else
                            stack.Pop();
                    }
                    else if ((m = StatementLine.Match(record)).Success)
                    {
                        // A statement needs an entered call on this thread, because Peek throws on
                        // an empty stack.
                        Call call = stack.Peek();
                        SequencePoint sp = call.Function.SourceInfo.FindSequencePointAt(Number(m, 1), Number(m, 2));
                        // MaxCalls counts runs of this point across all threads, and the new
                        // instance takes the count. When stmt3 runs a second time, its instance
                        // gets 2.
                        sp.MaxCalls++;
                        SequencePointInstance spi = new SequencePointInstance(tid, sp.MaxCalls, sp);
                        dc.SequencePointInstances.Add(spi);
                        dc.RunsByThread[tid].Add(spi);
                        // Later variable records on this thread attach to this instance until the
                        // next statement.
                        call.Current = spi;
                    }
                    else if ((m = VariableLine.Match(record)).Success)
                    {
                        AddUsage(m, stack.Peek(), fields);
                    }
                    else
                    {
                        throw new FormatException(traceFile + ": not a trace line: " + line);
                    }
                }
            }
        }

        private static void AddUsage(Match m, Call call, Dictionary<string, SequencePointInstance> fields)
        {
            string kind = m.Groups[1].Value;
            VariableClass variableClass = VariableClass.None;
            int number;
            string runtimeType = null;
            string value = null;
            int? hash = null;
            // The value form fills type and value and leaves hash null.
            if (m.Groups[3].Success)
            {
                variableClass = VariableClass.Value;
                number = Number(m, 3);
                runtimeType = m.Groups[4].Value;
                value = m.Groups[5].Value;
            }
            else if (m.Groups[7].Success)
            {
                variableClass = VariableClass.Reference;
                hash = Number(m, 6);
                number = Number(m, 7);
                runtimeType = m.Groups[8].Value;
                value = m.Groups[9].Value;
            }
            else
            {
                // The null form has only a number. The class stays None, and type, value and hash
                // stay null.
                number = Number(m, 10);
            }

            Dictionary<string, SequencePointInstance> definitions = kind == "F" ? fields : call.Definitions;
            // The kind letter in the key keeps local 0, argument 0 and field 0 apart.
            string key = kind + number;
            // A variable record needs an earlier statement record in the same call, or current is
            // null.
            SequencePointInstance current = call.Current;
            SequencePointInstance defining;
            UsageType usageType = UsageType.Usage;
            // A definition names the current instance as its own defining point and replaces any
            // earlier one. After the callee returns, "LDV1" attaches to the calling statement,
            // which becomes the definition's defining point.
            if (m.Groups[2].Value == "D")
            {
                usageType = UsageType.Definition;
                defining = current;
                definitions[key] = current;
            }
            else
            {
                // With no earlier definition in scope, defining stays null. This is what happens
                // to the callee's first use of local 0.
                definitions.TryGetValue(key, out defining);
            }

            // The regex allows only L, P or F, so anything else here is a field.
            VariableUsage usage;
            if (kind == "L")
                usage = new LocalVariableUsage(number, variableClass, usageType, runtimeType, value, hash, defining);
            else if (kind == "P")
                usage = new ArgumentVariableUsage(number, variableClass, usageType, runtimeType, value, hash, defining);
            else
                usage = new FieldVariableUsage(number, variableClass, usageType, runtimeType, value, hash, defining);
            if (usageType == UsageType.Definition)
                current.Def.Add(usage);
            else
                current.Use.Add(usage);
        }

        /// <summary>
        /// int.Parse throws on a group too long for an int, and on a group that did not match.
        /// </summary>
        private static int Number(Match m, int group)
        {
            return int.Parse(m.Groups[group].Value);
        }
    }
}
