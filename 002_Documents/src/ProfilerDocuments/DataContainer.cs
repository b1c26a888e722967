/*
 * Central in-memory store for profiler results: function and source records, executed
 * sequence-point instances, the thread IDs seen and a per-thread map of instances. The constructor
 * allocates every collection, so none is null on a new container. The properties return the live
 * collections, and callers fill and read them in place. The two lookups scan linearly and return
 * the first match or null.
 */
using System.Collections.Generic;
using Documents.ProfilerDocuments;

namespace Documents.ProfilerDocuments
{
    public class DataContainer
    {
        private List<FunctionInfo> _FunctionInfos;
        private List<SourceInfo> _SourceInfos;
        private List<SequencePointInstance> _SequencePointInstances;
        private List<int> _ThreadIDs;
        /// <summary>
        /// Keyed by thread ID. Nothing in this class keeps this map in step with _ThreadIDs or
        /// _SequencePointInstances; the code that fills one of them has to fill the others.
        /// </summary>
        private Dictionary<int, List<SequencePointInstance>> _RunsByThread;

        public DataContainer()
        {
            _FunctionInfos = new List<FunctionInfo>();
            _SourceInfos = new List<SourceInfo>();
            _SequencePointInstances = new List<SequencePointInstance>();
            _ThreadIDs = new List<int>();
            _RunsByThread = new Dictionary<int, List<SequencePointInstance>>();
        }

        public List<FunctionInfo> FunctionInfos
        {
            get { return _FunctionInfos; }
        }

        public List<SourceInfo> SourceInfos
        {
            get { return _SourceInfos; }
        }

        public List<SequencePointInstance> SequencePointInstances
        {
            get { return _SequencePointInstances; }
        }

        public List<int> ThreadIDs
        {
            get { return _ThreadIDs; }
        }

        public Dictionary<int, List<SequencePointInstance>> RunsByThread
        {
            get { return _RunsByThread; }
        }

        /// <summary>
        /// Returns the first SourceInfo in insertion order whose Name equals name, so with
        /// duplicate names the earliest one added wins. Returns null when nothing matches, and each
        /// miss walks the whole list.
        /// </summary>
        public SourceInfo FindSourceInfoByName(string name)
        {
            foreach (SourceInfo si in _SourceInfos)
            {
                if (si.Name == name)
                {
                    return si;
                }
            }

            return null;
        }

        /// <summary>
        /// Same linear first-match search as FindSourceInfoByName, keyed on Id. Returns null for an
        /// unknown id.
        /// </summary>
        public FunctionInfo FindFunctionInfoByID(int id)
        {
            foreach (FunctionInfo fi in _FunctionInfos)
            {
                if (fi.Id == id)
                {
                    return fi;
                }
            }

            return null;
        }
    }
}
