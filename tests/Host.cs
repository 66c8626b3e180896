using System;
using System.IO;
using Xunit;

// Tests swap Console.Out to read what scripts print, so they must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SRU.Tests {
	static class Host {
		// Returns what run wrote to standard output, with "\n" line ends.
		public static string Output(Action run) {
			TextWriter old = Console.Out;
			StringWriter w = new StringWriter();
			Console.SetOut(w);
			try { run(); } finally { Console.SetOut(old); }
			return w.ToString().Replace("\r\n", "\n");
		}

		// Runs script on a new SRU, checks that Eval gives null, and returns what it printed.
		public static string Fails(string script) {
			SRUObject r = null;
			string output = Output(() => r = new SRU().Eval(script));
			Assert.Null(r);
			return output;
		}
	}
}
