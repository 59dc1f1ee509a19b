/*
 * Gathers the qualities and per-quality level ranges found in battle pet CSV rows, with the group
 * name stored as given. ParseRow runs once per row. It splits the row id on underscores, keeps the
 * first two parts as a prefix, adds the third part as a quality if new, and widens that quality's
 * level range with the fifth part. Lazily created dynamic index sites, shared by all instances,
 * read and write the untyped range map.
 */
namespace _AS3_RxDebugPanel_1140
{
	public class PetInfo : _root.Object
	{
		public    PetInfo(string petGroup)
		{
			this.petGroup = petGroup;
			this.qualities = new _root.Vector<string>(0u, false);
			this.levelRanges = _root.Object_fn.Object();
		}

		public virtual void ParseRow(int row)
		{
			string petID = game.asset.RxGlobalAssets.s_battlePetsCSV.GetColString("id", row);
			_root.Array parts = _root.String.split(petID, "_", int.MaxValue);
			// Ids with fewer than three parts are skipped. For example, "a_b_rare_x_12" gives
			// prefix "a_b_", quality "rare" and level 12.
			if (parts.length >= 3)
			{
				// Overwritten on every qualifying row, so it holds the prefix of the last row
				// parsed.
				this.petPrefix = PlayScript.DynamicRuntime.PSConverter.ImplicitToString(parts[0]) + "_" + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(parts[1]) + "_";
				string quality = PlayScript.DynamicRuntime.PSConverter.ImplicitToString(parts[2]);
				if (this.qualities.indexOf(quality) == -1)
				{
					this.qualities.push(quality);
				}
				// The level sits in the fifth part and the fourth part is not read. Rows without a
				// fifth part add a quality but no range.
				if (parts.length >= 5)
				{
					int level = PlayScript.DynamicRuntime.PSConverter.ToInt(parts[4]);
					if (LevelRangeSites.Site0 == null)
					{
						LevelRangeSites.Site0 = new PlayScript.DynamicRuntime.PSGetIndex();
					}
					global::engine.math.RxIntegerRange range;
					if (PlayScript.DynamicRuntime.PSUnaryOperation.UntypedEqualsNull(LevelRangeSites.Site0.GetIndexToUntyped(this.levelRanges, quality)))
					{
						// A new range starts inverted (start int.MaxValue, end 0) so the first
						// level sets both ends. For example, a first level of 7 gives 7..7, and a
						// later 3 gives 3..7.
						range = new engine.math.RxIntegerRange();
						range.start = int.MaxValue;
						range.end = 0;
						if (LevelRangeSites.Site1 == null)
						{
							LevelRangeSites.Site1 = new PlayScript.DynamicRuntime.PSSetIndex();
						}
						LevelRangeSites.Site1.SetIndexToReference<engine.math.RxIntegerRange>(this.levelRanges, quality, range);
					}
					if (LevelRangeSites.Site2 == null)
					{
						LevelRangeSites.Site2 = new PlayScript.DynamicRuntime.PSGetIndex();
					}
					// Re-read from the map so that whichever range is stored, new or existing, is
					// updated in place.
					range = LevelRangeSites.Site2.GetIndexToReference<engine.math.RxIntegerRange>(this.levelRanges, quality);
					if (level < range.start)
					{
						range.start = level;
					}
					if (level > range.end)
					{
						range.end = level;
					}
				}
			}
		}

		public string petGroup;
		public string petPrefix;
		public _root.Vector<string> qualities;
		public object levelRanges;

		/// <summary>
		/// Call sites are created on first use and shared by all instances.
		/// </summary>
		private static class LevelRangeSites
		{
			public static PlayScript.DynamicRuntime.PSGetIndex Site0;
			public static PlayScript.DynamicRuntime.PSSetIndex Site1;
			public static PlayScript.DynamicRuntime.PSGetIndex Site2;
		}
	}
}
