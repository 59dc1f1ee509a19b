/*
 * Shows a guild's rank as a badge loaded from an XFL resource picked by rank tier, with a
 * localized number and ordinal suffix centred under it. SetRank picks the tier. It reloads the XFL
 * only when the tier changes or children were never created; otherwise it just redraws the text.
 * After a load, OnSkinPartAdded binds the fields through s_elements, and OnChildrenCreated then
 * redraws. Bounds updates and locale changes also redraw.
 */
namespace game.ui3d.guilds.controls
{
	using game.ui3d.controls;
	using game.ui3d.core;
	using PlayScript;
	using PlayScript.DynamicRuntime;
	using _ = PlayScript.Dynamic;
	using _root;
	using game.localization;
	
	public class RxGuildRank : RxXFLElement
	{
		/// <summary>
		/// Maps skin part names to setters that store the part in a field. The suffix label is
		/// hidden as soon as it is bound.
		/// </summary>
		private static readonly dynamic s_elements;
		private const int s_maxRank = 10000;
		/// <summary>
		/// Tiers in ascending order of inclusive upper rank. The int.MaxValue entry catches every
		/// rank above s_maxRank.
		/// </summary>
		private static readonly Array s_ranks;

		private RxUI3DElement m_textContainer;
		private RxTextLabel m_rank;
		private RxTextLabel m_rankSuffix;
		private int m_rawRank;
		private uint m_score;
		
		public RxGuildRank(int startingRank = 0, uint startingScore = 0) : base()
		{
			this.SetRank(startingRank, startingScore);
		}
		
		static RxGuildRank()
		{
			s_elements = Object_fn.Object();
			s_ranks = new Array(
				new { end=1, xflLocation="bitmaps/guildRankGold" },
				new { end=10, xflLocation="bitmaps/guildRankSilver" },
				new { end=s_maxRank, xflLocation="bitmaps/guildRankBronze" },
				new { end=int.MaxValue, xflLocation="bitmaps/guildRankBronze" }
			);
			s_elements["tf"] = new System.Action<RxGuildRank, RxUI3DElement>((RxGuildRank panel, RxUI3DElement elem) => { panel.m_textContainer = elem; });
			s_elements["RankLabel"] = new System.Action<RxGuildRank, RxUI3DElement>((RxGuildRank panel, RxUI3DElement elem) => { panel.m_rank = elem as RxTextLabel; });
			s_elements["RankLabelSuffix"] = new System.Action<RxGuildRank, RxUI3DElement>((RxGuildRank panel, RxUI3DElement elem) => { panel.m_rankSuffix = elem as RxTextLabel; panel.m_rankSuffix.visible = false; });
		}

		/// <summary>
		/// Scans tiers until the rank fits, never past the last entry. Example: 1 gives gold, 5
		/// gives silver, 11 gives bronze. A rank of 0 or less stops at the first entry, so it gives
		/// gold.
		/// </summary>
		private static string GetXflLocation(int rank)
		{
			int i = 0;
			while (i < (s_ranks.length - 1) && rank > s_ranks[i].end) {
				i++;
			}
			return s_ranks[i].xflLocation;
		}

		public virtual void SetRank(int rank, uint score)
		{
			m_score = score;
			
			// The old tier comes from the previous rank before it is overwritten. On the first
			// call that is rank 0, and the children-created check forces a load anyway.
			var oldLocation = GetXflLocation(m_rawRank);
			var newLocation = GetXflLocation(rank);
			m_rawRank = rank;
			
			if ((newLocation != oldLocation) || !m_childrenCreated) {
				this.CreateFromXFL("guildpanel", newLocation);
			} else {
				UpdateRankDisplay();
			}
		}
		
		private void UpdateRankDisplay()
		{
			// Non-positive ranks hide the badge. Ranks of s_maxRank or more show the "not ranked"
			// text instead of a number.
			if (m_rawRank <= 0) {
				this.visible = false;
			} else {
				this.visible = true;
				if (m_rawRank < s_maxRank) {
					Array rankArgs = new Array();
					rankArgs.push(m_rawRank);
					m_rank.SetLocaleId("guild_label_rank_value", rankArgs);
					m_rankSuffix.SetLocaleId(RxLocalizationManager.GetSuffixIdForPlace((uint)m_rawRank));
				} else {
					m_rank.SetLocaleId("guild_not_ranked");
				}
				
				// The suffix sits at the number's right edge, and the container is shifted left by
				// half its width to centre it. Example: number width 40 at x 0 with the suffix
				// hidden gives width 40 and x -20.
				m_rankSuffix.x = m_rank.right;
				m_textContainer.width = PSConverter.ToNumber(m_rank.width + (m_rankSuffix.visible ? m_rankSuffix.width : 0));
				m_textContainer.x = (-m_rank.x - (m_textContainer.width / 2));
			}
			
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success) {
				UpdateRankDisplay();
			}
		}

		public override bool UpdateBounds()
		{
			this.UpdateRankDisplay();
			return base.UpdateBounds();
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (_.hasOwnProperty(s_elements, name)) {
				((System.Action<RxGuildRank, RxUI3DElement>)s_elements[name])(this, element);
			}
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
		}

		public virtual void OnLocaleChanged()
		{
			UpdateRankDisplay();
		}
	}
}
