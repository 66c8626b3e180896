/*
 * Runs a parsed program by visiting expression nodes, each of which calls back into the matching
 * Visit method through Accept. Names live in a chain of Frame objects: a lookup walks from the
 * current frame out through its parents. The constructor fills the root frame with the built-in
 * class objects and constants before any code runs. When a member access misses an object's own
 * fields, it falls back to that object's field_missing proc, which is how methods stored in a
 * class's instance_fields are found. While ReturnTo is non-null, each Visit stops evaluating its
 * remaining parts and yields Nil.
 */
using System;
using System.Collections;

namespace SRU
{
    /// <summary>
    /// One scope of variables; a frame with no Parent is the outermost one.
    /// </summary>
    class Frame
    {
        public Frame Parent;
        public Hashtable LocalVariables;

        public Frame()
        {
            LocalVariables = new Hashtable();
        }

        /// <summary>
        /// Nests a new scope inside parent, so names not found here are looked up in parent.
        /// </summary>
        public Frame(Frame parent)
            : this()
        {
            Parent = parent;
        }

        public SRUObject this[string s]
        {
            // Walks outward from this frame and returns the first binding found, or null when no
            // frame in the chain has the name.
            get
            {
                if (LocalVariables.ContainsKey(s))
                    return (SRUObject)LocalVariables[s];
                if (Parent != null) 
                    return Parent[s];
                return null;
            }

            // Overwrites an existing binding in whichever frame of the chain holds it, so
            // assigning to an outer variable from an inner scope changes the outer one; a name
            // bound nowhere is created in this frame only.
            set
            {
                if (LocalVariables.ContainsKey(s))
                    LocalVariables[s] = value;
                else if (Parent != null && Parent.ContainsKey(s))
                    Parent[s] = value;
                else
                    LocalVariables[s] = value;
            }
        }

        /// <summary>
        /// True if this frame or any ancestor binds name, even when the bound value is null.
        /// </summary>
        public Boolean ContainsKey(String name)
        {
            if (LocalVariables.ContainsKey(name)) return true;
            else if (Parent != null && Parent.ContainsKey(name)) return true;
            else return false;
        }
    }

    public class Evaluator
    {
        /* Nil class is root class. */
        public SRUNil Nil;

        /* Class class is root of class/instance model. */
        public SRUBaseClass Class;

        public SRUBaseClass Proc;
        public SRUBaseClass String;
        public SRUBaseClass Hash;
        public SRUIntegerClass Integer;
        public SRUFloatClass Float;
        public SRUTrue True;
        public SRUFalse False;
        public SRUArrayClass ArrayClass;

        /// <summary>
        /// Current scope; all reads and writes of local variables go through it.
        /// </summary>
        internal Frame Frame;
        /// <summary>
        /// When non-null, every Visit below returns Nil without evaluating its remaining parts,
        /// which unwinds the expression being run.
        /// </summary>
        internal SRUObject ReturnTo;

        /// <summary>
        /// Frame must exist first because all three setup steps bind names in it, and base classes
        /// come next because Integer, Float and Array are built with Class and math with Float.
        /// </summary>
        public Evaluator()
        {
            Frame = new Frame();
            createBaseClasses();
            createConstClasses();
            createOptionClasses();
        }

