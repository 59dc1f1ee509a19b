/*
 * Opens the simple leaderboard dialog for a leaderboard id and an optional reward id, reusing a
 * dialog found by name or creating one, then configuring and showing it.
 */
using PlayScript;
using PlayScript.Expando;
using game;
using game.ui3d.leaderboards;
using _root;

namespace game.ui3d.core{
	using flash.events;
	
	public partial class Rx3DDialogManager : flash.events.EventDispatcher {
		private static readonly _root.Vector<int> s_maxNotifications = _root.Vector_fn.Vector<int>(new int[]{3, 2, 1, 2});
		private static object s_lastConfirmedServerStatusMessage = null;
		
		public virtual void ShowSimpleLeaderboardDialog(string leaderboardId, string leaderboardRewardId = null)
		{
			// The lookup name and the name given to a new dialog match, so a later call can find
			// this one.
			RxSimpleLeaderboardDialog dialog = GetDialogByName("simpleLeaderboard") as RxSimpleLeaderboardDialog;
			if (dialog == null) {
				dialog = new RxSimpleLeaderboardDialog();
				dialog.name = "simpleLeaderboard";
			}
			
			dialog.SetLeaderboardId(leaderboardId, leaderboardRewardId);
			
			dialog.Show(true, 6, true, -1);
		}
	}	
}
