/*
 * Record pairing a private stat name with a double value; the empty constructor leaves them null
 * and 0.
 */
namespace _AS3_RxBattlePetsManager_329
{
	public class PetStatRecord : _root.Object
	{
		private string m_statName;
		private double m_statValue;

		public PetStatRecord()
		{
		}
	}
}
