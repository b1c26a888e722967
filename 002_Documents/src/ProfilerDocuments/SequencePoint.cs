/*
 * Describes one source range inside a function. On construction it copies the range's text out of
 * the function's source lines and classifies it. The constructor needs
 * functionInfo.SourceInfo.Lines to be filled already, because SetupSourceCode indexes into it at
 * once. Lines and columns are 1-based, and the end column is exclusive.
 */
using System;
using System.Collections.Generic;

namespace Documents.ProfilerDocuments
{
    public enum SequencePointType
    {
        Assignment,
        Predicate,
        FunctionCall
    }

    public class SequencePoint
    {
        private FunctionInfo _FunctionInfo;
        private int _StartLine;
        private int _StartColumn;
        private int _EndLine;
        private int _EndColumn;
        /// <summary>
        /// Starts at 0; only external code changes it, through the setter.
        /// </summary>
        private int _MaxCalls;
        private string _SourceCode;
        private SequencePointType _SequencePointType;

        public SequencePoint(FunctionInfo functionInfo, int startLine, int startCol, int endLine, int endCol)
        {
            _FunctionInfo = functionInfo;
            _StartLine = startLine;
            _StartColumn = startCol;
            _EndLine = endLine;
            _EndColumn = endCol;
            _MaxCalls = 0;

            SetupSourceCode(functionInfo);
        }

        private void SetupSourceCode(FunctionInfo functionInfo)
        {
            List<string> lines = functionInfo.SourceInfo.Lines;

            _SourceCode = string.Empty;

            for (int i = _StartLine; i <= _EndLine; ++i)
            {
                int col = 1;
                // i is 1-based, hence i - 1. A line number past lines.Count throws
                // ArgumentOutOfRangeException.
                int end = lines[i - 1].Length + 1;
                bool specEnd = false;

                if (i == _StartLine)
                {
                    col = _StartColumn;
                }

                if (i == _EndLine)
                {
                    end = _EndColumn;
                    specEnd = true;
                }

                if (specEnd)
                {
                    // For the last line, end - col is the character count. When start and end
                    // share a line, an end column below the start column makes Substring throw.
                    _SourceCode += lines[i - 1].Substring(col - 1, end - col);
                }
                else
                {
                    _SourceCode += lines[i - 1].Substring(col - 1);
                }

                // The type is reset and re-tested on every pass, but the accumulated text only
                // grows at its end. The result therefore depends only on how the range begins:
                // text starting with "while" or "if" is a Predicate, and anything else is an
                // Assignment.
                _SequencePointType = SequencePointType.Assignment;

                if (_SourceCode.StartsWith("while") || _SourceCode.StartsWith("if"))
                {
                    _SequencePointType = SequencePointType.Predicate;
                }
            }
        }

        public FunctionInfo FunctionInfo
        {
            get { return _FunctionInfo; }
        }

        public int StartLine
        {
            get { return _StartLine; }
        }

        public int StartColumn
        {
            get { return _StartColumn; }
        }

        public int EndLine
        {
            get { return _EndLine; }
        }

        public int EndColumn
        {
            get { return _EndColumn; }
        }

        public int MaxCalls
        {
            get { return _MaxCalls; }
            set { _MaxCalls = value; }
        }

        public string SourceCode
        {
            get { return _SourceCode; }
            // Setting SourceCode replaces the extracted text without reclassifying
            // _SequencePointType.
            set { _SourceCode = value; }
        }

        public SequencePointType SequencePointType
        {
            get { return _SequencePointType; }
        }
    }
}
