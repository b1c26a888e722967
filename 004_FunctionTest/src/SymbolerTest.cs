using System.Xml.Serialization;
using System.IO;
using Symboler;
using Documents.PDBDocuments;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace FunctionTest
{
    [TestClass]
    public class SymbolerTest
    {
        public SymbolerTest()
        {
        }

        [TestMethod]
        public void SymbolTest()
        {
            PDBExplorer explorer = new PDBExplorer();
            // Reads symbols for a fixed absolute path, so the test only passes where that build
            // output exists.
            PDBInfo info = explorer.Explore(@"c:\School\src\testcs\testcs\bin\Debug\testcs.exe");
            System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(PDBInfo));
            // Passing false overwrites any earlier pdbinfo.xml, written relative to the test's
            // working directory.
            using (StreamWriter file = new StreamWriter(@"pdbinfo.xml", false))
            {
                x.Serialize(file, info);
            }
        }
    }
}
