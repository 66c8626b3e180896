/*
 * Array class and instance: SRUArray keeps its elements in an ArrayList, and SRUArrayClass
 * registers set, get, each and each_with_index as native procs in its instance_fields table. They
 * are registered by hand because their MISRU prefix is not the ISRU prefix the base constructor
 * scans for. Each method reads the array as args[0] and its own arguments after it.
 */
using System;
using System.Collections;

namespace SRU {
	public class SRUArrayClass:SRUClass {
		public SRUArrayClass(Evaluator e, SRUBaseClass c)
			: base(e, c) {
			((SRUHash)this["instance_fields"]).Table[new SRUString(e, e.String, "set")] = new SRUNativeProc(e, e.Proc, new NativeProc(MISRUset)); 
			((SRUHash)this["instance_fields"]).Table[new SRUString(e, e.String, "get")] = new SRUNativeProc(e, e.Proc, new NativeProc(MISRUget));
			((SRUHash)this["instance_fields"]).Table[new SRUString(e, e.String, "each")] = new SRUNativeProc(e, e.Proc, new NativeProc(MISRUeach));
			((SRUHash)this["instance_fields"]).Table[new SRUString(e, e.String, "each_with_index")] = new SRUNativeProc(e, e.Proc, new NativeProc(MISRUeach_with_index));
		}

		public SRUObject SRUnew(Evaluator e, SRUObject[] args) {
			return new SRUArray(e, this);
		}

		public SRUObject MISRUset(Evaluator e, SRUObject[] args) {
			ArrayList a = ((SRUArray)args[0]).al;
			// After reading the index, pads with nil up to it, so setting index 3 on an empty
			// array adds four nils and then overwrites the last; returns the stored value.
			int index = ((SRUInteger)args[1]).val;

			while (a.Count < index + 1) a.Add(e.Nil);

			a[index] = args[2];

			return args[2];
		}

		public SRUObject MISRUget(Evaluator e, SRUObject[] args) {
			SRUObject o = (SRUObject)((SRUArray)args[0]).al[((SRUInteger)args[1]).val];
			// Maps a null slot to nil, matching the null handling in each and each_with_index.
			if (o == null) return e.Nil;
			return o;
		}


		public SRUObject MISRUeach(Evaluator e, SRUObject[] args) {
			SRUObject ret = e.Nil;
			foreach (SRUObject o in ((SRUArray)args[0]).al) {
				if (o == null) ret = ((SRUProc)args[1]).Call(e, new SRUObject[] { e.Nil });
				else ret = ((SRUProc)args[1]).Call(e, new SRUObject[] { o });
			}
			// Returns the last block result, or nil for an empty array.
			return ret;
		}

		public SRUObject MISRUeach_with_index(Evaluator e, SRUObject[] args) {
			SRUObject ret = e.Nil;
			ArrayList list = ((SRUArray)args[0]).al;
			for (int i = 0; i < list.Count; i++) {
				SRUObject item = (SRUObject)list[i];
				// The block receives the element and then its zero-based index as an integer.
				if (item == null) ret = ((SRUProc)args[1]).Call(e, new SRUObject[] { e.Nil, new SRUInteger(e, e.Integer, i) });
				else ret = ((SRUProc)args[1]).Call(e, new SRUObject[] { item, new SRUInteger(e, e.Integer, i) });
			}
			return ret;
		}

	}

	/// <summary>
	/// SRU array implement
	/// </summary>
	public class SRUArray : SRUInstance {
		public ArrayList al;

		public SRUArray(Evaluator e, SRUClass c)
			: base(e, c) {
			this.al = new ArrayList();
		}
	}
}
