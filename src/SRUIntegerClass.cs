/*
 * Integer class: its static ISRU methods are registered by the base constructor, and times is
 * added by hand since its MISRU prefix is not scanned. Each operation reads the integer as args[0]
 * and the operand as args[1]; integer with integer stays integer, while integer with float in
 * arithmetic gives a float. The class itself also carries max and min fields.
 */
using System;

namespace SRU {
	public class SRUIntegerClass : SRUClass {
		/// <summary>
		///  initializer
		/// </summary>
		/// <param name="e"></param>
		/// <param name="c"></param>
		public SRUIntegerClass(Evaluator e, SRUBaseClass c)
			: base(e, c) {
			((SRUHash)this["instance_fields"]).Table[new SRUString(e, e.String, "times")] = new SRUNativeProc(e, e.Proc, new NativeProc(MISRUtimes));
			// Class-level fields holding the Int32 bounds, 2147483647 and -2147483648.
			this["max"] = new SRUInteger(e, this, int.MaxValue);
			this["min"] = new SRUInteger(e, this, int.MinValue);
		}

		// mathematical function

		public static SRUObject ISRUadd(Evaluator e, SRUObject[] args) {
			// 1 plus float 0.5 converts 1 and gives float 1.5; 1 plus integer 2 gives integer 3.
			if(args[1] is SRUFloat)
				return new SRUFloat(e, e.Float, ((SRUInteger)args[0]).val + ((SRUFloat)args[1]).val);

			// In C#'s default unchecked context, max plus 1 wraps round to min.
			return new SRUInteger(e, e.Integer, ((SRUInteger)args[0]).val + ((SRUInteger)args[1]).val);
		}

		public static SRUObject ISRUsub(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUFloat)
				return new SRUFloat(e, e.Float, ((SRUInteger)args[0]).val - ((SRUFloat)args[1]).val);

			return new SRUInteger(e, e.Integer, ((SRUInteger)args[0]).val - ((SRUInteger)args[1]).val);
		}

		public static SRUObject ISRUmul(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUFloat)
				return new SRUFloat(e, e.Float, ((SRUInteger)args[0]).val * ((SRUFloat)args[1]).val);

			return new SRUInteger(e, e.Integer, ((SRUInteger)args[0]).val * ((SRUInteger)args[1]).val);
		}

		public static SRUObject ISRUdiv(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUFloat)
				return new SRUFloat(e, e.Float, ((SRUInteger)args[0]).val / ((SRUFloat)args[1]).val);

			// Integer division truncates toward zero, so 7 / 2 is 3 and -7 / 2 is -3, and dividing
			// by integer 0 throws DivideByZeroException.
			return new SRUInteger(e, e.Integer, ((SRUInteger)args[0]).val / ((SRUInteger)args[1]).val);
		}

		public static SRUObject ISRUls(Evaluator e, SRUObject[] args) {
			// C# uses only the low five bits of the shift count, so 1 shifted by 33 gives 2.
			return new SRUInteger(e, e.Integer, ((SRUInteger)args[0]).val << ((SRUInteger)args[1]).val);
		}

		public static SRUObject ISRUrs(Evaluator e, SRUObject[] args) {
			// Arithmetic right shift keeps the sign: -8 >> 1 is -4.
			return new SRUInteger(e, e.Integer, ((SRUInteger)args[0]).val >> ((SRUInteger)args[1]).val);
		}

		public static SRUObject ISRUbitand(Evaluator e, SRUObject[] args) {
			return new SRUInteger(e, e.Integer, ((SRUInteger)args[0]).val & ((SRUInteger)args[1]).val);
		}

		public static SRUObject ISRUbitor(Evaluator e, SRUObject[] args) {
			return new SRUInteger(e, e.Integer, ((SRUInteger)args[0]).val | ((SRUInteger)args[1]).val);
		}

		public static SRUObject ISRUeq(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUInteger) {
				if (((SRUInteger)args[0]).val == ((SRUInteger)args[1]).val) return e.True;
				return e.False;
			}
			// Integer 2 equals float 2.0; any other right operand type is unequal.
			if (args[1] is SRUFloat && ((SRUInteger)args[0]).val == ((SRUFloat)args[1]).val) return e.True;
			return e.False;
		}

		public static SRUObject ISRUne(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUInteger) {
				if (((SRUInteger)args[0]).val != ((SRUInteger)args[1]).val) return e.True;
				return e.False;
			}

			if (!(args[1] is SRUFloat) || ((SRUInteger)args[0]).val != ((SRUFloat)args[1]).val) return e.True;
			return e.False;
		}

		/// <summary>
		/// eqgt is greater-or-equal and eqlt below is less-or-equal; a right operand that is not an
		/// integer is read as a float.
		/// </summary>
		public static SRUObject ISRUeqgt(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUInteger) {
				if (((SRUInteger)args[0]).val >= ((SRUInteger)args[1]).val) return e.True;
				return e.False;
			}

			if (((SRUInteger)args[0]).val >= ((SRUFloat)args[1]).val) return e.True;
			return e.False;
		}

		public static SRUObject ISRUeqlt(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUInteger) {
				if (((SRUInteger)args[0]).val <= ((SRUInteger)args[1]).val) return e.True;
				return e.False;
			}

			if (((SRUInteger)args[0]).val <= ((SRUFloat)args[1]).val) return e.True;
			return e.False;
		}

		public static SRUObject ISRUlt(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUInteger) {
				if (((SRUInteger)args[0]).val < ((SRUInteger)args[1]).val) return e.True;
				return e.False;
			}

			if (((SRUInteger)args[0]).val < ((SRUFloat)args[1]).val) return e.True;
			return e.False;
		}

		public static SRUObject ISRUgt(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUInteger) {
				if (((SRUInteger)args[0]).val > ((SRUInteger)args[1]).val) return e.True;
				return e.False;
			}
			if (((SRUInteger)args[0]).val > ((SRUFloat)args[1]).val) return e.True;
			return e.False;
		}

		public static SRUObject ISRUbitnot(Evaluator e, SRUObject[] args) {
			// Bitwise complement, so 0 becomes -1 and 5 becomes -6.
			return new SRUInteger(e, e.Integer, ~((SRUInteger)args[0]).val);
		}

		public static SRUObject MISRUtimes(Evaluator e, SRUObject[] args) {
			SRUObject ret = e.Nil;
			// Calls the block with 0, 1 and so on up to one less than the receiver, so 3 gives
			// calls with 0, 1 and 2; returns the last result, or nil when the receiver is zero or
			// negative.
			for (int i = 0; i < ((SRUInteger)args[0]).val; i++) {
				ret = ((SRUProc)args[1]).Call(e, new SRUObject[] { new SRUInteger(e, e.Integer, i) });
			}
			return ret;
		}

		public static SRUObject ISRUto_s(Evaluator e, SRUObject[] args) {
			return new SRUString(e, e.String, ((SRUInteger)args[0]).val.ToString());
		}
	}


}
