/*
 * Plain data holders for debug-symbol information, shaped for System.Xml.Serialization. PDBInfo
 * gathers arrays of source documents and type debug info. SourceDocumentInfo names a document by
 * index and path. ScopeDebugInfo forms a tree of IL offset ranges, and SequencePointDebugInfo ties
 * an IL offset to a line and column range in a document. No class does any checking: each property
 * stores whatever the caller or the serializer sets, so any array may be null.
 */
using System;
using System.Xml.Serialization;

namespace Documents.PDBDocuments
{
    public class PDBInfo
    {
        /// <summary>
        /// Both arrays start null and nothing here allocates them, so readers must handle an absent
        /// array as well as an empty one.
        /// </summary>
        private SourceDocumentInfo[] _SourceDocuments;
        private TypeDebugInfo[] _TypeDebugInfos;

        public SourceDocumentInfo[] SourceDocuments
        {
            get { return this._SourceDocuments; }
            set { this._SourceDocuments = value; }
        }

        public TypeDebugInfo[] TypeDebugInfos
        {
            get { return this._TypeDebugInfos; }
            set { this._TypeDebugInfos = value; }
        }
    }


    public class SourceDocumentInfo
    {
        private int _Index;
        private string _Path;

        /// <summary>
        /// As an XmlAttribute, Index is written on the element itself rather than as a child
        /// element; the same holds for Path below.
        /// </summary>
        [XmlAttribute]
        public int Index
        {
            get { return this._Index; }
            set { this._Index = value; }
        }

        [XmlAttribute]
        public string Path
        {
            get { return this._Path; }
            set { this._Path = value; }
        }
    }

    public class ScopeDebugInfo
    {
        private int _StartILOffset;
        private int _EndILOffset;
        /// <summary>
        /// Scopes nest through this array, and a leaf scope leaves it null. Nothing here checks
        /// that a child's offset range lies inside its parent's range.
        /// </summary>
        private ScopeDebugInfo[] _ChildScopes;

        [XmlAttribute]
        public int StartILOffset
        {
            get { return this._StartILOffset; }
            set { this._StartILOffset = value; }
        }

        [XmlAttribute]
        public int EndILOffset
        {
            get { return this._EndILOffset; }
            set { this._EndILOffset = value; }
        }

        public ScopeDebugInfo[] ChildScopes
        {
            get { return this._ChildScopes; }
            set { this._ChildScopes = value; }
        }
    }

    /// <summary>
    /// Unlike SourceDocumentInfo and ScopeDebugInfo, none of these properties carries XmlAttribute,
    /// so the serializer writes each one as a child element.
    /// </summary>
    public class SequencePointDebugInfo
    {
        // start and end of the document range that corresponds to this sequence point
        private int _StartLine;
        private int _StartColumn;
        private int _EndLine;
        private int _EndColumn;
        /// <summary>
        /// Offset in the method's IL that this source range is paired with.
        /// </summary>
        private int _ILOffset;
        // reference to SourceDocumentInfo instance
        private int _DocumentRef;

        public int StartLine
        {
            get { return this._StartLine; }
            set { this._StartLine = value; }
        }

        public int StartColumn
        {
            get { return this._StartColumn; }
            set { this._StartColumn = value; }
        }

        public int EndLine
        {
            get { return this._EndLine; }
            set { this._EndLine = value; }
        }

        public int EndColumn
        {
            get { return this._EndColumn; }
            set { this._EndColumn = value; }
        }

        public int DocumentRef
        {
            get { return this._DocumentRef; }
            set { this._DocumentRef = value; }
        }

        public int ILOffset
        {
            get { return this._ILOffset; }
            set { this._ILOffset = value; }
        }
    }
}
