/*
 * Drives the public SRU host API as an embedding program would: Eval and its typed variants,
 * SetGlobal, the static SEval, error reporting, console output and the example Program's exit
 * codes.
 */
using System;
using System.IO;
using Xunit;

namespace SRU.Tests {
	// The host calls of the public class SRU, as a host program makes them.
	public class HostTests {
		[Fact]
		public void EvalRunsStatementsAndConverts() {
			SRU sru = new SRU();
			// Eval gives the value of the last statement as an SRUObject.
			Assert.Equal(7, ((SRUInteger)sru.Eval("x = 3; x * 2 + 1")).val);
			Assert.Equal(7, sru.EvalToInt("1 + 2 * 3"));
			Assert.Equal(9, sru.EvalToInt("(1 + 2) * 3"));
			Assert.Equal(3.0f, sru.EvalToFloat("1.5 * 2"));
			Assert.Equal("abcd", sru.EvalToString("\"ab\" + \"cd\""));
		}

		[Fact]
		public void SetGlobalIsReadByScript() {
			SRU sru = new SRU();
			// The int, float and string overloads each make a global that later scripts on the
			// same SRU can read.
			sru.SetGlobal("n", 5);
			sru.SetGlobal("f", 2.5f);
			sru.SetGlobal("s", "hi");
			Assert.Equal(10, sru.EvalToInt("n * 2"));
			Assert.Equal(5.0f, sru.EvalToFloat("f * 2"));
			Assert.Equal("hi!", sru.EvalToString("s + \"!\""));
		}

		[Fact]
		public void SEvalRunsOnAFreshEvaluator() {
			// The result 2 matches the closure's value on its last run, for i = 2.
			Assert.Equal(2, SRUObject.O2I(SRU.SEval("3.times({|i| i})")));
			// Wrapped in Output only so that the printed parse errors stay out of the test's
			// console.
			Host.Output(() => Assert.Null(SRU.SEval("1 +")));
		}

		[Fact]
		public void ClosuresAndHashIndexing() {
			SRU sru = new SRU();
			Assert.Equal(5, sru.EvalToInt("f = {|a, b| a - b}; f(7, 2)"));
			// ret leaves g from inside the nested closure given to if. g is kept on sru for the
			// next call.
			Assert.Equal(1, sru.EvalToInt("g = {|n:ret| (n > 5).if({ ret(1) }); 0}; g(9)"));
			Assert.Equal(0, sru.EvalToInt("g(2)"));
			Assert.Equal(4, sru.EvalToInt("h = Hash.new(); h[\"k\"] = 4; h[\"k\"]"));
		}

		[Fact]
		public void BadScriptsGiveNullAndPrintWhy() {
			// "1 +" ends at col 3, so the missing operand is reported at the end-of-input token,
			// col 4.
			Assert.StartsWith("-- line 1 col 4: ", Host.Fails("1 +"));
			Assert.StartsWith("-- line 1 col 3: ", Host.Fails("(1"));
			// An unknown name fails at run time, and the runtime message is printed as well.
			Assert.Contains("No Local Variable (nosuch)", Host.Fails("nosuch"));
		}

		[Fact]
		public void LongAndNonAsciiScripts() {
			SRU sru = new SRU();
			string script = "";
			// 40000 copies of "1;" make an 80000-char script.
			for (int i = 0; i < 40000; i++) script += "1;";
			Assert.Equal(7, sru.EvalToInt(script + "7"));
			Assert.Equal("héllo", sru.EvalToString("\"héllo\""));
		}

		[Fact]
		public void ConsolePutsWritesTextOrToS() {
			string output = Host.Output(() => new SRU().Eval(
				"console.puts(\"hello\"); console.puts(12); console.puts(nil); console.puts(1 < 2)"));
			// Strings print as their text; 12, nil and true print as their to_s forms.
			Assert.Equal("hello\n12\n<nil>\n<true>\n", output);
		}

		[Fact]
		public void ExampleRunsScriptFile() {
			int rc = -1;
			// hello.sru is read from the test assembly's directory.
			string output = Host.Output(() => rc = Example.Program.Main(new string[] { Path.Combine(AppContext.BaseDirectory, "hello.sru") }));
			Assert.Equal(0, rc);
			Assert.Equal("hello, world\n6\n12\n", output);

			string bad = Path.GetTempFileName();
			File.WriteAllText(bad, "1 +");
			Host.Output(() => rc = Example.Program.Main(new string[] { bad }));
			File.Delete(bad);
			// A script that fails to parse makes Main return 1.
			Assert.Equal(1, rc);
		}
	}
}
