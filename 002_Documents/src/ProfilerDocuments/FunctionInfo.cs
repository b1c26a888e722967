/*
 * Pairs a function id and name with the SourceInfo holding its source text, and starts an empty
 * sequence-point list that callers fill through the getter.
 */
using System.Collections.Generic;

namespace Documents.ProfilerDocuments
{
    /// <summary>
    /// FunctionInfo holds information about a function in a loaded module. 
    /// </summary>
    public class FunctionInfo
    {
        private uint _Id;
        private string _Name;
        private SourceInfo _SourceInfo;
        private List<SequencePoint> _SequencePoints;

        public FunctionInfo(uint id, string name, SourceInfo si)
        {
            _Id = id;
            _Name = name;
            _SourceInfo = si;
            _SequencePoints = new List<SequencePoint>();
        }

        public uint Id
        {
            get { return _Id; }
        }

        public string Name
        {
            get { return _Name; }
        }

        public SourceInfo SourceInfo
        {
            get { return _SourceInfo; }
        }

        /// <summary>
        /// Only the reference is read-only: callers add points to this list directly. It is a
        /// separate list from the SourceInfo's own.
        /// </summary>
        public List<SequencePoint> SequencePoints
        {
            get { return _SequencePoints; }
        }
    }
}
