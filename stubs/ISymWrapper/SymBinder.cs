// Stand-in for the framework's Windows-only ISymWrapper.dll. SymBinder.GetReader reads the module's
// portable PDB through Mono.Cecil and answers the symbol store members that Symboler calls: the
// documents, a method by token, its scopes with their locals, and its sequence points. Members
// that nothing calls throw NotSupportedException.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace System.Diagnostics.SymbolStore
{
    public class SymBinder
    {
        /// <summary>
        /// The module is read again from filename, so importer is not used; the PDB is looked up
        /// beside the module, as Mono.Cecil does, so searchPath is not used either.
        /// </summary>
        public ISymbolReader GetReader(IntPtr importer, string filename, string searchPath)
        {
            ReaderParameters parameters = new ReaderParameters();
            parameters.ReadSymbols = true;
            // The framework's reader works through the unmanaged symbol store. This one reads the
            // whole module again with Mono.Cecil on each call, so every reader holds its own
            // ModuleDefinition.
            return new SymReader(ModuleDefinition.ReadModule(filename, parameters));
        }
    }

    internal class SymReader : ISymbolReader
    {
        private ModuleDefinition _Module;
        // One document object per URL, in the order the methods first name them.
        private Dictionary<string, SymDocument> _Documents;

        public SymReader(ModuleDefinition module)
        {
            _Module = module;
            _Documents = new Dictionary<string, SymDocument>();
            foreach (TypeDefinition type in module.GetTypes())
                foreach (MethodDefinition method in type.Methods)
                    foreach (SequencePoint point in method.DebugInformation.SequencePoints)
                        GetDocument(point.Document);
        }

        public SymDocument GetDocument(Document document)
        {
            SymDocument symDocument;
            if (!_Documents.TryGetValue(document.Url, out symDocument))
            {
                symDocument = new SymDocument(document.Url);
                _Documents.Add(document.Url, symDocument);
            }
            return symDocument;
        }

        public ISymbolDocument[] GetDocuments()
        {
            return new List<ISymbolDocument>(_Documents.Values).ToArray();
        }

        /// <summary>
        /// A method with no body has no symbol entry, and the reader fails with E_FAIL for it.
        /// </summary>
        public ISymbolMethod GetMethod(SymbolToken method)
        {
            MethodDefinition definition = (MethodDefinition)_Module.LookupToken(method.GetToken());
            if (!definition.HasBody)
                throw new COMException("No symbol entry for the method.", unchecked((int)0x80004005));
            return new SymMethod(this, definition);
        }

        public SymbolToken UserEntryPoint { get { throw new NotSupportedException(); } }
        public ISymbolDocument GetDocument(string url, Guid language, Guid languageVendor, Guid documentType) { throw new NotSupportedException(); }
        public ISymbolVariable[] GetGlobalVariables() { throw new NotSupportedException(); }
        public ISymbolMethod GetMethod(SymbolToken method, int version) { throw new NotSupportedException(); }
        public ISymbolMethod GetMethodFromDocumentPosition(ISymbolDocument document, int line, int column) { throw new NotSupportedException(); }
        public ISymbolNamespace[] GetNamespaces() { throw new NotSupportedException(); }
        public byte[] GetSymAttribute(SymbolToken parent, string name) { throw new NotSupportedException(); }
        public ISymbolVariable[] GetVariables(SymbolToken parent) { throw new NotSupportedException(); }
    }

    internal class SymMethod : ISymbolMethod
    {
        private SymReader _Reader;
        private MethodDefinition _Method;

        public SymMethod(SymReader reader, MethodDefinition method)
        {
            _Reader = reader;
            _Method = method;
        }

        /// <summary>
        /// The PDB's root scope, or one over the whole body with no locals where the PDB gives none.
        /// </summary>
        public ISymbolScope RootScope
        {
            get
            {
                int codeSize = _Method.Body.CodeSize;
                ScopeDebugInformation scope = _Method.DebugInformation.Scope;
                if (scope == null)
                    return new SymScope(0, codeSize, new ISymbolVariable[0], new ISymbolScope[0]);
                return Convert(scope, codeSize);
            }
        }

        private static SymScope Convert(ScopeDebugInformation scope, int codeSize)
        {
            List<ISymbolVariable> locals = new List<ISymbolVariable>();
            foreach (VariableDebugInformation variable in scope.Variables)
                locals.Add(new SymVariable(variable.Name, variable.Index));
            List<ISymbolScope> children = new List<ISymbolScope>();
            foreach (ScopeDebugInformation child in scope.Scopes)
                children.Add(Convert(child, codeSize));
            // EndOffset is an IL offset in ISymbolScope. Mono.Cecil marks a scope that runs to the
            // method's end with IsEndOfMethod instead of an offset, so the body's code size is
            // used in that case.
            int end = scope.End.IsEndOfMethod ? codeSize : scope.End.Offset;
            return new SymScope(scope.Start.Offset, end, locals.ToArray(), children.ToArray());
        }

        public int SequencePointCount
        {
            get { return _Method.DebugInformation.SequencePoints.Count; }
        }

        public void GetSequencePoints(int[] offsets, ISymbolDocument[] documents, int[] lines, int[] columns, int[] endLines, int[] endColumns)
        {
            int i = 0;
            foreach (SequencePoint point in _Method.DebugInformation.SequencePoints)
            {
                offsets[i] = point.Offset;
                documents[i] = _Reader.GetDocument(point.Document);
                lines[i] = point.StartLine;
                columns[i] = point.StartColumn;
                endLines[i] = point.EndLine;
                endColumns[i] = point.EndColumn;
                i += 1;
            }
        }

        public SymbolToken Token { get { throw new NotSupportedException(); } }
        public ISymbolNamespace GetNamespace() { throw new NotSupportedException(); }
        public int GetOffset(ISymbolDocument document, int line, int column) { throw new NotSupportedException(); }
        public ISymbolVariable[] GetParameters() { throw new NotSupportedException(); }
        public int[] GetRanges(ISymbolDocument document, int line, int column) { throw new NotSupportedException(); }
        public ISymbolScope GetScope(int offset) { throw new NotSupportedException(); }
        public bool GetSourceStartEnd(ISymbolDocument[] docs, int[] lines, int[] columns) { throw new NotSupportedException(); }
    }

    internal class SymScope : ISymbolScope
    {
        private int _StartOffset;
        private int _EndOffset;
        private ISymbolVariable[] _Locals;
        private ISymbolScope[] _Children;

        public SymScope(int startOffset, int endOffset, ISymbolVariable[] locals, ISymbolScope[] children)
        {
            _StartOffset = startOffset;
            _EndOffset = endOffset;
            _Locals = locals;
            _Children = children;
        }

        public int StartOffset
        {
            get { return _StartOffset; }
        }

        public int EndOffset
        {
            get { return _EndOffset; }
        }

        public ISymbolVariable[] GetLocals()
        {
            return _Locals;
        }

        public ISymbolScope[] GetChildren()
        {
            return _Children;
        }

        public ISymbolMethod Method { get { throw new NotSupportedException(); } }
        public ISymbolScope Parent { get { throw new NotSupportedException(); } }
        public ISymbolNamespace[] GetNamespaces() { throw new NotSupportedException(); }
    }

    internal class SymVariable : ISymbolVariable
    {
        private string _Name;
        private int _Index;

        public SymVariable(string name, int index)
        {
            _Name = name;
            _Index = index;
        }

        public string Name
        {
            get { return _Name; }
        }

        /// <summary>
        /// The local's slot.
        /// </summary>
        public int AddressField1
        {
            get { return _Index; }
        }

        public int AddressField2 { get { throw new NotSupportedException(); } }
        public int AddressField3 { get { throw new NotSupportedException(); } }
        public SymAddressKind AddressKind { get { throw new NotSupportedException(); } }
        public object Attributes { get { throw new NotSupportedException(); } }
        public int EndOffset { get { throw new NotSupportedException(); } }
        public int StartOffset { get { throw new NotSupportedException(); } }
        public byte[] GetSignature() { throw new NotSupportedException(); }
    }

    internal class SymDocument : ISymbolDocument
    {
        private string _URL;

        public SymDocument(string url)
        {
            _URL = url;
        }

        public string URL
        {
            get { return _URL; }
        }

        public Guid CheckSumAlgorithmId { get { throw new NotSupportedException(); } }
        public Guid DocumentType { get { throw new NotSupportedException(); } }
        public bool HasEmbeddedSource { get { throw new NotSupportedException(); } }
        public Guid Language { get { throw new NotSupportedException(); } }
        public Guid LanguageVendor { get { throw new NotSupportedException(); } }
        public int SourceLength { get { throw new NotSupportedException(); } }
        public int FindClosestLine(int line) { throw new NotSupportedException(); }
        public byte[] GetCheckSum() { throw new NotSupportedException(); }
        public byte[] GetSourceRange(int startLine, int startColumn, int endLine, int endColumn) { throw new NotSupportedException(); }
    }
}
