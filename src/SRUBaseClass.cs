/*
 * Class object holding the field_missing proc that new instances copy.
 */
namespace SRU
{
    public class SRUBaseClass : SRUObject
    {
        public SRUProc field_missing;

        public SRUBaseClass(Evaluator e) : base(e) 
        {
        }
    }
}
