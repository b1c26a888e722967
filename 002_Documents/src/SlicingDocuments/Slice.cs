/*
 * A Slice is an insertion-ordered set of SequencePointInstance objects, and VarDefSliceStore maps
 * variable usages to slices. Both rest on plain lists searched linearly, so Insert and the indexer
 * take time in proportion to their size. SequencePointInstance defines no Equals of its own, so
 * slice membership is by reference. Store lookups use the value-based VariableUsage.Equals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Documents.ProfilerDocuments;

namespace Documents.SlicingDocuments
{
    public class Slice : IEnumerable<SequencePointInstance>
    {
        private List<SequencePointInstance> _instances;

        public Slice()
        {
            _instances = new List<SequencePointInstance>();
        }

        /// <summary>
        /// A duplicate is dropped, so inserting the same instance twice leaves one entry in its
        /// first position.
        /// </summary>
        public void Insert(SequencePointInstance spi)
        {
            if(!_instances.Contains(spi))
            {
                _instances.Add(spi);
            }
        }

        /// <summary>
        /// Keeps this slice's order and appends the other slice's unseen instances in their order.
        /// Passing this slice to itself adds nothing, so it never changes the list while
        /// enumerating it. A null slice throws NullReferenceException.
        /// </summary>
        public void Insert(Slice slice)
        {
            foreach (SequencePointInstance s in slice)
            {
                if (!_instances.Contains(s))
                {
                    _instances.Add(s);
                }
            }
        }
        
        #region IEnumerable<SequencePointInstance> Members

        /// <summary>
        /// Yields from the live list. Adding a new instance to this slice during enumeration throws
        /// InvalidOperationException from the list enumerator.
        /// </summary>
        public IEnumerator<SequencePointInstance> GetEnumerator()
        {
            foreach (SequencePointInstance s in _instances)
            {
                yield return s;
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }

    public class VarDefSliceStore
    {
        private class VariableUsageSlicePair
        {
            private VariableUsage _Key;
            private Slice _Value;

            public VariableUsageSlicePair(VariableUsage key, Slice value)
            {
                _Key = key;
                _Value = value;
            }

            public Slice Value
            {
                get { return _Value; }
                set { _Value = value; }
            }

            public VariableUsage Key
            {
                get { return _Key; }
                set { _Key = value; }
            }
        }

        private List<VariableUsageSlicePair> _Pairs;

        public VarDefSliceStore()
        {
            _Pairs = new List<VariableUsageSlicePair>();
        }

        /// <summary>
        /// Keys are assumed to be unique.
        /// </summary>
        /// <param name="vu"></param>
        /// <returns></returns>
        public Slice this[VariableUsage vu]
        {
            // A missing key returns a fresh empty Slice that is not stored. Inserting into it is
            // lost unless the caller assigns it back through the setter.
            get 
            {
                foreach (VariableUsageSlicePair p in _Pairs)
                {
                    // Uses the stored key's override. With the shown subclasses a null vu compares
                    // false, so the getter returns an empty slice.
                    if(p.Key.Equals(vu))
                    {
                        return p.Value;
                    }
                }

                return new Slice();
            }
            // Replaces the slice of the first key equal to vu, otherwise appends a new pair. Keys
            // stay unique as long as pairs are added only through this setter.
            set {

                foreach (VariableUsageSlicePair p in _Pairs)
                {
                    if (p.Key.Equals(vu))
                    {
                        p.Value = value;
                        return;
                    }
                }

                _Pairs.Add(new VariableUsageSlicePair(vu, value));
            }
        }
    }
}
