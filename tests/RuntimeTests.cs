/*
 * Runs each built-in feature of the runtime as a script on a new SRU and checks the results:
 * integer and float arithmetic, comparisons, conditionals, loops, closure scope, strings, hashes,
 * arrays, classes and the math object. Runtime failures are checked through the exception name
 * that Host.Fails captures from the printed output.
 */
using System;
using Xunit;

namespace SRU.Tests {
	// The built-in jobs of the runtime, each run as a script through new SRU().
	public class RuntimeTests {
		/// <summary>
		/// The parentheses make to_s apply to the whole script, because "." binds tighter than
		/// every binary operator.
		/// </summary>
		static string ToS(SRU sru, string script) {
			return sru.EvalToString("(" + script + ").to_s()");
		}

		[Fact]
		public void Integers() {
			SRU sru = new SRU();
			Assert.Equal(11, sru.EvalToInt("1 + 2 * 5"));
			// Integer division truncates: 7 / 2 is 3.
			Assert.Equal(3, sru.EvalToInt("7 / 2"));
			Assert.Equal(16, sru.EvalToInt("1 << 4"));
			// The bitwise complement in two's complement gives ~5 = -6.
			Assert.Equal(-6, sru.EvalToInt("~5"));
			Assert.Equal(2, sru.EvalToInt("6 & 3"));
			Assert.Equal(7, sru.EvalToInt("6 | 3"));
			Assert.Equal(int.MaxValue, sru.EvalToInt("Integer.max"));
			Assert.Equal(int.MinValue, sru.EvalToInt("Integer.min"));
			// Division by zero does not throw out of Eval; the exception name is printed, and Eval
			// gives null.
			Assert.Contains("DivideByZeroException", Host.Fails("1 / 0"));
		}

		[Fact]
		public void FloatsAndMixing() {
			SRU sru = new SRU();
			// An int times a float gives a float, 13.5.
			Assert.Equal(13.5f, ((SRUFloat)sru.Eval("3 * 4.5")).val);
			Assert.Equal(3.5f, ((SRUFloat)sru.Eval("1.5 + 2")).val);
			Assert.Equal("<true>", ToS(sru, "2.5 > 2"));
			Assert.Equal("2.5", sru.EvalToString("(2.5).to_s()"));
		}

		[Fact]
		public void ComparisonsAndBooleans() {
			SRU sru = new SRU();
			Assert.Equal("<true>", ToS(sru, "3 >= 3"));
			Assert.Equal("<false>", ToS(sru, "3 <= 2"));
			Assert.Equal("<true>", ToS(sru, "2 == 2"));
			Assert.Equal("<false>", ToS(sru, "2 != 2"));
			Assert.Equal("<false>", ToS(sru, "(1 < 2) && (2 > 3)"));
			Assert.Equal("<true>", ToS(sru, "true || false"));
			Assert.Equal("<false>", ToS(sru, "!true"));
			Assert.Equal("<true>", ToS(sru, "true == true"));
			// Comparing values of different types gives false rather than failing.
			Assert.Equal("<false>", ToS(sru, "1 == nil"));
			Assert.Equal("<true>", ToS(sru, "1 != \"a\""));
			Assert.Equal("<false>", ToS(sru, "1.5 == nil"));
			Assert.Equal("<true>", ToS(sru, "1.5 != nil"));
		}

		[Fact]
		public void Conditionals() {
			SRU sru = new SRU();
			Assert.Equal("big", sru.EvalToString("x = 3; (x > 2).ifelse({\"big\"}, {\"small\"})"));
			Assert.Equal("small", sru.EvalToString("x = 2; (x > 2).ifelse({\"big\"}, {\"small\"})"));
			// Assert.Same shows that the untaken branch returns the evaluator's own Nil object.
			Assert.Same(sru.eva.Nil, sru.Eval("false.if({1})"));
			Assert.Equal(1, sru.EvalToInt("false.unless({1})"));
			Assert.Same(sru.eva.Nil, sru.Eval("true.unless({1})"));
		}

		[Fact]
		public void Loops() {
			SRU sru = new SRU();
			// The closure runs for i = 0 to 3 and updates the outer s: 0 + 1 + 2 + 3 is 6.
			Assert.Equal(6, sru.EvalToInt("s = 0; 4.times({|i| s = s + i}); s"));
			// The loop stops once {i < 10} gives false, which leaves i at 10.
			Assert.Equal(10, sru.EvalToInt("i = 0; {i = i + 1}.repeat({i < 10}); i"));
		}

