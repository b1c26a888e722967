using System;
using System.Linq;
using DataAccess;
using Documents.ProfilerDocuments;
using DynamicSlicer;
using TracerModule;

namespace LocalVarsSlice
{
    /// <summary>
    /// Example, run from the repository's root: records a run of VariableAcc.LocalVars of
    /// 008_VarSample in trcFile.txt, loads it with the functions.txt beside this file, and prints
    /// the slice of the last "s = s + ss;", one statement a line in time order.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            LocalVars();
            DataContainer dc = Accessor.LoadData("examples/LocalVarsSlice/functions.txt", "trcFile.txt");
            Algorithm alg = new Algorithm(dc);
            alg.Run();
            SequencePointInstance last = dc.SequencePointInstances.Last(spi => spi.SP.SourceCode == "s = s + ss;");
            foreach (SequencePointInstance spi in alg.Slices[last].OrderBy(spi => spi.TimeStamp))
            {
                Console.WriteLine("{0}:{1} {2}", spi.SP.StartLine, spi.SP.StartColumn, spi.SP.SourceCode);
            }
        }

        /// <summary>
        /// LocalVars' statements with the Tracer calls that the instrumenting profiler inserts:
        /// each statement's range first, then the variables it reads, then the one it writes.
        /// </summary>
        static void LocalVars()
        {
            Tracer.DoFunc(20, 5, 33, 6, 1, 1);
            Tracer.DoTrace(21, 7, 21, 17);
            int i = 0;
            Tracer.DoLocalVarDef(i, 0);
            Tracer.DoTrace(22, 7, 22, 18);
            int j = 10;
            Tracer.DoLocalVarDef(j, 1);
            Tracer.DoTrace(23, 7, 23, 37);
            string s = new string('a', 1);
            Tracer.DoLocalVarDef(s, 2);
            Tracer.DoTrace(24, 7, 24, 25);
            string ss = "qwe";
            Tracer.DoLocalVarDef(ss, 3);
            while (true)
            {
                Tracer.DoTrace(28, 7, 28, 17);
                Tracer.DoLocalVarUse(i, 0);
                Tracer.DoLocalVarUse(j, 1);
                if (!(i < j))
                    break;
                Tracer.DoTrace(29, 9, 29, 24);
                Tracer.DoLocalVarUse(i, 0);
                Tracer.DoLocalVarUse(j, 1);
                int ij = i + j;
                Tracer.DoLocalVarDef(ij, 4);
                Tracer.DoTrace(30, 9, 30, 20);
                Tracer.DoLocalVarUse(s, 2);
                Tracer.DoLocalVarUse(ss, 3);
                s = s + ss;
                Tracer.DoLocalVarDef(s, 2);
                Tracer.DoTrace(31, 9, 31, 19);
                Tracer.DoLocalVarUse(i, 0);
                i = i + 1;
                Tracer.DoLocalVarDef(i, 0);
            }
            Tracer.DoFunc(20, 5, 33, 6, 1, 2);
        }
    }
}
