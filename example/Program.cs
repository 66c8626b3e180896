using System;
using System.IO;

namespace SRU.Example {
	/// <summary>
	/// Evaluates the script file named on the command line and prints its result.
	/// </summary>
	public static class Program {
		public static int Main(string[] args) {
			SRUObject result = new SRU().Eval(File.ReadAllText(args[0]));
			if (result == null) return 1;
			Console.WriteLine(result.ToString());
			return 0;
		}
	}
}
