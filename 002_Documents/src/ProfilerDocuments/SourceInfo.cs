/*
 * Reads a source file into memory line by line at construction, recording the line count and the
 * longest line width. It also keeps a list of sequence points that FindSequencePointAt searches by
 * exact start position. The public constructor performs the file read, so it throws if the file
 * cannot be opened. The protected constructor leaves every field at its default for subclasses to
 * fill.
 */
using System.Collections.Generic;
using System.IO;

namespace Documents.ProfilerDocuments
{
    public class SourceInfo
    {
        protected string _Name;
        protected List<string> _Lines;
        protected uint _NumLines;
        protected uint _NumColumns;
        protected List<SequencePoint> _SequencePoints;

        protected SourceInfo()
        {
        }
        
        public SourceInfo(string name)
        {
            _Name = name;
            LoadSourceFile();
            _SequencePoints = new List<SequencePoint>();
        }

        /// <summary>
        /// Scans the list linearly and returns the first point whose start line and column both
        /// match, or null. For example, with points at (3,5) and (3,9), asking for (3,9) returns
        /// the second.
        /// </summary>
        public SequencePoint FindSequencePointAt(int startLine, int startColumn)
        {
            foreach (SequencePoint sequencePoint in _SequencePoints)
                if (sequencePoint.StartLine == startLine
                    && sequencePoint.StartColumn == startColumn)
                    return sequencePoint;
            return null;
        }

        private void LoadSourceFile()
        {
            _Lines = new List<string>();
            _NumColumns = 0;
            _NumLines = 0;
            using (StreamReader streamReader = new StreamReader(_Name))
            {                    
                string line = streamReader.ReadLine();
                while (line != null)
                {
                    // Tabs become single spaces before the line is measured, so each tab counts as
                    // one column in NumColumns.
                    line = line.Replace('\t', ' ');
                    _NumLines++;
                    if ((uint)line.Length > _NumColumns)
                        _NumColumns = (uint)line.Length;
                    _Lines.Add(line);
                    line = streamReader.ReadLine();
                }
            }
        }

        public string Name
        {
            get {return _Name;}
        }

        public List<string> Lines
        {
            get {return _Lines;}
        }

        public uint NumLines
        {
            get {return _NumLines;}
        }

        public uint NumColumns
        {
            get {return _NumColumns;}
        }

        public List<SequencePoint> SequencePoints
        {
            get {return _SequencePoints;}
        }
    }
}
