/*
 * Procedures: SRULangProc runs a closure body in a fresh frame built from its captured frame,
 * binding parameters and an optional return proc, while SRUNativeProc forwards to a C# delegate. A
 * return proc stores a value in retval and marks its proc in e.ReturnTo; Call then returns retval
 * instead of the body's value and clears the mark.
 */
using System;

namespace SRU {
	/// <summary>
	/// common procedure class
	/// </summary>
	public class SRUProcClass {
		public static SRUObject ISRUto_s(Evaluator e, SRUObject[] args) {
			return new SRUString(e, e.String, args[0].ToString());
		}

		public static SRUObject ISRUrepeat(Evaluator e, SRUObject[] args) {
			// The receiver args[0] is the body and args[1] the condition; the condition runs
			// before each pass, the loop goes on only while it yields the shared e.True object,
			// and the result is the last body value or nil if it never ran.
			Expression cond = new CallExpression(0, 0, new ObjectExpression(args[1]), new Expression[] { });
			Expression body = new CallExpression(0, 0, new ObjectExpression(args[0]), new Expression[] { });

			SRUObject last = e.Nil;

			while (cond.Accept(e) == e.True) {
				last = body.Accept(e);
			}

			return last;
		}
	}

	/// <summary>
	/// SRU procedure
	/// </summary>
	public class SRULangProc : SRUProc {
		internal Frame Closure;
		internal Expression Exp;
		public string[] FormalParam;
		public string ReturnName;
		// return value
		public SRUObject retval = null;

		internal SRULangProc(Evaluator e, SRUBaseClass c, Frame closure, string[] formalParam, string returnName, Expression exp)
			: base(e, c) {
			this.Closure = closure;
			this.FormalParam = formalParam;
			this.ReturnName = returnName;
			this.Exp = exp;
		}

		public override SRUObject Call(Evaluator e, SRUObject[] args) {
			Frame old = e.Frame;

			// Parameters bind in a new frame built from the captured closure frame rather than the
			// caller's.
			e.Frame = new Frame(this.Closure);

			for (int i = 0; i < FormalParam.Length; i++) {
				// Missing arguments are bound to nil; extra arguments are ignored.
				e.Frame.LocalVariables.Add(FormalParam[i], args.Length > i ? args[i] : e.Nil);
			}

			// add return closure
			if (ReturnName != "") {
				e.Frame.LocalVariables.Add(ReturnName, new SRUNativeProc(e, e.Proc, new NativeProc(new ReturnProc(this).SRUReturnProc)));
			}

			retval = e.Nil;
			SRUObject o;
			try {
				o = Exp.Accept(e);
			} finally {
				// Restored even if the body throws.
				e.Frame = old;
			}

			// A nested proc that finds ReturnTo pointing at another proc returns its own body
			// value and leaves the mark set, so a return name called from an inner closure ends
			// the proc that bound it.
			if (e.ReturnTo == this) {
				e.ReturnTo = null;
				return retval;
			}

			return o;
		}

		public override string ToString() {
			string paramstr = "";
			foreach (string str in FormalParam) {
				paramstr += "," + str;
			}

			if (paramstr.Length == 0 && ReturnName == "") {
				return "{\n\t" + Exp.ToString() + "\n}";
			}

			return "{|" + (paramstr.Length != 0 ? paramstr.Substring(1) : "") + ":" + ReturnName + "|\n\t" + Exp.ToString() + "\n}";
		}

		class ReturnProc  {
			public SRULangProc proc;
			public ReturnProc(SRULangProc proc) {
				this.proc = proc;	
			}
			public SRUObject SRUReturnProc(Evaluator e, SRUObject[] args) {
				if (args.Length > 0) {
					proc.retval = args[0];
				} else {
					proc.retval = e.Nil;
				}
				e.ReturnTo = proc;
				return e.Nil;
			}
		}
	}

	public class SRUNativeProc : SRUProc {
		private NativeProc proc;

		public SRUNativeProc(Evaluator e, SRUBaseClass c, NativeProc proc)
			: base(e, c) {
			this.proc = proc;
		}

		public override SRUObject Call(Evaluator e, SRUObject[] args) {
			return proc(e, args);
		}

		public override string ToString() {
			return "{\n\t-- Native Proc --\n}";
		}
	}
}
