/*
 * Groups the debug records for one type's methods under that type's token, name and namespace. The
 * three scalar values are serialized as attributes.
 */
using System.Xml.Serialization;

namespace Documents.PDBDocuments
{
    public class TypeDebugInfo
    {
        int _Token;
        string _Namespace;
        string _Name;
        MethodDebugInfo[] _MethodDebugInfos;
        
        [XmlAttribute]
        public int Token
        {
            get {return _Token;}
            set {_Token = value;}
        }
        
        [XmlAttribute]
        public string Name
        {
            get {return _Name;}
            set {_Name = value;}
        }
        
        [XmlAttribute]
        public string Namespace
        {
            get {return _Namespace;}
            set {_Namespace = value;}
        }


        /// <summary>
        /// This array becomes a child element holding MethodDebugInfo elements, each of which nests
        /// its own locals and sequence points.
        /// </summary>
        public MethodDebugInfo[] MethodDebugInfos
        {
            get {return _MethodDebugInfos;}
            set {_MethodDebugInfos = value;}
        }
    }
}
