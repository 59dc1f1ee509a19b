/*
 * Collects a pet group's quality codes and the lowest and highest level seen for each quality.
 * ParseRow reads the id column of one row of RxGlobalAssets.s_battlePetsCSV and folds it in, so
 * each further row can add a quality or widen a range.
 */
using PlayScript;
using PlayScript.DynamicRuntime;

using engine.math;
using _root;
using game.asset;
namespace _AS3_RxDebugPanel_1258
{
	public class PetInfo : Object
	{
		public string petGroup;
		public string petPrefix;
		
		public Vector<string> qualities;
		public dynamic levelRanges;
		
		public PetInfo(string petGroup)
		{
			this.petGroup = petGroup;
			this.qualities = new Vector<string>();
			this.levelRanges = new Object();
		}
		
		public virtual void ParseRow(int row)
		{
			string id = RxGlobalAssets.s_battlePetsCSV.GetColString("id", row);
			Array idSplit = String.split(id, "_", int.MaxValue);
			// Ids are split on underscores, and ids with fewer than three parts are ignored.
			// Example: x_y_q_z_12 gives prefix x_y_, quality q and level 12 from the fifth part.
			// The prefix is rewritten on every row, and ids with three or four parts add their
			// quality without recording a level.
			if(idSplit.length >= 3)
			{
				petPrefix = PSConverter.ImplicitToString(idSplit[0]) + "_" + PSConverter.ImplicitToString(idSplit[1]) + "_";
				
				string quality = PSConverter.ImplicitToString(idSplit[2]);
				if(qualities.indexOf(quality) == -1)
				{
					qualities.push(quality);
				}
				
				if(idSplit.length >= 5)
				{
					int level = PSConverter.ToInt(idSplit[4]);
					if(levelRanges[quality] == null)
					{
						// A new range starts at int.MaxValue..0, so the first level sets both
						// ends; levels 5 then 2 give 2..5.
						RxIntegerRange range = new RxIntegerRange();
						range.start = int.MaxValue;
						range.end = 0;
						levelRanges[quality] = range;
					}
					
					RxIntegerRange newRange = levelRanges[quality];
					if(level < newRange.start)
					{
						newRange.start = level;
					}
					if(level > newRange.end)
					{
						newRange.end = level;
					}
				}
			}
		}
	}
}
