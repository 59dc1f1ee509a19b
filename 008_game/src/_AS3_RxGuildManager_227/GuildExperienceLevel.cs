/*
 * Holds one guild level's number, experience value and description, stored exactly as passed to
 * the constructor.
 */
namespace _AS3_RxGuildManager_227
{
	public class GuildExperienceLevel : global::_root.Object
	{
		public    GuildExperienceLevel(int level, int experience, string description)
		{
			this.Level = level;
			this.Experience = experience;
			this.Description = description;
		}

		public int Level;
		public int Experience;
		public string Description;
	}
}