        /// <summary>
        /// Nil, Object and Proc are built while Proc is still null, which the SRUObject constructor
        /// allows only for types without public SRU-prefixed methods; every proc here is created
        /// after Proc is set.
        /// </summary>
        private void createBaseClasses()
        {
            /* The nil object (value for no object in Ruby).
             * Nil is made before any other objects sice
             * it is needed to build the class tree. */
            Nil = new SRUNil(this);
            Frame["nil"] = Nil;

            /* The Object class/instance. Root. */
            Class = new SRUBaseClass(this);
            Frame["Object"] = Class;

            /* Build proc class. */
            Proc = new SRUBaseClass(this);
            Frame["Proc"] = Proc;

            /* Built-in classes and constants before methods. */
            String = new SRUBaseClass(this);
            Frame["String"] = String;

            Hash = new SRUBaseClass(this);
            Frame["Hash"] = Hash;

            /* Proc. */
            Proc.field_missing = new SRUNativeProc(this, Proc,
                    new NativeProc(SRUInstance.MSRUfield_missing));
            // The native proc just built copied Proc.field_missing, still null at that moment,
            // into its own field_missing field through the SRUInstance constructor; this line
            // makes it its own handler instead.
            Proc.field_missing.Fields["field_missing"] = Proc.field_missing;
            // Proc, Hash and String name Class as superclass and Class names Nil, so for their
            // instances the field_missing walk checks their own class, then Class, then stops.
            Proc["superclass"] = Class;
            // new and subclass are bound to Nil rather than to a proc for this class.
            Proc["new"] = Nil;
            Proc["subclass"] = Nil;
            Proc["to_s"] = new SRUNativeProc(this, Proc, 
                    new NativeProc(SRUClass.MSRUto_s));

            // Must be set before the first SRUHash below is built, because each new instance
            // copies its class's field_missing at construction.
            Hash.field_missing = new SRUNativeProc(this, Proc,
                    new NativeProc(SRUInstance.MSRUfield_missing));

            // Methods that Proc instances reach through field_missing; the keys are SRUString
            // names, looked up with the SRUString that Visit(InstanceVariableExpression) builds
            // for a missing field.
            Proc["instance_fields"] = new SRUHash(this, Hash);
            ((SRUHash)Proc["instance_fields"]).Table[new SRUString(this, String, "to_s")] =
                new SRUNativeProc(this, Proc, new NativeProc(SRUProcClass.ISRUto_s));
            ((SRUHash)Proc["instance_fields"]).Table[new SRUString(this, String, "repeat")] =
                new SRUNativeProc(this, Proc, new NativeProc(SRUProcClass.ISRUrepeat));
                

            /* Class. */
            Class["new"] = new SRUNativeProc(this, Proc, new NativeProc(SRUClass.MSRUnew));
            // Class-level methods are plain fields on the class object, so a call such as
            // Object.new finds them directly without field_missing.
            Class["subclass"] = new SRUNativeProc(this, Proc, new NativeProc(SRUClass.MSRUsubclass));
            Class["to_s"] = new SRUNativeProc(this, Proc, new NativeProc(SRUClass.MSRUto_s));
            // Fallback instance methods for any class whose own instance_fields has no match,
            // since the superclass walk ends after Class.
            Class["instance_fields"] = new SRUHash(this, Hash);
            ((SRUHash)Class["instance_fields"]).Table[new SRUString(this, String, "to_s")] =
                new SRUNativeProc(this, Proc, new NativeProc(SRUClass.ISRUto_s));
                
            // Nil is the value that ends every superclass walk in MSRUfield_missing.
            Class["superclass"] = Nil;
            Class.field_missing = new SRUNativeProc(this, Proc,
                    new NativeProc(SRUInstance.MSRUfield_missing));


            Proc.field_missing = new SRUNativeProc(this, Proc,
                    new NativeProc(SRUInstance.MSRUfield_missing));

            // Handler copied by SRUInstance objects built later with String as their class.
            String.field_missing = new SRUNativeProc(this, Proc,
                    new NativeProc(SRUInstance.MSRUfield_missing));


            /* Hash. */
            Hash["new"] = new SRUNativeProc(this, Proc, new NativeProc(SRUHash.MSRUnew));
            Hash["subclass"] = Nil;
            Hash["superclass"] = Class;
            Hash["to_s"] = new SRUNativeProc(this, Proc, new NativeProc(SRUClass.MSRUto_s));

            // get and set here are what h.get(k) and the rewritten assignment h.get(k) = v reach
            // through field_missing.
            Hash["instance_fields"] = new SRUHash(this, Hash);
            ((SRUHash)Hash["instance_fields"]).Table[new SRUString(this, String, "get")] =
                new SRUNativeProc(this, Proc, new NativeProc(SRUHash.MISRUget));
            ((SRUHash)Hash["instance_fields"]).Table[new SRUString(this, String, "set")] =
                new SRUNativeProc(this, Proc, new NativeProc(SRUHash.MISRUset));
            ((SRUHash)Hash["instance_fields"]).Table[new SRUString(this, String, "to_s")] =
                new SRUNativeProc(this, Proc, new NativeProc(SRUHash.MISRUto_s));

            /* String. */
            String["new"] = Nil;
            String["subclass"] = Nil;
            String["superclass"] = Class;
            String["to_s"] = new SRUNativeProc(this, Proc, new NativeProc(SRUClass.MSRUto_s));

            String["instance_fields"] = new SRUHash(this, Hash);
            ((SRUHash)String["instance_fields"]).Table[new SRUString(this, String, "add")] =
                new SRUNativeProc(this, Proc, new NativeProc(SRUStringClass.ISRUadd));

            /* Nil. */
            Nil["to_s"] = new SRUNativeProc(this, Proc, new NativeProc(SRUNil.MSRUto_s));
        }

