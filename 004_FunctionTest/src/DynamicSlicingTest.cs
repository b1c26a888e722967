/*
 * Loads a recorded run of VariableAcc.LocalVars, runs the dynamic slicer over it, and checks the
 * slice of the last string append. RecordedRun finds the example files by climbing from the test
 * assembly's folder. The test expects all ten appends and the declarations of s and ss in that
 * slice, but not the i or j arithmetic.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Documents.ProfilerDocuments;
using DataAccess;
using DynamicSlicer;

using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace FunctionTest
{
    [TestClass]
    public class DynamicSlicingTest
    {
        public DynamicSlicingTest()
        {
        }

        /// <summary>
        /// A file of the recorded run in examples/LocalVarsSlice, found from this test's build
        /// folder upwards.
        /// </summary>
        internal static string RecordedRun(string file)
        {
            string dir = Path.GetDirectoryName(typeof(DynamicSlicingTest).Assembly.Location);
            // Climbs one folder per pass, stopping at the nearest ancestor holding examples.
            while (!Directory.Exists(Path.Combine(dir, "examples")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "examples", "LocalVarsSlice", file);
        }

        [TestMethod]
        public void SliceOfLastAppendInLocalVars()
        {
            // Both recorded files come from the same run of VariableAcc.LocalVars.
            DataContainer dataContainer = Accessor.LoadData(RecordedRun("functions.txt"), RecordedRun("trcFile.txt"));
            Algorithm alg = new Algorithm(dataContainer);
            alg.Run();

            List<SequencePointInstance> appends = dataContainer.SequencePointInstances.Where(spi => spi.SP.SourceCode == "s = s + ss;").ToList();
            Assert.AreEqual(10, appends.Count);
            List<string> slice = alg.Slices[appends.Last()].Select(spi => spi.SP.SourceCode).ToList();
            // Each earlier append feeds s into the last one, so the whole chain of ten must
            // appear.
            CollectionAssert.IsSubsetOf(appends, alg.Slices[appends.Last()].ToList());
            CollectionAssert.Contains(slice, "string s = new string('a', 1);");
            CollectionAssert.Contains(slice, "string ss = \"qwe\";");
            // These lines assign only variables the append never reads.
            CollectionAssert.DoesNotContain(slice, "int ij = i + j;");
            CollectionAssert.DoesNotContain(slice, "i = i + 1;");
        }
    }
}
