/*
 * Integer value object; Equals and GetHashCode use only val, so two integer objects holding 5 are
 * the same hash key.
 */
namespace SRU {
	/// <summary>
	/// SRU integer
	/// </summary>
	public class SRUInteger : SRUInstance {
		public int val;

		public SRUInteger(Evaluator e, SRUIntegerClass c, int val)
			: base(e, c) {
			this.val = val;
		}

		public override bool Equals(object obj) {
			if (obj is SRUInteger && ((SRUInteger)obj).val == this.val)
				return true;
			return false;
		}

		public override int GetHashCode() {
			return val.GetHashCode();
		}

	}
}
