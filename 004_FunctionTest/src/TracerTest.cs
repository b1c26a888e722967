/*
 * Calls every Tracer entry point from the test thread: one statement, one enter and leave pair,
 * and each of the six variable kinds with a value, a reference and a null. It then checks that the
 * tail of trcFile.txt matches the expected records exactly.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using TracerModule;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace FunctionTest
{
    [TestClass]
    public class TracerTest
    {
        [TestMethod]
        public void EveryKindOfLine()
        {
            int tid = Thread.CurrentThread.ManagedThreadId;
            string reference = new string('r', 3);
            // Reference records carry the object's identity hash, so the expected line uses
            // RuntimeHelpers.GetHashCode rather than the string's own hash.
            int hash = RuntimeHelpers.GetHashCode(reference);
            Tracer.DoTrace(1, 2, 3, 4);
            Tracer.DoFunc(1, 2, 3, 4, 5, 1);
            Tracer.DoFunc(1, 2, 3, 4, 5, 2);
            Action<object, uint>[] calls = { Tracer.DoLocalVarUse, Tracer.DoLocalVarDef, Tracer.DoParamVarUse, Tracer.DoParamVarDef, Tracer.DoFieldVarUse, Tracer.DoFieldVarDef };
            string[] kinds = { "LU", "LD", "PU", "PD", "FU", "FD" };
            // The sixth DoFunc argument picks the record: 1 gives E and 2 gives L. The function id
            // 5 comes before it, as in "5E1:2-3:4".
            string expected = tid + "T1:2-3:4\n" + tid + "T5E1:2-3:4\n" + tid + "T5L1:2-3:4\n";
            for (int k = 0; k < calls.Length; k++)
            {
                calls[k](7, 6);
                calls[k](reference, 6);
                calls[k](null, 6);
                expected += tid + kinds[k] + "V6:System.Int32:7\n" + tid + kinds[k] + hash + "R6:System.String:rrr\n" + tid + kinds[k] + "6NULL\n";
            }

            // The Tracer keeps trcFile.txt open in the working directory.
            using (StreamReader reader = new StreamReader(new FileStream("trcFile.txt", FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                string[] lines = reader.ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                // There are 21 lines: 3 from the statement and call records, plus 6 kinds times 3
                // records each. Taking only the last ones skips anything written to the file
                // earlier.
                Assert.AreEqual(expected, string.Join("\n", lines.Skip(lines.Length - 21)) + "\n");
            }
        }
    }
}
