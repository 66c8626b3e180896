/*
 * The true object, counterpart of SRUFalse: its if and ifelse both run the first block after the
 * receiver, unless returns nil, and not gives the shared e.False. Comparisons are by reference
 * against e.True and e.False.
 */
using System;

namespace SRU {
	public class SRUTrue : SRUObject {
		public SRUTrue(Evaluator e) : base(e) {
			this["if"] = new SRUNativeProc(e, e.Proc, new NativeProc(MSRUif));
			this["ifelse"] = new SRUNativeProc(e, e.Proc, new NativeProc(MSRUifelse));
		}

		// true to_s function
		public static SRUObject SRUto_s(Evaluator e, SRUObject[] args) {
			return new SRUString(e, e.String, "<true>");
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
			return e.False;
		}

		// if function
		public static SRUObject MSRUif(Evaluator e, SRUObject[] args) {
			// Wraps the block in a call expression with no arguments, so it runs through the
			// evaluator's ordinary call path and its result is returned.
			return new CallExpression(0, 0, new ObjectExpression(args[1]), new Expression[] { }).Accept(e);
		}

		// unless function
		public static SRUObject SRUunless(Evaluator e, SRUObject[] args) {
			return e.Nil;
		}

		// ifelse function
		public static SRUObject MSRUifelse(Evaluator e, SRUObject[] args) {
			// ifelse takes the then block at args[1] and the else block at args[2]; only the then
			// block runs here.
			return new CallExpression(0, 0, new ObjectExpression(args[1]), new Expression[] { }).Accept(e);
		}
	}
}
