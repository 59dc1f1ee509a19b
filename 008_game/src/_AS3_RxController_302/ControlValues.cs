/*
 * Holds two public flags, doUpdate and doRespond, which the constructor sets and any caller can
 * later change.
 */
namespace _AS3_RxController_302
{
	using Object = _root.Object;
	public class ControlValues : Object
	{
		public bool doUpdate;
		public bool doRespond;
		
		public ControlValues(bool update, bool respond) : base()
		{
			this.doUpdate = update;
			this.doRespond = respond;
		}
	}
}
