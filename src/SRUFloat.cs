/*
 * Float value object; Equals and GetHashCode use only val, so equal floats match as hash keys,
 * while an integer of equal value never equals it.
 */
namespace SRU {
	/// <summary>
	/// SRU float 
	/// </summary>
	public class SRUFloat : SRUInstance {
		public float val;

		public SRUFloat(Evaluator e, SRUFloatClass c, float val)
			: base(e, c) {
			this.val = val;
		}

		public override bool Equals(object obj) {
			if (obj is SRUFloat && ((SRUFloat)obj).val == this.val)
				return true;
			return false;
		}

		public override int GetHashCode() {
			return this.val.GetHashCode();
		}
	}
}
