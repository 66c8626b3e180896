/*
 * Float class whose instance methods, found through their ISRU prefix, implement arithmetic and
 * comparison with the float as args[0] and the other operand as args[1]. An integer right operand
 * is converted to float, so arithmetic always yields a float built with this class object.
 */
using System;

namespace SRU {
	public class SRUFloatClass : SRUClass {
		/// <summary>
		///  initialize
		/// </summary>
		/// <param name="e"></param>
		/// <param name="c"></param>
		public SRUFloatClass(Evaluator e, SRUBaseClass c)
			: base(e, c) {
		}

		// mathematical functions
		public SRUObject ISRUadd(Evaluator e, SRUObject[] args) {
			// 7.5 plus integer 2 converts 2 to 2.0 and gives 9.5.
			if (args[1] is SRUInteger)
				return new SRUFloat(e, this, ((SRUFloat)args[0]).val + ((SRUInteger)args[1]).val);

			return new SRUFloat(e, this, ((SRUFloat)args[0]).val + ((SRUFloat)args[1]).val);
		}

		public SRUObject ISRUsub(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUInteger)
				return new SRUFloat(e, this, ((SRUFloat)args[0]).val - ((SRUInteger)args[1]).val);

			return new SRUFloat(e, this, ((SRUFloat)args[0]).val - ((SRUFloat)args[1]).val);
		}

		public SRUObject ISRUmul(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUInteger)
				return new SRUFloat(e, this, ((SRUFloat)args[0]).val * ((SRUInteger)args[1]).val);

			return new SRUFloat(e, this, ((SRUFloat)args[0]).val * ((SRUFloat)args[1]).val);
		}

		public SRUObject ISRUdiv(Evaluator e, SRUObject[] args) {
			// Float division: dividing by integer 0 gives an infinity or NaN rather than an
			// exception.
			if (args[1] is SRUInteger)
				return new SRUFloat(e, this, ((SRUFloat)args[0]).val / ((SRUInteger)args[1]).val);

			return new SRUFloat(e, this, ((SRUFloat)args[0]).val / ((SRUFloat)args[1]).val);
		}


		public SRUObject ISRUeq(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUInteger) {
				if (((SRUFloat)args[0]).val == ((SRUInteger)args[1]).val) return e.True;
				return e.False;
			}

			// A right operand that is neither integer nor float compares unequal rather than
			// failing.
			if (args[1] is SRUFloat && ((SRUFloat)args[0]).val == ((SRUFloat)args[1]).val) return e.True;
			return e.False;
		}

		public SRUObject ISRUne(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUInteger) {
				if (((SRUFloat)args[0]).val != ((SRUInteger)args[1]).val) return e.True;
				return e.False;
			}

			// Mirrors eq: a non-numeric right operand counts as not equal.
			if (!(args[1] is SRUFloat) || ((SRUFloat)args[0]).val != ((SRUFloat)args[1]).val) return e.True;
			return e.False;
		}


		public SRUObject ISRUlt(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUInteger) {
				if (((SRUFloat)args[0]).val < ((SRUInteger)args[1]).val) return e.True;
				return e.False;
			}

			// Anything other than an integer is read as a float here, so the right operand must be
			// numeric.
			if (((SRUFloat)args[0]).val < ((SRUFloat)args[1]).val) return e.True;
			return e.False;
		}

		public SRUObject ISRUgt(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUInteger) {
				if (((SRUFloat)args[0]).val > ((SRUInteger)args[1]).val) return e.True;
				return e.False;
			}
			if (((SRUFloat)args[0]).val > ((SRUFloat)args[1]).val) return e.True;
			return e.False;
		}

		public SRUObject ISRUto_s(Evaluator e, SRUObject[] args) {
			return new SRUString(e, e.String, ((SRUFloat)args[0]).val.ToString());
		}
	}
}
