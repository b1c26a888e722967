using System;
using System.Linq;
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
            // Reads the symbols of 008_VarSample's VarSample.exe, which the build copies beside
            // this test's assembly.
            PDBInfo info = explorer.Explore(Path.Combine(Path.GetDirectoryName(typeof(SymbolerTest).Assembly.Location), "VarSample.exe"));

            SourceDocumentInfo program = info.SourceDocuments.Single(d => d.Path.Replace('\\', '/').EndsWith("008_VarSample/src/Program.cs"));
            MethodDebugInfo localVars = info.TypeDebugInfos.Single(t => t.Name == "VariableAcc").MethodDebugInfos.Single(m => m.Name == "LocalVars");
            // The root scope's locals come first, then those of its one child scope, the loop body.
            CollectionAssert.AreEqual(new[] { "i", "j", "s", "ss", "ij" }, localVars.LocalDebugInfos.Select(l => l.Name).ToArray());
            ScopeDebugInfo loopBody = localVars.RootScope.ChildScopes.Single();
            Assert.IsTrue(loopBody.StartILOffset > localVars.RootScope.StartILOffset && loopBody.EndILOffset < localVars.RootScope.EndILOffset);
            Assert.IsTrue(localVars.SequencePointDebugInfo.All(sp => sp.DocumentRef == program.Index));
            // The first statement follows the opening brace, a point one column wide.
            SequencePointDebugInfo first = localVars.SequencePointDebugInfo.First(sp => sp.EndLine != sp.StartLine || sp.EndColumn != sp.StartColumn + 1);
            Assert.AreEqual(Array.FindIndex(File.ReadAllLines(program.Path), l => l.Contains("int i = 0;")) + 1, first.StartLine);

            System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(PDBInfo));
            // Passing false overwrites any earlier pdbinfo.xml, written relative to the test's
            // working directory.
            using (StreamWriter file = new StreamWriter(@"pdbinfo.xml", false))
            {
                x.Serialize(file, info);
            }
        }

        [TestMethod]
        public void ExploreSkipsMethodsWithNoBody()
        {
            // Symboler.dll holds interfaces and an extern method, none of which has a symbol entry.
            PDBInfo info = new PDBExplorer().Explore(typeof(PDBExplorer).Assembly.Location);

            MethodDebugInfo openScope = info.TypeDebugInfos.Single(t => t.Name == "IMetaDataDispenser").MethodDebugInfos.Single(m => m.Name == "OpenScope");
            Assert.IsNull(openScope.SequencePointDebugInfo);
            Assert.IsTrue(info.TypeDebugInfos.Single(t => t.Name == "PDBExplorer").MethodDebugInfos.Single(m => m.Name == "Explore").SequencePointDebugInfo.Length > 0);
        }

        [TestMethod]
        public void ExploreMissingFileThrows()
        {
            // The metadata dispenser's OpenScope fails, and its HRESULT comes back as the exception.
            Assert.ThrowsException<FileNotFoundException>(() => new PDBExplorer().Explore("no-such-file.exe"));
        }
    }
}
