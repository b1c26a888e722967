/*
 * Describes one method by token and name, with a root scope, local entries and sequence-point
 * entries attached. It is shaped for XmlSerializer, which uses the public setters to rebuild it.
 */
using System.Xml.Serialization;

namespace Documents.PDBDocuments
{
    public class MethodDebugInfo
    {
        int _Token;
        string _Name;
        LocalDebugInfo[] _LocalDebugInfos;
        ScopeDebugInfo _RootScope;
        SequencePointDebugInfo[] _SequencePointDebugInfo;

        /// <summary>
        /// Token and Name become attributes of the method element, while the three properties below
        /// become child elements.
        /// </summary>
        [XmlAttribute]
        public int Token
        {
            get { return _Token; }
            set { _Token = value; }
        }

        [XmlAttribute]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public ScopeDebugInfo RootScope
        {
            get
            {
                return _RootScope;
            }
            set
            {
                _RootScope = value;
            }
        }
        /// <summary>
        /// With no XmlAttribute, this array is written as a child element that wraps one element
        /// per LocalDebugInfo.
        /// </summary>
        public LocalDebugInfo[] LocalDebugInfos
        {
            get
            {
                return _LocalDebugInfos;
            }
            set
            {
                _LocalDebugInfos = value;
            }
        }
        public SequencePointDebugInfo[] SequencePointDebugInfo
        {
            get
            {
                return _SequencePointDebugInfo;
            }
            set
            {
                _SequencePointDebugInfo = value;
            }
        }
    }
}
