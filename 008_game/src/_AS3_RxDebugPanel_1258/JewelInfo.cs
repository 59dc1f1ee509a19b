/*
 * Holds one jewel's base name, shape, level count, quality list and display label; setting label
 * also stores a locale lower-case copy in m_lowerCaseLabel, and a null quality list becomes an
 * empty Array.
 */
using PlayScript;

using _root;
namespace _AS3_RxDebugPanel_1258
{
	public class JewelInfo : Object
	{
		public string baseName;
		public string shape;
		public int numLevels;
		
		public Array qualities;
		
		public string m_label;
		public string m_lowerCaseLabel;
		public virtual string label
		{
			get
			{
				return m_label;
			}
			set
			{
				m_label = value;
				m_lowerCaseLabel = String.toLocaleLowerCase(value);
			}
		}
		
		public JewelInfo (string baseName, string shape, int numLevels = 0, Array qualities = null)
		{
			this.baseName = baseName;
			this.shape = shape;
			this.numLevels = numLevels;
			this.qualities = qualities != null ? qualities : new Array ();
		}
	}
}
