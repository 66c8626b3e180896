/*
 * The false object: its if ignores the block and returns nil, and its ifelse runs the second
 * block. The comparison and logic helpers return the shared e.True and e.False objects and compare
 * by reference.
 */
using System;

namespace SRU {
	public class SRUFalse : SRUObject {
		public SRUFalse(Evaluator e)
			: base(e) {
			this["if"] = new SRUNativeProc(e, e.Proc, new NativeProc(MSRUif));
			this["ifelse"] = new SRUNativeProc(e, e.Proc, new NativeProc(MSRUifelse));
		}

		// false to_s function
		public static SRUObject SRUto_s(Evaluator e, SRUObject[] args) {
			return new SRUString(e, e.String, "<false>");
		}

		// == operator function
		public static SRUObject SRUeq(Evaluator e, SRUObject[] args) {
			if (args[0] == args[1]) return e.True;
			return e.False;
		}
		// != operator function
		public static SRUObject SRUne(Evaluator e, SRUObject[] args) {
			if (args[0] != args[1]) return e.True;
			return e.False;
		}
		// && operator function
		public static SRUObject SRUand(Evaluator e, SRUObject[] args) {
			// Only the shared e.True object counts as true, so nil or a number on either side
			// makes the result false.
			if (args[0] == e.True && args[1] == e.True) return e.True;
			return e.False;
		}
		// || operator function
		public static SRUObject SRUor(Evaluator e, SRUObject[] args) {
			if (args[0] == e.True || args[1] == e.True) return e.True;
			return e.False;
		}
		// !operator function
		public static SRUObject SRUnot(Evaluator e, SRUObject[] args) {
			return e.True;
		}

		public static SRUObject MSRUif(Evaluator e, SRUObject[] args) {
			return e.Nil;
		}

		public static SRUObject SRUunless(Evaluator e, SRUObject[] args) {
			return new CallExpression(0, 0, new ObjectExpression(args[1]), new Expression[] { }).Accept(e);
		}

		public static SRUObject MSRUifelse(Evaluator e, SRUObject[] args) {
			// args[2] is the else block, after the receiver and the then block; it is wrapped in a
			// call expression with no arguments so it runs through the evaluator's ordinary call
			// path.
			return new CallExpression(0, 0, new ObjectExpression(args[2]), new Expression[] { }).Accept(e);
		}
	}
}
