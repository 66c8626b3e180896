using System;
using System.IO;
using System.Text;

namespace SRU {

/// <summary>
/// One token: its kind (one of the Scanner constants), its text, and the line and column of its
/// first char, both counted from 1.
/// </summary>
class Token {
	public int kind;
	public string val;
	public int line;
	public int col;
}

/// <summary>
/// Reads chars from a Buffer and groups them into tokens. Operators and punctuation are all of
/// kind Op and told apart by their text; a char that starts no token gives a token of kind Bad.
/// </summary>
class Scanner {
	public const int EOF = 0, Ident = 1, Int = 2, Real = 3, Str = 4, Op = 5, Bad = 6;
	static readonly string[] twoCharOps = { "||", "&&", "==", "!=", "<=", ">=", "<<", ">>" };
	const string oneCharOps = ";=|&<>+-*/!~(),.[]{}:";

	Buffer buffer;
	int ch;       // current char
	int line = 1; // line of ch
	int col = 0;  // column of ch

	public Scanner (Stream s) {
		buffer = new Buffer(s, true);
		NextCh();
	}

	void NextCh() {
		if (ch == '\n') { line++; col = 0; }
		ch = buffer.Read(); col++;
	}

	// Buffer.EOF is itself a letter to Char.IsLetter, so it is ruled out first.
	static bool IsLetter(int c) {
		return c != Buffer.EOF && (Char.IsLetter((char) c) || c == '_');
	}

	static bool IsDigit(int c) {
		return c >= '0' && c <= '9';
	}

	// Appends the current char to the token text and reads the next one.
	void Take(StringBuilder sb) {
		sb.Append((char) ch);
		NextCh();
	}

	public Token Scan () {
		while (ch == ' ' || ch == '\t' || ch == '\r' || ch == '\n') NextCh();
		Token t = new Token();
		t.line = line; t.col = col;
		StringBuilder sb = new StringBuilder();
		if (ch == Buffer.EOF) {
			t.kind = EOF;
		} else if (IsLetter(ch)) {
			t.kind = Ident;
			while (IsLetter(ch) || IsDigit(ch)) Take(sb);
		} else if (IsDigit(ch)) {
			t.kind = Int;
			while (IsDigit(ch)) Take(sb);
			// A "." not followed by a digit ends the number, so 3.times(...) is 3 then ".".
			if (ch == '.' && IsDigit(buffer.Peek())) {
				t.kind = Real;
				Take(sb);
				while (IsDigit(ch)) Take(sb);
			}
		} else if (ch == '"') {
			Take(sb);
			while (ch != '"' && ch != Buffer.EOF) Take(sb);
			if (ch == '"') { t.kind = Str; Take(sb); }
			else t.kind = Bad; // unterminated string
		} else {
			t.kind = Op;
			Take(sb);
			if (Array.IndexOf(twoCharOps, sb.ToString() + (char) ch) >= 0) Take(sb);
			else if (oneCharOps.IndexOf(sb[0]) < 0) t.kind = Bad;
		}
		t.val = sb.ToString();
		return t;
	}
} // end Scanner

} // end namespace
