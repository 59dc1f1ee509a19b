/*
 * Wraps one existing enumerator as an IEnumerable; every GetEnumerator call returns that same
 * instance, without resetting it.
 */
using PlayScript;
using PlayScript.DynamicRuntime;
using System.Collections;

namespace ANE
{
	public class ObjectEnumerable : IEnumerable
	{
		private IEnumerator mIter;

		public ObjectEnumerable(IEnumerator iter) : base()
		{
			mIter = iter;
		}

		public IEnumerator GetEnumerator()
		{
			return mIter;
		}
	}
}
