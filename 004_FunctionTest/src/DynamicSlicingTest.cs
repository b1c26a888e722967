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

        [TestMethod]
        public void TestMethod1()
        {
            // Both recorded files must come from the same program run; paths are absolute and
            // machine-specific.
            DataContainer dataContainer = Accessor.LoadData(@"c:\School\src\testcs\testcs\bin\Debug\functions.txt", @"c:\School\src\testcs\testcs\bin\Debug\trcFile.txt");
            Algorithm alg = new Algorithm(dataContainer);
            // No assertion follows, so the test fails only if loading or running throws.
            alg.Run();
        }
    }
}
