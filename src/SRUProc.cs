/*
 * Callable objects; native procs implement NativeProc, taking the evaluator and an argument array.
 */
namespace SRU
{
    public delegate SRUObject NativeProc(Evaluator e, SRUObject[] args);

    public abstract class SRUProc : SRUInstance
    {
        public SRUProc(Evaluator e, SRUBaseClass c) : base(e, c) { }

        public abstract SRUObject Call(Evaluator e, SRUObject[] args);
    }
}
