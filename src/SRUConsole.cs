using System;

namespace SRU {
	public class SRUConsole : SRUObject {
		public SRUConsole(Evaluator e)
			: base(e) {
		}

		/// <summary>
		/// args[0] is the receiver; args[1] is written with a newline, a string as its own text and
		/// any other value as its to_s gives it.
		/// </summary>
		public SRUObject SRUputs(Evaluator e, SRUObject[] args) {
			if (args[1] is SRUString) Console.WriteLine(((SRUString)args[1]).Str);
			else Console.WriteLine(args[1].ToString());
			return e.Nil;
		}
	}
}