        /// <summary>
        /// Binds the numeric, boolean and array names in the root frame; true and false are single
        /// shared objects, and O2B relies on that by comparing with e.True by reference.
        /// </summary>
        private void createConstClasses()
        {
            Integer = new SRUIntegerClass(this, Class);
            Frame["Integer"] = Integer;

            True = new SRUTrue(this);
            Frame["true"] = True;

            False = new SRUFalse(this);
            Frame["false"] = False;

            Float = new SRUFloatClass(this, Class);
            Frame["Float"] = Float;

            ArrayClass = new SRUArrayClass(this, Class);
            Frame["Array"] = ArrayClass;
        }

        /// <summary>
        /// Adds console and math as global names; math is given the Float class.
        /// </summary>
        private void createOptionClasses()
        {
            Frame["console"] = new SRUConsole(this);
            Frame["math"] = new SRUMath(this, Float);
        }

        /// <summary>
        /// Binds a host-supplied object under name in the current frame; if an enclosing frame
        /// already holds name, that binding is replaced instead, following the Frame setter.
        /// </summary>
        public void RegesterObject(String name, SRUObject obj)
        {
            Frame[name] = obj;
        }

        /// <summary>
        /// Evaluates each expression in order and returns the last value; an empty block returns C#
        /// null, not Nil.
        /// </summary>
        internal SRUObject Visit(BlockExpression be)
        {
            SRUObject retVal = null;

            foreach (Expression e in be.List)
            {
                retVal = e.Accept(this);

                if (ReturnTo != null)
                    return Nil;
            }
            return retVal;
        }

        /// <summary>
        /// Evaluates the callee first, then each argument from left to right, and only then calls;
        /// a callee that is not an SRUProc throws.
        /// </summary>
        internal SRUObject Visit(CallExpression ce)
        {
            SRUObject o = ce.Method.Accept(this);

            if (ReturnTo != null)
                return Nil;

            if (o is SRUProc)
            {
                SRUProc proc = (SRUProc)o;

                ArrayList arg = new ArrayList();
                foreach (Expression e in ce.Args)
                {
                    arg.Add(e.Accept(this));
                    if (ReturnTo != null)
                        return Nil;
                }

                // Arguments are passed as one array in source order, with no arity check here.
                return proc.Call(this, (SRUObject[])arg.ToArray(typeof(SRUObject)));
            }
            else
                throw new Exception("isn't Method Exception");
        }

        /// <summary>
        /// Turns target.m(a, b) into a plain call of field m on the evaluated target with arguments
        /// (target, a, b). The target is evaluated once and wrapped in ObjectExpression, so it does
        /// not run again when the rewritten call uses it twice.
        /// </summary>
        internal SRUObject Visit(InstanceCallExpression ice)
        {
            SRUObject o = ice.Target.Accept(this);

            if (ReturnTo != null)
                return Nil;

            Expression[] tmpArg = new Expression[ice.Args.Length + 1];

            tmpArg[0] = new ObjectExpression(o);
            Array.Copy(ice.Args, 0, tmpArg, 1, ice.Args.Length);
            // The method is read as a field, so a method not stored on the object itself reaches
            // its class through field_missing.
            Expression call = new CallExpression(0, 0, new InstanceVariableExpression(
                0, 0, new ObjectExpression(o), ice.Method), tmpArg);

            return call.Accept(this);
        }

