/*
 * One row of skills with its required points and level, starting with an empty skill array. The
 * constructor takes points before level.
 */
namespace _AS3_RxSkillTreeData_311
{
	public class SkillRow : _root.Object
	{
		public    SkillRow(int reqPoints, int reqLevel)
		{
			this.requiredLevel = reqLevel;
			this.requiredPoints = reqPoints;
			this.skills = _root.Array_fn.Array();
		}

		public int requiredPoints;
		public _root.Array skills;
		public int requiredLevel;
	}
}
