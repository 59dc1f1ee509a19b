using _root;

namespace engine.math {
	/// <summary>
	/// Function through the points (xs[i], ys[i]), linear between neighbouring points and flat
	/// beyond the first and the last point. The x values must be in increasing order.
	/// </summary>
	public class RxMathPiecewiseLinearFunction : Object {
		private Vector<double> m_xs;
		private Vector<double> m_ys;

		public RxMathPiecewiseLinearFunction(Vector<double> xs, Vector<double> ys) {
			m_xs = xs;
			m_ys = ys;
			if (xs.length != ys.length) {
				engine.core.RxLog.Error("RxMathPiecewiseLinearFunction: x and y counts differ", null);
			}
		}

		/// <summary>
		/// For example with points (0, 0) and (60, 10), Evaluate(30) is 5, Evaluate(-5) is 0 and
		/// Evaluate(90) is 10. A function without points gives 0.
		/// </summary>
		public virtual double Evaluate(double x) {
			int count = (int)Math.min(m_xs.length, m_ys.length);
			if (count == 0) {
				return 0;
			}
			if (x <= m_xs[0]) {
				return m_ys[0];
			}
			if (x >= m_xs[count - 1]) {
				return m_ys[count - 1];
			}
			for (int i = 1; i < count; i++) {
				double x1 = m_xs[i];
				if (x <= x1) {
					double x0 = m_xs[i - 1];
					double y0 = m_ys[i - 1];
					double y1 = m_ys[i];
					if (x1 == x0) {
						return y1;
					}
					return y0 + (y1 - y0) * (x - x0) / (x1 - x0);
				}
			}
			return m_ys[count - 1];
		}
	}
}
