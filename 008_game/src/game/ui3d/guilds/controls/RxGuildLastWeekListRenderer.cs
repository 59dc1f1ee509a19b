/*
 * Guild list row that differs from its base only by setting m_isPreviousWeek at construction.
 */
using PlayScript;
using _root;
using game.ui3d.controls;

namespace game.ui3d.guilds.controls
{
	public class RxGuildLastWeekListRenderer : game.ui3d.controls.RxGuildListRenderer
	{
		public RxGuildLastWeekListRenderer() : base()
		{
			m_isPreviousWeek = true;
		}
	}
}
