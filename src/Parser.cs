/*
 * Turns the token stream from Scanner into an expression tree. The parser keeps one lookahead
 * token in la and advances it only through Get, so Parse must be called once, and it reads the
 * first token itself. Each grammar rule is a method that calls the next tighter one: Statements,
 * Expr, Binary by precedence level, Unary, Postfix, Primary, then Closure. Errors are recorded
 * without throwing and without skipping tokens, so a failed rule returns and leaves la in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SRU {

/// <summary>
/// Counts syntax errors and writes each to standard output; nothing is thrown.
/// </summary>
class Errors {
	/// <summary>
	/// Only Parse's caller reads this count to decide whether ret can be run.
	/// </summary>
	public int count = 0;

	public void SynErr (int line, int col, string msg) {
		Console.WriteLine("-- line {0} col {1}: {2}", line, col, msg);
		count++;
	}
} // end Errors

/// <summary>
/// Recursive-descent parser. After Parse, ret holds the program's BlockExpression; it is usable
/// only when errors.count is 0.
/// </summary>
class Parser {
	// Binary operators, lowest precedence first, each followed by the name of the method it calls.
	static readonly string[][] levels = {
		new string[] { "||", "or" },
		new string[] { "&&", "and" },
		new string[] { "|", "bitor" },
		new string[] { "&", "bitand" },
		new string[] { "==", "eq", "!=", "ne" },
		new string[] { "<", "lt", ">", "gt", "<=", "eqlt", ">=", "eqgt" },
		new string[] { "<<", "ls", ">>", "rs" },
		new string[] { "+", "add", "-", "sub" },
		new string[] { "*", "mul", "/", "div" },
	};

	Scanner scanner;
	Token la; // lookahead token
	/// <summary>
	/// Shared by every rule, so one parse can report several messages in source order.
	/// </summary>
	public Errors errors = new Errors();
	public Expression ret;

	public Parser (Scanner scanner) {
		this.scanner = scanner;
	}

	void Get () {
		la = scanner.Scan();
	}

	bool Is (string op) {
		return la.kind == Scanner.Op && la.val == op;
	}

	void Error (string msg) {
		errors.SynErr(la.line, la.col, msg);
	}

	/// <summary>
	/// On a mismatch la is not consumed, so the next rule sees the same token and may report it
	/// again.
	/// </summary>
	void Expect (string op) {
		if (Is(op)) Get();
		else Error("\"" + op + "\" expected");
	}

	string Ident () {
		string name = la.val;
		// On error the name is still returned and la stays put; for "x.1" the message lands on "1"
		// at col 3.
		if (la.kind == Scanner.Ident) Get();
		else Error("identifier expected");
		return name;
	}

	bool StartsExpr () {
		// This must list every token that Primary and Unary can start with; otherwise Statements
		// and Args treat that token as the end of the list.
		return la.kind == Scanner.Ident || la.kind == Scanner.Int || la.kind == Scanner.Real ||
			la.kind == Scanner.Str || Is("(") || Is("{") || Is("!") || Is("~");
	}

	public void Parse () {
		Get();
		ret = Statements();
		// Leftover input such as the Bad token "$" in "1 $ 2" ends Statements early, and the error
		// is reported here at col 3.
		if (la.kind != Scanner.EOF) Error("end of input expected");
	}

	// Statements = [Expr] { ";" [Expr] }
	BlockExpression Statements () {
		// The block takes the position of its first token, even when it holds no expressions.
		Token start = la;
		List<Expression> list = new List<Expression>();
		if (StartsExpr()) list.Add(Expr());
		// Empty statements are allowed, so ";;" or a trailing ";" adds nothing to the list.
		while (Is(";")) {
			Get();
			if (StartsExpr()) list.Add(Expr());
		}
		return new BlockExpression(start.line, start.col, list.ToArray());
	}

	// Expr = Binary [ "=" Expr ]
	Expression Expr () {
		Expression left = Binary(0);
		if (!Is("=")) return left;
		Token op = la;
		Get();
		// The recursion on Expr makes "=" right-associative: a = b = 3 is a = (b = 3). The left
		// side is whatever Binary built, including an index call.
		return new LetExpression(op.line, op.col, left, Expr());
	}

	// Left-associative: a OP b OP c is (a OP b) OP c.
	Expression Binary (int level) {
		// Past the last level, the operand is a unary expression.
		if (level == levels.Length) return Unary();
		Expression left = Binary(level + 1);
		for (;;) {
			string[] ops = levels[level];
			int i = 0;
			while (i < ops.Length && !Is(ops[i])) i += 2;
			if (i == ops.Length) return left;
			Token op = la;
			Get();
			// Worked example for 10 - 3 - 2: left is 10, then sub(10, 3), then sub(sub(10, 3), 2),
			// which is 5. The right operand is parsed one level tighter, so a same-level operator
			// after it loops here instead of nesting.
			left = new InstanceCallExpression(op.line, op.col, left, ops[i + 1], new Expression[] { Binary(level + 1) });
		}
	}

	// Unary = "!" Unary | "~" Unary | Postfix
	Expression Unary () {
		if (!Is("!") && !Is("~")) return Postfix();
		Token op = la;
		Get();
		// The operand is parsed first and becomes the receiver of a call with no arguments; ~1 + 2
		// is bitnot(1) + 2.
		return new InstanceCallExpression(op.line, op.col, Unary(), op.val == "!" ? "not" : "bitnot", new Expression[] { });
	}

	Expression Postfix () {
		Expression ex = Primary();
		for (;;) {
			Token t = la;
			if (Is("(")) {
				// No Get here, because Args expects and consumes the "(" itself.
				ex = new CallExpression(t.line, t.col, ex, Args());
			} else if (Is(".")) {
				Get();
				string name = Ident();
				if (Is("(")) ex = new InstanceCallExpression(t.line, t.col, ex, name, Args());
				else ex = new InstanceVariableExpression(t.line, t.col, ex, name);
			} else if (Is("[")) {
				Get();
				Expression index = Expr();
				Expect("]");
				// a[i] becomes a call to "get" with one argument, and it can be chained with
				// calls, fields and further indexes.
				ex = new InstanceCallExpression(t.line, t.col, ex, "get", new Expression[] { index });
			} else {
				return ex;
			}
		}
	}

	// "(" [Expr {"," Expr}] ")"
	Expression[] Args () {
		List<Expression> args = new List<Expression>();
		Expect("(");
		if (StartsExpr()) {
			args.Add(Expr());
			while (Is(",")) {
				Get();
				args.Add(Expr());
			}
		}
		Expect(")");
		return args.ToArray();
	}

	Expression Primary () {
		Token t = la;
		switch (t.kind) {
			case Scanner.Int:
				Get();
				int i;
				// On overflow i stays 0 and parsing goes on, so the count is the only sign of the
				// error.
				if (!Int32.TryParse(t.val, NumberStyles.None, CultureInfo.InvariantCulture, out i))
					errors.SynErr(t.line, t.col, "integer too large");
				return new ConstIntExpression(t.line, t.col, i);
			case Scanner.Real:
				Get();
				return new ConstRealExpression(t.line, t.col, Single.Parse(t.val, CultureInfo.InvariantCulture));
			case Scanner.Str:
				Get();
				// The token text still holds both quote characters.
				return new ConstStringExpression(t.line, t.col, t.val);
			case Scanner.Ident:
				Get();
				return new LocalVariableExpression(t.line, t.col, t.val);
		}
		if (Is("(")) {
			Get();
			Expression block = Statements();
			Expect(")");
			return block;
		}
		if (Is("{")) return Closure();
		Error("expression expected");
		// null is returned without consuming la; callers rely on errors.count and never check for
		// null.
		return null;
	}

	// "{" [ "|" [ident {"," ident}] [":" ident] "|" ] Statements "}"
	Expression Closure () {
		Token t = la;
		List<string> param = new List<string>();
		// An empty name means the closure has no return name.
		string returnName = "";
		Get();
		if (Is("|")) {
			Get();
			// The parameter list may be empty, as in {|:r| ...}.
			if (la.kind == Scanner.Ident) {
				param.Add(Ident());
				while (Is(",")) {
					Get();
					param.Add(Ident());
				}
			}
			if (Is(":")) {
				Get();
				returnName = Ident();
			}
			// In {|a 2} the "2" is found where "|" belongs, so the error is at col 5.
			Expect("|");
		}
		Expression body = Statements();
		Expect("}");
		return new ClosureExpression(t.line, t.col, param.ToArray(), returnName, body);
	}
} // end Parser

} // end namespace
