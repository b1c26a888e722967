/*
 * Holds an index and a name for one local, both written by XmlSerializer as attributes of its
 * element rather than as child elements.
 */
using System.Xml.Serialization;

namespace Documents.PDBDocuments
{
    public class LocalDebugInfo
    {
        int _Index;
        string _Name;

        [XmlAttribute]
        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

        [XmlAttribute]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
    }
}
