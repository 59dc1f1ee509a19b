/*
 * Holds one candidate actor with straight-line, squared and walking distance fields and a list
 * index, and orders two candidates by ascending lineDistance.
 */
using _root;
using PlayScript;

namespace game.actor
{
public class RxAutobotTarget : _root.Object
{
	public RxActor actor;

	public double lineDistance;

	public double lineDistanceSq;

	public double walkDistance;

	public int index;

	public RxAutobotTarget (RxActor actor)
	{
		this.actor = actor;
	}

	public static int lineDistanceSort (RxAutobotTarget targetA, RxAutobotTarget targetB)
	{
		if ((targetA.lineDistance < targetB.lineDistance))
		{
			return -1;
		}
		if ((targetA.lineDistance > targetB.lineDistance))
		{
			return 1;
		}
		return 0;
	}
}
}
