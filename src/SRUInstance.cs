/*
 * Instances record their class and its field_missing handler at construction, and the shared
 * handler finds methods by walking the class chain.
 */
using System;

namespace SRU
{
    public class SRUInstance : SRUObject
    {

        public SRUInstance(Evaluator e, SRUBaseClass c)
            : base(e)
        {
            this["field_missing"] = c.field_missing;
            this["class"] = c;
        }

        public static SRUObject MSRUfield_missing(Evaluator e, SRUObject[] args)
        {
            if (!args[0].ContainsKey("class"))
				throw new Exception("No Instance Field");

			// Searches each class's instance_fields from the instance's class up through
			// superclass until Nil and returns the first match; reaching Nil, or a class without
			// superclass, throws.
			for (SRUObject c = args[0]["class"]; c != e.Nil; c = c["superclass"])
			{
                if (c.ContainsKey("instance_fields") &&
                        c["instance_fields"] is SRUHash)
                {
                    SRUObject o = (SRUObject)((SRUHash)c["instance_fields"]).Table[args[1]];
                    if (o != null)
                        return o;
                }
                if (!c.ContainsKey("superclass"))
                    throw new Exception("No Instance Field (" + O2S(args[1]) + ")");
			}
            throw new Exception("No Instance Field (" + O2S(args[1]) + ")");
        }
    }
}
