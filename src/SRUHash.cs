/*
 * A hash object backed by a Hashtable. Its native procs for new, get, set and to_s receive the
 * hash itself as args[0], matching the receiver-first arguments of instance calls.
 */
using System;
using System.Collections;

namespace SRU
{
    public class SRUHash : SRUInstance
    {
        public Hashtable Table;

        public SRUHash(Evaluator e, SRUBaseClass c)
            : base(e, c)
        {
            Table = new Hashtable();
        }

        /// <summary>
        /// args[0] is the receiver, so Hash.new creates a hash whose class is Hash.
        /// </summary>
        public static SRUObject MSRUnew(Evaluator e, SRUObject[] args)
        {
            return new SRUHash(e, (SRUBaseClass)args[0]);
        }

        public static SRUObject MISRUget(Evaluator e, SRUObject[] args)
        {
            SRUObject o = (SRUObject)((SRUHash)args[0]).Table[args[1]];
            // A missing key yields Nil instead of null.
            if (o == null)
                return e.Nil;
            return o;
        }

        public static SRUObject MISRUset(Evaluator e, SRUObject[] args)
        {
            ((SRUHash)args[0]).Table[args[1]] = args[2];
            return args[2];
        }

        /// <summary>
        /// Calls to_s on each key and value through the evaluator and joins the pairs as k=&gt;v.
        /// One pair 1=&gt;2 gives &lt;HASH: 1=&gt;2&gt; and an empty table gives &lt;HASH&gt;;
        /// Substring(2) drops the leading comma and space.
        /// </summary>
        public static SRUObject MISRUto_s(Evaluator e, SRUObject[] args)
        {
            String s = "";
            Expression ex;
            foreach (SRUObject o in ((SRUHash)args[0]).Table.Keys)
            {
                ex = new CallExpression(0, 0, new InstanceVariableExpression(0, 0,
                    new ObjectExpression(o), "to_s"), new Expression[1] { 
                    new ObjectExpression(o) });
                s += ", " + ((SRUString)ex.Accept(e)).Str + "=>";

                ex = new CallExpression(0, 0, new InstanceVariableExpression(0, 0,
                    new ObjectExpression((SRUObject)((SRUHash)args[0]).Table[o]), "to_s"),
                    new Expression[1] { new ObjectExpression((SRUObject)((SRUHash)args[0]).Table[o]) });
                s += ((SRUString)ex.Accept(e)).Str;
            }
            if (s != "")
                return new SRUString(e, e.String, "<HASH: " + s.Substring(2) + ">");
            return new SRUString(e, e.String, "<HASH>");
        }

    }
}
