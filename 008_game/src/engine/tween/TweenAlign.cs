using _root;

namespace engine.tween
{
	/// <summary>
	/// How Timeline.appendMultiple and insertMultiple place a group of tweens.
	/// </summary>
	public class TweenAlign : _root.Object
	{
		/// <summary>
		/// All start at the same point, each after its own delay (plus the stagger).
		/// </summary>
		public const string NORMAL = "normal";
		/// <summary>
		/// Each starts when the previous one ends.
		/// </summary>
		public const string SEQUENCE = "sequence";
		/// <summary>
		/// All start at the same point, their delays ignored.
		/// </summary>
		public const string START = "start";

		public TweenAlign() : base()
		{
		}
	}
}
