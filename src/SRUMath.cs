/*
 * Math object holding pi as a float; sqrt, rand, sin and cos read their argument from args[1],
 * after the receiver, and rand gives an integer from 0 up to one less than it.
 */
using System;

namespace SRU {
	public class SRUMath : SRUObject {
		SRUFloatClass floatc;
		System.Random r = new Random();

		public SRUMath(Evaluator e, SRUFloatClass f)
			: base(e) {
			this.floatc = f;
			this["pi"] = new SRUFloat(e, floatc, (float)Math.PI);
		}

		public SRUObject SRUsqrt(Evaluator e, SRUObject[] args) {
			return new SRUFloat(e, floatc, (float)Math.Sqrt(O2F(args[1])));
		}

		public SRUObject SRUrand(Evaluator e, SRUObject[] args) {
			return new SRUInteger(e, e.Integer, r.Next(((SRUInteger)args[1]).val));
		}

		public SRUObject SRUsin(Evaluator e, SRUObject[] args) {
			return new SRUFloat(e, e.Float, (float)Math.Sin(((SRUFloat)args[1]).val));
		}

		public SRUObject SRUcos(Evaluator e, SRUObject[] args) {
			return new SRUFloat(e, e.Float, (float)Math.Cos(((SRUFloat)args[1]).val));
		}
	}
}
