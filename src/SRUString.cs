/*
 * Strings: SRUString wraps a .NET string, and the add method concatenates two of them into a new
 * string. Equality and hashing use only the text, so distinct objects with equal text are the same
 * hash key.
 */
using System;

namespace SRU {
	public class SRUStringClass {
		public static SRUObject  ISRUadd(Evaluator e, SRUObject[] args) {
			return new SRUString(e, e.String, ((SRUString)args[0]).Str + ((SRUString)args[1]).Str);
		}
	}

	public class SRUString : SRUInstance {
		public string Str;

		public SRUString(Evaluator e, SRUBaseClass c, string str)
			: base(e, c) {
			this.Str = str;
		}

		public SRUObject SRUto_s(Evaluator e, SRUObject[] args) {
			return new SRUString(e, e.String, "<String: " + ((SRUString)args[0]).Str + ">");
		}

		public override bool Equals(object obj) {
			if (obj is SRUString && ((SRUString)obj).Str == Str) return true;
			return false;
		}

		public override int GetHashCode() {
			return Str.GetHashCode();
		}
	}

}
