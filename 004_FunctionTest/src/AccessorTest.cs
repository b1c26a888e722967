using System.IO;
using System.Linq;
using Documents.ProfilerDocuments;
using DataAccess;
using DynamicSlicer;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace FunctionTest
{
    [TestClass]
    public class AccessorTest
    {
        [TestMethod]
        public void UsesLinkToTheirDefinitions()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "Sample.cs"), new[] { "stmt1", "stmt2", "stmt3", "stmt4", "stmt5" });
            // Caller runs lines 1 to 3 and calls Callee, which runs lines 4 and 5; thread 2 runs
            // the caller too, between the lines of thread 1.
            File.WriteAllLines(Path.Combine(folder, "functions.txt"), new[] { "F1 Caller Sample.cs", "1:1-1:6", "2:1-2:6", "3:1-3:6", "F2 Callee Sample.cs", "4:1-4:6", "5:1-5:6" });
            File.WriteAllLines(Path.Combine(folder, "trace.txt"), new[]
            {
                "1T1E1:1-3:6", "1T1:1-1:6", "1LD7R0:System.String:a",
                "2T1E1:1-3:6", "2T1:1-1:6", "2LDV0:System.Int32:5",
                "1T2:1-2:6", "1LU7R0:System.String:a",
                "1T2E4:1-5:6", "1T4:1-4:6", "1LU0NULL", "1LDV0:System.Int32:1", "1T5:1-5:6", "1LUV0:System.Int32:1", "1T2L4:1-5:6",
                "1LDV1:System.Int32:1",
                "2T2:1-2:6", "2LUV0:System.Int32:5",
                "1T3:1-3:6", "1LU7R0:System.String:a", "1LUV1:System.Int32:1",
                "1T3:1-3:6", "1LU8R0:System.String:b",
                "1T1L1:1-3:6", "2T1L1:1-3:6"
            });
            DataContainer dc;
            try
            {
                dc = Accessor.LoadData(Path.Combine(folder, "functions.txt"), Path.Combine(folder, "trace.txt"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
            Algorithm alg = new Algorithm(dc);
            alg.Run();

            Assert.AreEqual(1, dc.SourceInfos.Count);
            CollectionAssert.AreEqual(new[] { 1, 2 }, dc.ThreadIDs);
            SequencePointInstance[] t1 = dc.RunsByThread[1].ToArray();
            SequencePointInstance[] t2 = dc.RunsByThread[2].ToArray();
            Assert.AreEqual("stmt1 stmt2 stmt4 stmt5 stmt3 stmt3", string.Join(" ", t1.Select(spi => spi.SP.SourceCode)));
            Assert.AreEqual(2, t1[5].RunCounter);

            // A reference use is linked to its definition when the hash is the same.
            CollectionAssert.Contains(alg.Slices[t1[1]].ToList(), t1[0]);
            CollectionAssert.AreEqual(new[] { t1[5] }, alg.Slices[t1[5]].ToList());
            // The callee's local 0 is not the caller's.
            Assert.IsNull(t1[2].Use.Single().DefiningSequencePoint);
            CollectionAssert.AreEqual(new[] { t1[3], t1[2] }, alg.Slices[t1[3]].ToList());
            // After the call, the caller's definition is made by the calling statement, and the
            // caller's local 0 is its own again.
            Assert.AreSame(t1[1], t1[1].Def.Single().DefiningSequencePoint);
            CollectionAssert.AreEquivalent(new[] { t1[4], t1[0], t1[1] }, alg.Slices[t1[4]].ToList());
            // Thread 2's local 0 is its own.
            CollectionAssert.AreEqual(new[] { t2[1], t2[0] }, alg.Slices[t2[1]].ToList());
        }
    }
}
