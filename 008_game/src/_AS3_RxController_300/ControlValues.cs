namespace _AS3_RxController_300
{
	/// <summary>
	/// Holds two flags saying whether a controller should update and whether it should respond.
	/// </summary>
	public class ControlValues : _root.Object
	{
		public ControlValues(bool update, bool respond)
		{
			this.doUpdate = update;
			this.doRespond = respond;
		}

		public bool doUpdate;
		public bool doRespond;
	}
}
