/*
 * Computes a dynamic slice for each executed statement instance by replaying the recorded events
 * in order, keeping the latest defining slice of each variable in a store.
 */
using System.Collections.Generic;
using Documents.ProfilerDocuments;
using Documents.SlicingDocuments;

namespace DynamicSlicer
{
	public class Algorithm
	{
		private DataContainer _DC;

		private Dictionary<SequencePointInstance,Slice> _Slices;

		public Algorithm(DataContainer dc)
		{
			this._DC = dc;
		}

		/// <summary>
		/// The slice of every executed statement, filled by Run.
		/// </summary>
		public Dictionary<SequencePointInstance,Slice> Slices
		{
			get { return this._Slices; }
		}

		public void Run()
		{
			List<SequencePointInstance> events = this._DC.SequencePointInstances;
			VarDefSliceStore store = new VarDefSliceStore();
			this._Slices = new Dictionary<SequencePointInstance,Slice>();
			foreach (SequencePointInstance spi in events)
			{
				Slice sliceAtT = new Slice();
				sliceAtT.Insert(spi);
				// Uses are merged before definitions are stored, so a statement that reads and
				// writes the same variable picks up the earlier definition's slice.
				foreach (VariableUsage usedVar in spi.Use)
					sliceAtT.Insert(store[usedVar]);
				foreach (VariableUsage defVar in spi.Def)
					store[defVar] = sliceAtT;
				this._Slices[spi] = sliceAtT;
			}
		}
	}
}
