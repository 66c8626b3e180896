/*
 * Syntax tree nodes for the SRU language, each holding its operands in public fields set by its
 * constructor. Evaluation is double dispatch: a node's Accept hands the node to the Evaluator's
 * Visit overload for its concrete type and returns the resulting SRUObject. ToString renders a
 * node and, recursively, its children as text. ObjectExpression lets native code wrap an
 * already-built runtime object so it can be passed back through the evaluator, as the boolean and
 * proc classes do when they call blocks.
 */
using System.Collections.Generic;

namespace SRU {
	/// <summary>
	/// base expression
	/// </summary>
	abstract class Expression {
		public int line; // line
		public int pos;  // position

		/// <summary>
		/// Each subclass overrides this with e.Visit(this), so overload resolution on the static
		/// type picks the Visit method for that node kind; a new node type needs its own override
		/// and a matching Visit.
		/// </summary>
		public abstract SRUObject Accept(Evaluator e);
	}

	// call expression
	class CallExpression : Expression {
		public Expression Method;  // "method" expression
		public Expression[] Args;  // arguments with delimter ","
		public CallExpression(int line, int pos, Expression method, Expression[] args) {
			this.Method = method;
			this.Args = args;
		}

		public override SRUObject Accept(Evaluator e) {
			return e.Visit(this);
		}

		/// <summary>
		/// Prefixes every argument with a comma and then drops the first character, so f with
		/// arguments a and b gives ",a,b" and then "f(a,b)"; no arguments give "f()".
		/// </summary>
		public override string ToString() {
			string argstr = "";
			foreach (Expression expr in Args) {
				argstr += "," + expr.ToString();
			}
			if (argstr.Length == 0) {
				return Method.ToString() + "()";
			} else {
				return Method.ToString() + "(" + argstr.Substring(1) + ")";
			}
		}
	}

	// instance call expression
	class InstanceCallExpression : Expression {
		public Expression Target; // "class" or "value" expression
		public string Method;     // method
		public Expression[] Args; // arguments with delimiter ","

		public InstanceCallExpression(int line, int pos, Expression target, string method, Expression[] args) {
			this.Target = target;
			this.Method = method;
			this.Args = args;
		}

		public override SRUObject Accept(Evaluator e) {
			return e.Visit(this);
		}

		/// <summary>
		/// Shows the call as a block that stores the target in $$ and calls the method with $$ as
		/// the first argument, the receiver-first order the native methods read as args[0];
		/// x.foo(1) renders over several lines as $$ = x; then $$.foo($$,1); inside parentheses.
		/// </summary>
		public override string ToString() {
			string argstr = "";
			foreach (Expression expr in Args) {
				argstr += "," + expr.ToString();
			}

			return
				"(\n" +
				"$$ = " + Target.ToString() + ";\n" +
				"$$." + Method + "($$" + argstr + ");\n" +
				")\n" +
				"";
		}
	}

	// constant integer expression
	class ConstIntExpression : Expression {
		public int Val;  // value

		public ConstIntExpression(int line, int pos, int val) {
			this.Val = val;
		}

		public override SRUObject Accept(Evaluator e) {
			return e.Visit(this);
		}

		public override string ToString() {
			return Val.ToString();
		}
	}
	// constant real expression
	class ConstRealExpression : Expression {
		public float Val; // value

		public ConstRealExpression(int line, int pos, float val) {
			this.Val = val;
		}

		public override SRUObject Accept(Evaluator e) {
			return e.Visit(this);
		}

		public override string ToString() {
			return Val.ToString();
		}
	}

	// constant string expression
	class ConstStringExpression : Expression {
		public string Str; // strng

		public ConstStringExpression(int line, int pos, string str) {
			this.Str = str;
		}

		public override SRUObject Accept(Evaluator e) {
			return e.Visit(this);
		}

		/// <summary>
		/// Returns the raw text with no quotes, so a string constant and a variable of the same
		/// name print alike.
		/// </summary>
		public override string ToString() {
			return Str;
		}
	}

	// instance variable expression
	class InstanceVariableExpression : Expression {
		public Expression Instance; // instance
		public string Name;         // variable name

		public InstanceVariableExpression(int line, int pos, Expression instance, string name) {
			this.Instance = instance;
			this.Name = name;
		}

		public override SRUObject Accept(Evaluator e) {
			return e.Visit(this);
		}

		public override string ToString() {
			return "(" + Instance.ToString() + "." + Name + ")";
		}
	}

	// local variable expression
	class LocalVariableExpression : Expression {
		public string Name; // variable name

		public LocalVariableExpression(int line, int pos, string name) {
			this.Name = name;
		}

		public override SRUObject Accept(Evaluator e) {
			return e.Visit(this);
		}

		public override string ToString() {
			return Name;
		}

	}

	// let expression
	class LetExpression : Expression {
		public Expression Left;  // left value
		public Expression Right; // right value
		public LetExpression(int line, int pos, Expression left, Expression right) {
			this.Left = left;
			this.Right = right;
		}

		public override SRUObject Accept(Evaluator e) {
			return e.Visit(this);
		}

		public override string ToString() {
			return Left.ToString() + " = " + Right.ToString();
		}
	}

	// block expression
	class BlockExpression : Expression {
		public Expression[] List; // expression lists
		public BlockExpression(int line, int pos, Expression[] list) {
			this.List = list;
		}

		public override SRUObject Accept(Evaluator e) {
			return e.Visit(this);
		}

		/// <summary>
		/// Ends every expression with a semicolon inside one pair of parentheses, so a block of a
		/// and b renders as "(a;b;)" and an empty block as "()".
		/// </summary>
		public override string ToString() {
			string str = "(";
			foreach (Expression ex in List) {
				str += ex.ToString() + ";";
			}
			return str + ")";
		}
	}

	// closure expression
	class ClosureExpression : Expression {
		public string[] FormalParam; // formal parameter list
		public Expression Exp;       // expression
		/// <summary>
		/// An empty string means the closure has no return name; the four-argument constructor
		/// leaves it empty.
		/// </summary>
		public string ReturnName = ""; // return identifier

		public ClosureExpression(int line, int pos, string[] formalParam, string returnName, Expression exp) {
			this.FormalParam = formalParam;
			this.ReturnName = returnName;
			this.Exp = exp;
		}

		public ClosureExpression(int line, int pos, string[] formalParam, Expression exp) {
			this.FormalParam = formalParam;
			this.Exp = exp;
		}

		public override SRUObject Accept(Evaluator e) {
			return e.Visit(this);
		}

		public override string ToString() {
			string paramstr = "";
			foreach (string str in FormalParam) {
				paramstr += "," + str;
			}
			if (paramstr.Length != 0) paramstr = paramstr.Substring(1);

			// Only a closure with neither parameters nor a return name uses the bare "{body}"
			// form; parameters x,y with return name r give "{|x,y:r|body}", and a return name
			// alone gives "{|:r|body}".
			if (paramstr.Length == 0 && ReturnName == "") {
				return "{" + Exp.ToString() + "}";
			}

			return "{|" + paramstr + ":" + ReturnName + "|" + Exp.ToString() + "}";
		}
	}

	// object expression
	class ObjectExpression : Expression {
		public SRUObject Obj; // object

		/// <summary>
		/// Takes no line or position; the node wraps an existing object instead of source text.
		/// </summary>
		public ObjectExpression(SRUObject obj) {
			this.Obj = obj;
		}

		public override SRUObject Accept(Evaluator e) {
			return e.Visit(this);
		}

		public override string ToString() {
			return "(" + Obj.ToString() + ")";
		}
	}
}