		[Fact]
		public void ClosuresAndScope() {
			SRU sru = new SRU();
			// The closure writes the outer c, so two calls leave it at 2.
			Assert.Equal(2, sru.EvalToInt("c = 0; inc = {c = c + 1}; inc(); inc(); c"));
			// r leaves the outer closure from inside times, giving 3 and not 99.
			Assert.Equal(3, sru.EvalToInt("{|:r| 10.times({|i| (i == 3).if({ r(i) })}); 99}()"));
			// The text shows the parameter list and then ":" with the return name, which is empty
			// here.
			Assert.StartsWith("{|a:|", sru.EvalToString("{|a| a + 1}.to_s()"));
			sru.Eval("a = 1; f = {|a| a + \"x\"}");
			Host.Output(() => Assert.Null(sru.Eval("f(2)")));
			// The parameter a in f did not overwrite the outer a, even though the call failed.
			Assert.Equal(1, sru.EvalToInt("a"));
		}

		[Fact]
		public void Strings() {
			SRU sru = new SRU();
			Assert.Equal("abcd", sru.EvalToString("\"ab\" + \"cd\""));
			Assert.Equal("<String: ab>", sru.EvalToString("\"ab\".to_s()"));
			// Adding an int to a string fails with a cast error instead of converting the int.
			Assert.Contains("InvalidCastException", Host.Fails("\"ab\" + 1"));
		}

		[Fact]
		public void Hashes() {
			SRU sru = new SRU();
			Assert.Equal(3, sru.EvalToInt("h = Hash.new(); h[\"a\"] = 1; h.set(\"b\", 2); h.get(\"a\") + h[\"b\"]"));
			// A missing key gives the evaluator's Nil.
			Assert.Same(sru.eva.Nil, sru.Eval("h[\"c\"]"));
			Assert.Equal("<HASH: <String: a>=>1>", sru.EvalToString("h = Hash.new(); h[\"a\"] = 1; h.to_s()"));
		}

		[Fact]
		public void Arrays() {
			string output = Host.Output(() => new SRU().Eval(
				"a = Array.new(); a[0] = 5; a[2] = 7;" +
				"a.each({|v| console.puts(v)}); a.each_with_index({|v, i| console.puts(i)})"));
			// Setting a[2] fills the unset a[1] with nil, so each prints three values, and
			// each_with_index prints indexes 0 to 2.
			Assert.Equal("5\n<nil>\n7\n0\n1\n2\n", output);
			// Reading past the end fails; it does not give nil.
			Assert.Contains("ArgumentOutOfRangeException", Host.Fails("a = Array.new(); a[0] = 5; a[1]"));
		}

		[Fact]
		public void Classes() {
			SRU sru = new SRU();
			// A closure stored in instance_fields is called with the instance as its first
			// argument, here named self. The fields x and y are created by assignment.
			Assert.Equal(3, sru.EvalToInt(
				"Foo = Object.subclass(); Foo.instance_fields[\"sum\"] = {|self| self.x + self.y};" +
				"o = Foo.new(); o.x = 1; o.y = 2; o.sum()"));
			// Bar inherits sum from Foo.
			Assert.Equal(9, sru.EvalToInt("Bar = Foo.subclass(); b = Bar.new(); b.x = 4; b.y = 5; b.sum()"));
			Assert.Equal("<Class>", sru.EvalToString("Foo.to_s()"));
			Assert.Equal("<instance>", sru.EvalToString("o.to_s()"));
			Assert.Contains("No Instance Field (nosuch)", Host.Fails("Foo = Object.subclass(); Foo.new().nosuch()"));
		}

		[Fact]
		public void MathObject() {
			SRU sru = new SRU();
			Assert.Equal(4.0f, sru.EvalToFloat("math.sqrt(16)"));
			Assert.Equal(0.0f, sru.EvalToFloat("math.sin(0.0)"));
			Assert.Equal(1.0f, sru.EvalToFloat("math.cos(0.0)"));
			Assert.Equal(3.1415927f, ((SRUFloat)sru.Eval("math.pi")).val);
			// rand(10) gives an integer from 0 to 9.
			Assert.InRange(((SRUInteger)sru.Eval("math.rand(10)")).val, 0, 9);
		}

		[Fact]
		public void NilToS() {
			Assert.Equal("<nil>", new SRU().EvalToString("nil.to_s()"));
		}
	}
}
