/*
 * Base of every language value: a Hashtable of named fields plus conversions between host values
 * and language objects. On construction, each public method whose name starts with SRU is bound as
 * a field named without that prefix and wrapped in SRUAutoProc, so a method SRUprint would become
 * the field print.
 */
using System;
using System.Collections;
using System.Reflection;


namespace SRU
{
    public abstract class SRUObject
    {
        public Hashtable Fields;

        public SRUObject(Evaluator e)
        {
            Fields = new Hashtable();

            addMethods(e);
        }
        
        private void addMethods(Evaluator e)
        {
            foreach (MethodInfo m in GetType().GetMethods())
            {
                if (m.Name.StartsWith("SRU"))
                {
                    // Auto-bound procs need e.Proc as their class, so objects of a type with such
                    // methods can be built only after Proc exists.
                    if (e.Proc == null)
                        throw new Exception("!");
                    this[m.Name.Substring(3)] = new SRUAutoProc(e, e.Proc, this, m);
                }
            }
        }

        public SRUObject this[String s]
        {
            get
            {
                // A missing field returns null.
                return (SRUObject)Fields[s];
            }
            set
            {
                Fields[s] = value;
            }
        }

        public Boolean ContainsKey(String s)
        {
            if (Fields.ContainsKey(s))
                return true;
            return false;
        }

        public override String ToString()
        {
            Expression ex = new CallExpression(0, 0, new InstanceVariableExpression(
                0, 0, new ObjectExpression(this), "to_s"),
                new Expression[] { new ObjectExpression(this) });

            // Runs to_s with a newly built Evaluator, not the one that made the object.
            return ((SRUString)ex.Accept(new Evaluator())).Str;
        }

        /// <summary>
        /// Integers pass through unchanged; a float is truncated toward zero, so 2.7 gives 2; any
        /// other type throws on the cast.
        /// </summary>
        public static int O2I(SRUObject o)
        {
            if (o is SRUInteger)
                return ((SRUInteger)o).val;
            return (int)((SRUFloat)o).val;
        }

        public static SRUObject I2O(Evaluator e, int i)
        {
            return new SRUInteger(e, e.Integer, i);
        }

        public static String O2S(SRUObject o)
        {
            return ((SRUString)o).Str;
        }

        public static SRUObject S2O(Evaluator e, String s)
        {
            return new SRUString(e, e.String, s);
        }

        public static float O2F(SRUObject f)
        {
            if (f is SRUInteger)
                return ((SRUInteger)f).val;
            else
                return ((SRUFloat)f).val;
        }

        public static SRUObject F2O(Evaluator e, float f)
        {
            return new SRUFloat(e, e.Float, f);
        }

        /// <summary>
        /// Only this evaluator's own True object counts as true; False, Nil and everything else
        /// count as false.
        /// </summary>
        public static Boolean O2B(Evaluator e, SRUObject b)
        {
            if (e.True == b)
                return true;
            else
                return false;
        }

        public static SRUObject B2O(Evaluator e, Boolean b)
        {
            if (b)
                return e.True;
            else
                return e.False;
        }

        /// <summary>
        /// Binds a reflected method to one object; Call invokes it with (evaluator, args), so the
        /// method must take exactly those two parameters.
        /// </summary>
        public class SRUAutoProc : SRUProc
        {
            private MethodInfo methodInfo;
            private SRUObject obj;

            public SRUAutoProc(Evaluator e, SRUBaseClass c, SRUObject obj, MethodInfo mi) :
                base(e, c)
            {
                methodInfo = mi;
                this.obj = obj;
            }

            public override SRUObject Call(Evaluator e, SRUObject[] args)
            {
                try
                {
                    return (SRUObject)methodInfo.Invoke(obj, new object[] { e, args});
                }
                catch (TargetInvocationException tie)
                {
                    // Rethrows the method's own exception rather than the reflection wrapper.
                    throw (tie.InnerException);
                }
            }

            public override String ToString()
            {
                return "{\n\t-- Auto Native Proc --\n}";
            }
        }
    }
}
