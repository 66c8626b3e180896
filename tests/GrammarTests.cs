/*
 * Checks the grammar through whole evaluations: operator precedence and associativity, when a dot
 * makes a real, closure headers, assignment to indexes, tokens late in a long input, and the exact
 * syntax error messages.
 */
using System;
using Xunit;

namespace SRU.Tests {
	// The grammar's own rules: what the scanner and parser build, seen through the results.
	public class GrammarTests {
		[Fact]
		public void PrecedenceLowestFirst() {
			SRU sru = new SRU();
			// && binds tighter than ||, so this is true || (false && false).
			Assert.Equal("<true>", sru.EvalToString("(true || false && false).to_s()"));
			// 1 & 2 is 0, and 6 | 0 is 6.
			Assert.Equal(6, sru.EvalToInt("6 | 1 & 2"));
			Assert.Equal("<true>", sru.EvalToString("(1 + 2 < 4 == true).to_s()"));
			// + binds tighter than <<, so this is 1 << 3.
			Assert.Equal(8, sru.EvalToInt("1 << 2 + 1"));
			// ~ binds tighter than +: ~1 is -2, and -2 + 2 is 0.
			Assert.Equal(0, sru.EvalToInt("~1 + 2"));
		}

		[Fact]
		public void BinaryIsLeftAndLetRightAssociative() {
			SRU sru = new SRU();
			Assert.Equal(5, sru.EvalToInt("10 - 3 - 2"));
			// Left association gives (16 / 4) / 2 = 2; right association would give 8.
			Assert.Equal(2, sru.EvalToInt("16 / 4 / 2"));
			Assert.Equal(6, sru.EvalToInt("a = b = 3; a + b"));
		}

		[Fact]
		public void DotIsRealOnlyBeforeADigit() {
			SRU sru = new SRU();
			Assert.Equal(2.25f, ((SRUFloat)sru.Eval("2.25")).val);
			// The dot is followed by "t", so 3 stays an integer and ".to_s" is a method call.
			Assert.Equal("3", sru.EvalToString("3.to_s()"));
			Assert.Equal("2.5", sru.EvalToString("2.5.to_s()"));
		}

		[Fact]
		public void ClosureParametersAndReturnName() {
			SRU sru = new SRU();
			Assert.Equal(7, sru.EvalToInt("{7}()"));
			// Calling r with 12 makes that the closure's result, so the trailing 0 is never the
			// result.
			Assert.Equal(12, sru.EvalToInt("{|a, b:r| r(a * b); 0}(3, 4)"));
			Assert.Equal(5, sru.EvalToInt("{|:r| r(5); 6}()"));
		}

		[Fact]
		public void IndexAssignmentOnAnyPostfixTarget() {
			// The left side of "=" is an index on an index expression, not only a name.
			Assert.Equal(3, new SRU().EvalToInt("m = Hash.new(); m[\"in\"] = Hash.new(); m[\"in\"][\"k\"] = 3; m[\"in\"].get(\"k\")"));
		}

		[Fact]
		public void TokensAcrossTheBufferWindow() {
			SRU sru = new SRU();
			// The leading padding places each token late in the input, where the scanner must
			// still see whole strings and must Peek the digit after the dot.
			Assert.Equal("abcdefghij", sru.EvalToString(new string(' ', 65530) + "\"abcdefghij\""));
			Assert.Equal(1.5f, sru.EvalToFloat(new string(' ', 65534) + "1.5"));
		}

		[Theory]
		[InlineData("x = \"abc", "-- line 1 col 5: expression expected")]
		[InlineData("1 $ 2", "-- line 1 col 3: end of input expected")]
		[InlineData("99999999999", "-- line 1 col 1: integer too large")]
		[InlineData("{|a 2}", "-- line 1 col 5: \"|\" expected")]
		[InlineData("x.1", "-- line 1 col 3: identifier expected")]
		[InlineData("1;\n\n  )", "-- line 3 col 3: end of input expected")]
		public void ParseErrorsAreCountedNotThrown(string script, string message) {
			// StartsWith is used because a script can print further error lines after the first
			// one.
			Assert.StartsWith(message + "\n", Host.Fails(script));
		}
	}
}
