using System;
using System.IO;
using System.Text;

namespace SRU {
	public class SRU {
		public Evaluator eva;

		public SRU() {
			eva = new Evaluator();
		}

		/// <summary>
		/// Returns null both when parsing fails and when evaluation throws; the exception text is
		/// written to the console.
		/// </summary>
		public SRUObject Eval(string s) {
			Expression ex = Parse(s);
			if (ex == null) return null;

			try {
				return ex.Accept(eva);
			} catch(Exception ex2) {
				System.Console.WriteLine(ex2.ToString());
				return null;
			}
		}

		/// <summary>
		/// A null result from a failed Eval is passed on to O2I unchanged.
		/// </summary>
		public int EvalToInt(string s) {
			return SRUObject.O2I(Eval(s));
		}

		public float EvalToFloat(string s) {
			return SRUObject.O2F(Eval(s));
		}

		public string EvalToString(string s) {
			return SRUObject.O2S(Eval(s));
		}

		public void SetGlobal(string name, int value) {
			eva.RegesterObject(name, SRUObject.I2O(eva, value));
		}

		public void SetGlobal(string name, float value) {
			eva.RegesterObject(name, SRUObject.F2O(eva, value));
		}

		public void SetGlobal(string name, string value) {
			eva.RegesterObject(name, SRUObject.S2O(eva, value));
		}

		/// <summary>
		/// The script is encoded as UTF-8 bytes because the Scanner reads from a stream.
		/// </summary>
		internal static Expression Parse(string s) {
			Parser parser = new Parser(new Scanner(new MemoryStream(Encoding.UTF8.GetBytes(s))));
			parser.Parse();

			// Any parse error discards the whole tree, even if the parser built part of one.
			if (parser.errors.count == 0) {
				return parser.ret;
			}
			return null;
		}

		/// <summary>
		/// Uses a fresh evaluator each time, so globals set on other instances are not visible;
		/// a parse error gives null, as in Eval, but evaluation exceptions are not caught.
		/// </summary>
		public static SRUObject SEval(string s) {
			SRU sru = new SRU();
			Expression ex = Parse(s);
			if (ex == null) return null;
			return ex.Accept(sru.eva);
		}
	}
}