        internal SRUObject Visit(ConstIntExpression cie)
        {
            return new SRUInteger(this, Integer, cie.Val);
        }

        internal SRUObject Visit(ConstRealExpression cre)
        {
            return new SRUFloat(this, Float, cre.Val);
        }

        /// <summary>
        /// Drops the first and last character, the quotes, so the literal "hi" gives hi; a token
        /// shorter than two characters would make Substring throw.
        /// </summary>
        internal SRUObject Visit(ConstStringExpression cse)
        {
            return new SRUString(this, String, cse.Str.Substring(1, cse.Str.Length - 2));
        }

        /// <summary>
        /// Returns the named field of the evaluated object. When the field is absent, the object's
        /// field_missing proc is called with (object, name as SRUString) and its result is used; if
        /// there is no such proc, the lookup throws.
        /// </summary>
        internal SRUObject Visit(InstanceVariableExpression ive)
        {
            SRUObject so = ive.Instance.Accept(this);

            if (ReturnTo != null)
                return Nil;

            // A field that is present but holds null counts as present and yields null.
            if (!so.ContainsKey(ive.Name))
            {
                if (so.ContainsKey("field_missing") &&
                        so["field_missing"] is SRUProc)
                {
                    SRUProc sp = (SRUProc)so["field_missing"];
                    return sp.Call(this, new SRUObject[2] { so, 
                            new SRUString(this, String, ive.Name) });
                }
                throw new Exception("No Instance Field");
            }
            return so[ive.Name];
        }

        /// <summary>
        /// Reads through the frame chain; unlike the Frame indexer, an unknown name throws instead
        /// of returning null.
        /// </summary>
        internal SRUObject Visit(LocalVariableExpression lve)
        {
            if (!Frame.ContainsKey(lve.Name))
                throw new Exception("No Local Variable (" + lve.Name + ")");
            return Frame[lve.Name];
        }

        /// <summary>
        /// Supports three assignment targets: a local name, an object field, and h.get(k), which is
        /// rewritten to h.set(k, value). Any other target throws.
        /// </summary>
        internal SRUObject Visit(LetExpression le)
        {
            if (le.Left is LocalVariableExpression)
            {
                SRUObject o = le.Right.Accept(this);

                if (ReturnTo != null)
                    return Nil;

                Frame[((LocalVariableExpression)le.Left).Name] = o;
                return o;
            }
            else if (le.Left is InstanceVariableExpression)
            {
                InstanceVariableExpression iv = (InstanceVariableExpression)le.Left;

                // The right side is evaluated before the target object, so its side effects happen
                // first.
                SRUObject o = le.Right.Accept(this);

                if (ReturnTo != null)
                    return Nil;

                SRUObject target = iv.Instance.Accept(this);

                if (ReturnTo != null)
                    return Nil;
                // Writes straight into the object's Fields, so the value shadows any method of the
                // same name in its class's instance_fields.
                target[iv.Name] = o;
                return o;
            }
            else if (le.Left is InstanceCallExpression)
            {
                InstanceCallExpression ice = (InstanceCallExpression)le.Left;

                // Only a get call with exactly one argument can be assigned to.
                if (ice.Method == "get" && ice.Args.Length == 1)
                {
                    InstanceCallExpression ice2 = new InstanceCallExpression(0, 0,
                        ice.Target, "set", new Expression[2] { ice.Args[0], le.Right });

                    return ice2.Accept(this);
                }
            }
            throw new Exception("Can't let");
        }

        /// <summary>
        /// Passes the Frame in effect when the closure expression is evaluated, along with the
        /// parameter names, the return name and the body.
        /// </summary>
        internal SRUObject Visit(ClosureExpression ce)
        {
            return new SRULangProc(this, Proc,
                Frame, ce.FormalParam, ce.ReturnName, ce.Exp);
        }

        /// <summary>
        /// Returns an already computed object, which lets rewritten calls reuse values without
        /// evaluating them again.
        /// </summary>
        internal SRUObject Visit(ObjectExpression oe)
        {
            return oe.Obj;
        }

    }
}
