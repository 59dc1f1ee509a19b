/*
 * Navigation tab button whose data is a tab key. Only the contribute tab gets a counter: 1 while a
 * free contribution is available, else 0. Other tabs leave the counter unchanged.
 */
namespace game.ui3d.guilds.controls
{
	using game.ui3d.controls;
	using game.ui3d.core;
	using flash.events;
	using engine.social;
	using _root;
	
	public class RxGuildNavButton : RxButton
	{
		public RxGuildNavButton() : base()
		{
		}
		
		private string tabNav;
		private int counter;
		
		public override void SetData(object data)
		{
			base.SetData(data);
			tabNav = data as string;
			if (tabNav == "guild_tab_contribute") {
				counter = RxGuildManager.instance.IsFreeContributionAvailable() ? 1 : 0;
				this.SetCounterValue(counter);
			}
		}
	}
}
