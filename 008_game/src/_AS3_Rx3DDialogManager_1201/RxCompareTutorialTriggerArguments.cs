/*
 * Two tutorial trigger comparers decide whether an event argument satisfies a trigger's argument
 * list. Each keeps a shared static instance.
 */
using System;
using PlayScript;
using game.building;
using game.ui.core;
using PlayScript.DynamicRuntime;

namespace _AS3_Rx3DDialogManager_1201
{
	public class RxCompareTutorialLoadNonMapTriggerArguments : _root.Object, RxTutorialTriggerCompareFunction
	{
		public static RxCompareTutorialLoadNonMapTriggerArguments instance = new RxCompareTutorialLoadNonMapTriggerArguments();

		public RxCompareTutorialLoadNonMapTriggerArguments() : base()
		{
		}

		public virtual bool Compare(object eventArgumentIn, _root.Array triggerArguments)
		{
			// The first trigger argument is the minimum, or 0 when the list is empty. For example,
			// a minimum of 3 passes event arguments of 3 or more.
			int visitedCount = PSConverter.ToInt(triggerArguments.length <= 0u ? (object)0 : (object)triggerArguments[0]);
			int argument = PSConverter.AsInt(eventArgumentIn);
			return argument >= visitedCount;
		}
	}

	public class RxCompareTutorialPetHubTriggerArguments : _root.Object, RxTutorialTriggerCompareFunction
	{
		public static RxCompareTutorialPetHubTriggerArguments instance = new RxCompareTutorialPetHubTriggerArguments();

		public RxCompareTutorialPetHubTriggerArguments() : base()
		{
		}

		/// <summary>
		/// Every entry must have the form "buildingId|level". For example, "b1|2" passes only if
		/// building b1 exists at level 2 or higher. Any malformed entry, missing building or lower
		/// level returns false. An empty list returns true, and the event argument is not read.
		/// </summary>
		public virtual bool Compare(object eventArgumentIn, _root.Array triggerArguments)
		{
			string argument;
			_root.Array data;
			RxBuilding building;
			_root.Array.ArrayEnumeratorStruct enumerator = _root.Array.GetValueEnumerator(triggerArguments);
			while (enumerator.MoveNext())
			{
				argument = PSConverter.ToString((object)enumerator.Current);
				data = _root.String.split(argument, "|");
				if (data.length == 2u)
				{
					building = RxBuildingManager.instance.GetBuildingWithId(PSConverter.ToString((object)data[0u]));
					if (building != null && PSBinaryOperation.GreaterThanOrEqualDoubleObj(building.GetLevel(), (object)data[1u]))
					{
						continue;
					}
				}
				return false;
			}
			return true;
		}
	}
}
