/*
 * Reads an assembly's debug symbols into a PDBInfo tree: source documents first, then for each
 * type its methods, and for each method its nested IL scopes, a flat list of its locals and its
 * sequence points. Explore is the entry point. It builds the document table first because sequence
 * points refer to documents by their position in that table. Types come from a reflection-only
 * load of the same file, and each method's metadata token is the key used to look it up in the
 * symbol reader. The walk writes only into info objects it has just created and keeps no state
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.SymbolStore;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using Documents.PDBDocuments;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
namespace Symboler
{
    public class PDBExplorer  
        
    {
      

        public PDBInfo Explore(string asmPath)
        {
            var handle = SymUtil.GetSymbolReaderForFile(asmPath, asmPath);
            var asm = Assembly.ReflectionOnlyLoadFrom(asmPath);
            PDBInfo pdbInfo = new PDBInfo();
            // This must run before the type walk, since ExploreSequencePoints resolves each
            // point's document against pdbInfo.SourceDocuments.
            GetSourceDocuments(handle, pdbInfo);
            var types = asm.GetTypes();
            // Arrays are sized up front and filled by position, so TypeDebugInfos[i] describes
            // types[i].
            pdbInfo.TypeDebugInfos = new TypeDebugInfo[types.Length];
            var i = 0;
            foreach (var t in types)
            {
                pdbInfo.TypeDebugInfos[i] = new TypeDebugInfo();
                ExploreType(handle, t, pdbInfo.TypeDebugInfos[i], pdbInfo.SourceDocuments);
                i += 1;
            }
            
            return pdbInfo;
        }

        
        void ExploreType(ISymbolReader rdr, Type t, TypeDebugInfo typeDebugInfo, SourceDocumentInfo[] documents)
        {
            typeDebugInfo.Name = t.Name;
            typeDebugInfo.Namespace = t.Namespace;
            typeDebugInfo.Token = t.MetadataToken;
            // DeclaredOnly stops inherited methods from being listed again under each derived
            // type. GetMethods returns no constructors, so constructors get no entries.
            var methods = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic |
                                        BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static);
            typeDebugInfo.MethodDebugInfos = new MethodDebugInfo[methods.Length];
            var i = 0;
            foreach (var m in methods)
            {
                typeDebugInfo.MethodDebugInfos[i] = new MethodDebugInfo();
                ExploreMethod(rdr, m, typeDebugInfo.MethodDebugInfos[i], documents);
                i += 1;
            }
        }

        void ExploreMethod(ISymbolReader rdr, MethodInfo methodReflection, MethodDebugInfo methodDebugInfo, SourceDocumentInfo[] documents)
        {
            methodDebugInfo.Token = methodReflection.MetadataToken;
            methodDebugInfo.Name = methodReflection.Name;
            ISymbolMethod method;
            try
            {
                method = rdr.GetMethod(new SymbolToken(methodReflection.MetadataToken));
            }
            catch (COMException)
            {
                // A method with no body (abstract, interface or extern) has no symbol entry, and
                // the reader fails for it, so only its token and name are recorded.
                return;
            }
            ExploreScopes(method, methodDebugInfo);
            ExploreSequencePoints(method, methodDebugInfo, documents);
        }

        void ExploreSequencePoints(ISymbolMethod m, MethodDebugInfo methodDebugInfo, SourceDocumentInfo[] documents)
        {
            var count = m.SequencePointCount;
            var offsets = new int[count];
            var spDocuments = new ISymbolDocument[count];
            var lines = new int[count];
            var columns = new int[count];
            var endLines = new int[count];
            var endColumns = new int[count];
            // The reader fills the six parallel arrays, which must already be sized to
            // SequencePointCount, and entry i of each array describes the same point.
            m.GetSequencePoints(offsets, spDocuments, lines, columns, endLines, endColumns);
            methodDebugInfo.SequencePointDebugInfo = new SequencePointDebugInfo[count];
            for (var i = 0; i < count; i++)
            {
                // Example: with document A at 0 and B at 1, a point in B gets DocumentRef 1, and a
                // URL that matches no entry gets -1 from FindIndex.
                var sp = new SequencePointDebugInfo();
                sp.ILOffset = offsets[i];
                sp.StartLine = lines[i];
                sp.StartColumn = columns[i];
                sp.EndLine = endLines[i];
                sp.EndColumn = endColumns[i];
                // Documents are matched by URL, and each one's Index is its position in documents.
                sp.DocumentRef = Array.FindIndex(documents, d => d.Path == spDocuments[i].URL);
                methodDebugInfo.SequencePointDebugInfo[i] = sp;
            }
        }

            /// <summary>
            /// The scope tree keeps only IL ranges, while every local from every nested scope goes
            /// into one flat LocalDebugInfos array.
            /// </summary>
            void ExploreScopes(ISymbolMethod m, MethodDebugInfo methodDebugInfo)
        {

            var localDebugInfoList = new List<LocalDebugInfo>();
            methodDebugInfo.RootScope = new ScopeDebugInfo();
            GetVariables(m.RootScope, methodDebugInfo.RootScope, localDebugInfoList );
            methodDebugInfo.LocalDebugInfos = localDebugInfoList.ToArray();
  
        }

        /// <summary>
        /// Walks the scope tree depth first. It copies each scope's IL range into sdi and appends
        /// that scope's locals before those of its children, so an outer scope's locals precede
        /// inner ones in the shared list.
        /// </summary>
        void GetVariables(ISymbolScope scope, ScopeDebugInfo sdi, List<LocalDebugInfo> locals)
        {

            sdi.StartILOffset = scope.StartOffset;
            sdi.EndILOffset = scope.EndOffset;
            foreach (var local in scope.GetLocals())
            {
                var localDebugInfo = new LocalDebugInfo(); 
                localDebugInfo.Index = local.AddressField1;
                localDebugInfo.Name = local.Name;
                locals.Add(localDebugInfo);
            }
            var childScopes = scope.GetChildren();
            // ChildScopes mirrors GetChildren by position, and a leaf scope gets an empty array
            // rather than null.
            sdi.ChildScopes = new ScopeDebugInfo[childScopes.Length];
            int i = 0;

            foreach (var childScope in childScopes)
            {
                sdi.ChildScopes[i] = new ScopeDebugInfo();
                GetVariables(childScope,sdi.ChildScopes[i], locals);
                i += 1;
            }
                      
        }

        /// <summary>
        /// Index is set to the array position, and the DocumentRef lookup in ExploreSequencePoints
        /// depends on that match.
        /// </summary>
        void GetSourceDocuments(ISymbolReader rdr, PDBInfo pdbInfo)
        {
            var documents = rdr.GetDocuments();
            pdbInfo.SourceDocuments = new SourceDocumentInfo[documents.Length];
            var  docIndex = 0;
            foreach (var d in documents)
            {
                var documentInfo = new SourceDocumentInfo();
                documentInfo.Index = docIndex;
                documentInfo.Path = d.URL;
                pdbInfo.SourceDocuments[docIndex] = documentInfo;
                docIndex += 1;
            }
        }
    }
}
