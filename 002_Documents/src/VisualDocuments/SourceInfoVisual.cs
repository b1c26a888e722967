/*
 * Extends SourceInfo with one SequencePointInstanceVisual per sequence point of the file, built in
 * the constructor in the same order as SequencePoints.
 */
using System.Collections.Generic;
using Documents.ProfilerDocuments;

namespace Documents.VisualDocuments
{
    public class SourceInfoVisual : SourceInfo
    {
        private List<SequencePointInstanceVisual> _SequencePointVisualInstances;

        /// <summary>
        /// Copies the source's fields by assignment, so Lines refers to the same list as si.Lines.
        /// The visual list is built only here and reflects the sequence points present at
        /// construction. A null si throws NullReferenceException on the first field read.
        /// </summary>
        public SourceInfoVisual(SourceInfo si)
        {
            _Lines = si.Lines;
            _Name = si.Name;
            _NumColumns = si.NumColumns;
            _NumLines = si.NumLines;
            _SequencePoints = si.SequencePoints;

            _SequencePointVisualInstances = new List<SequencePointInstanceVisual>();

            foreach (SequencePoint s in _SequencePoints)
            {
                _SequencePointVisualInstances.Add(new SequencePointInstanceVisual(s));
            }
        }

        public List<SequencePointInstanceVisual> SequencePointVisualInstances
        {
            get { return _SequencePointVisualInstances; }
        }
    }
}
