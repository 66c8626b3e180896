/*
 * The nil object; its to_s gives the text <nil>.
 */
using System;

namespace SRU {
	public class SRUNil : SRUObject {
		public SRUNil(Evaluator e) : base(e) {
		}

		public static SRUObject MSRUto_s(Evaluator e, SRUObject[] args) {
			return new SRUString(e, e.String, "<nil>");
		}

	}
}
