/*
 * Records one execution of a SequencePoint on a thread, together with the variables that execution
 * defined and used and, optionally, the instance it is control dependent on. Each new instance
 * takes the next value of a static counter as its TimeStamp. Timestamps therefore order instances
 * by construction across all threads and containers in the process.
 */
using System.Collections.Generic;

namespace Documents.ProfilerDocuments
{
    public class SequencePointInstance
    {
        private int _ThreadID;
        private int _RunCounter;
        private SequencePoint _SP;
        private List<VariableUsage> _Def;
        private List<VariableUsage> _Use;
        private int _TimeStamp;
        /// <summary>
        /// Process-wide counter that starts at 0 and is never reset: the first instance built gets
        /// TimeStamp 0, the second 1, and so on.
        /// </summary>
        private static int _GlobalTimeStamp = 0;
        /// <summary>
        /// Left null by the constructor and filled in later through the setter.
        /// </summary>
        private SequencePointInstance _ControlDependentOnSP;

        public SequencePointInstance(int threadID, int runCounter, SequencePoint sp)
        {
            _ThreadID = threadID;
            _RunCounter = runCounter;
            _SP = sp;
            // Def and Use start empty and are returned live by their getters for callers to fill.
            _Def = new List<VariableUsage>();
            _Use = new List<VariableUsage>();
            _TimeStamp = _GlobalTimeStamp++;
        }

        public int ThreadID
        {
            get { return _ThreadID; }
            set { _ThreadID = value; }
        }

        public int RunCounter
        {
            get { return _RunCounter; }
        }

        public SequencePoint SP
        {
            get { return _SP; }
        }

        public List<VariableUsage> Def
        {
            get { return _Def; }
        }

        public List<VariableUsage> Use
        {
            get { return _Use; }
        }

        public int TimeStamp
        {
            get { return _TimeStamp; }
        }

        public SequencePointInstance ControlDependentOnSP
        {
            get { return _ControlDependentOnSP; }
            set { _ControlDependentOnSP = value; }
        }
    }
}
