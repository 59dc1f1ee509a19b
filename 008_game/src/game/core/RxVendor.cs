namespace game.core
{
	/// <summary>
	/// Vendor constants. EntranceDisplay says how a vendor's entrance is shown; kOpen is the
	/// plain open entrance, the first and default state.
	/// </summary>
	public class RxVendor : _root.Object
	{
		public class EntranceDisplay : _root.Object
		{
			public const uint kOpen = 0;

			public EntranceDisplay()
			{
			}
		}

		public RxVendor()
		{
		}
	}
}
