/*
 * A leaderboard category button that adds no behaviour of its own: it builds RxButton with null,
 * null, false and zero, and SetData only forwards to the base.
 */
using _root;
using PlayScript;
using game.ui3d.controls;



namespace game.ui3d.leaderboards
{
    
    public class RxLeaderboardCategoryButton:RxButton
    {
        public RxLeaderboardCategoryButton() : 
        base(null, null, false, 0)
        {
        }
        public override void SetData(object data)
        {
			base.SetData(data);
		}
	}
}
