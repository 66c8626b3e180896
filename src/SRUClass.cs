/*
 * Base for user and built-in classes: the constructor stores instance_fields, superclass, subclass
 * and to_s as fields, and fills instance_fields with every public method whose name starts with
 * ISRU, keyed by the name without that prefix. subclass creates a new class with the receiver as
 * superclass and gives it new, which builds instances whose class field points back at it.
 */
using System;
using System.Reflection;

namespace SRU {
	/// <summary>
	/// SRU class
	/// </summary>
	public class SRUClass : SRUBaseClass {
		public SRUClass(Evaluator e, SRUObject superclass) : base(e) {
			this["instance_fields"] = new SRUHash(e, e.Hash);
			this["superclass"] = superclass;
			this["subclass"] = new SRUNativeProc(e, e.Proc, new NativeProc(MSRUsubclass));
			this["to_s"] = new SRUNativeProc(e, e.Proc, new NativeProc(MSRUto_s));
			this.field_missing = new SRUNativeProc(e, e.Proc, new NativeProc(SRUInstance.MSRUfield_missing));
			this.addInstanceProc(e);
		}

		public static SRUObject MSRUnew(Evaluator e, SRUObject[] args) {
			SRUInstance i = new SRUInstance(e, (SRUBaseClass)args[0]);
			i["class"] = args[0];
			return i;
		}

		public static SRUObject MSRUsubclass(Evaluator e, SRUObject[] args) {
			SRUClass c = new SRUClass(e, args[0]);
			c["new"] = new SRUNativeProc(e, e.Proc, new NativeProc(MSRUnew));
			return c;
		}

		public static SRUObject MSRUto_s(Evaluator e, SRUObject[] args) {
			return new SRUString(e, e.String, "<Class>");
		}

		private void addInstanceProc(Evaluator e) {
			SRUHash inst = (SRUHash)this["instance_fields"];

			// GetType gives the runtime type even inside this base constructor, so a derived class
			// such as SRUIntegerClass has its own ISRU methods registered, e.g. ISRUadd under the
			// key add.
			foreach (MethodInfo mi in this.GetType().GetMethods()) {
				if (mi.Name.StartsWith("ISRU")) {
					if (e == null) throw new Exception("!");
					inst.Table[new SRUString(e, e.String, mi.Name.Substring(4))] = new SRUAutoProc(e, e.Proc, this, mi);
				}
			}
		}

		public static SRUObject ISRUto_s(Evaluator e, SRUObject[] args) {
			return new SRUString(e, e.String, "<instance>");
		}
	}
}
