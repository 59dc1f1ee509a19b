/*
 * Leaderboard row that keeps typed references to its place, icon, name and score skin parts as
 * they are added.
 */
namespace game.ui3d.guilds.controls
{
	using PlayScript;
	using _ = PlayScript.Dynamic;
	using _root;
	using flash.display;
	using flash.events;
	using game.ui3d.controls;
	using game.ui3d.core;
	
	public class RxGuildRaidLeaderboardRenderer : RxXFLElement
	{
		private RxTextLabel m_placeLabel;
		private RxBitmap m_playerIcon;
		private RxTextLabel m_nameLabel;
		private RxTextLabel m_scoreLabel;
		
		public RxGuildRaidLeaderboardRenderer() : base()
		{
			// Lets the row receive mouse input from the moment it is built.
			this.mouseEnabled = true;
		}
			
		/// <summary>
		/// Parts are cast with "as", so a part of the wrong type leaves its field null.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "placeLabel") {
				m_placeLabel = element as RxTextLabel;
			} else if (name == "playerIcon") {
				m_playerIcon = element as RxBitmap;
			} else if (name == "playerNameLabel") {
				m_nameLabel = element as RxTextLabel;
			} else if (name == "scoreLabel") {
				m_scoreLabel = element as RxTextLabel;
			} else {
				base.OnSkinPartAdded (name, element);
			}
		}
	}
}
