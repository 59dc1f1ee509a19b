using _root;

namespace engine.math {
	/// <summary>
	/// A pair of integers, start and end; what the end means (inclusive or one past) is up to the
	/// user.
	/// </summary>
	public class RxIntegerRange : Object {
		public int start;
		public int end;

		public RxIntegerRange() {
		}

		public static RxIntegerRange Create(int start, int end) {
			RxIntegerRange range = new RxIntegerRange();
			range.start = start;
			range.end = end;
			return range;
		}
	}
}
