/*
 * Gathers, for one skill rune, its qualities, the lowest and highest level seen for each quality,
 * and an item name for each quality and level pair; AddQualityAndLevel fills all three, and
 * GetItemName reads the names back.
 */
using PlayScript;
using PlayScript.DynamicRuntime;

using engine.math;
using _root;
namespace _AS3_RxDebugPanel_1258
{
	public class SkillRuneInfo : Object
	{
		public string runeName;
		public Vector<string> qualities;
		public dynamic levelRanges;
		public dynamic itemNameMap;
		
		public SkillRuneInfo(string name)
		{
			this.runeName = name;
			this.qualities = new Vector<string>();
			this.levelRanges = new Object();
			this.itemNameMap = new Object();
		}
		
		public virtual void AddQualityAndLevel(string quality, int level, string itemName)
		{
			if(qualities.indexOf(quality) == -1)
			{
				qualities.push(quality);
			}
			
			// A quality with no range yet gets one from int.MaxValue to int.MinValue, so the first
			// level sets both ends.
			if(!Boolean.op_Implicit(levelRanges[quality]))
			{
				levelRanges[quality] = new RxIntegerRange();
				levelRanges[quality].start = int.MaxValue;
				levelRanges[quality].end = int.MinValue;
			}
			
			if(level < levelRanges[quality].start)
			{
				levelRanges[quality].start = level;
			}
			if(level > levelRanges[quality].end)
			{
				levelRanges[quality].end = level;
			}
			
			// The key joins quality and level text with no separator, so rare and 3 give rare3;
			// GetItemName must be passed the level as that same text.
			itemNameMap[quality + PSConverter.ToString(level)] = itemName;
		}
		
		public virtual string GetItemName(string quality, string level)
		{
			return itemNameMap[quality + level];
		}
	}
}
