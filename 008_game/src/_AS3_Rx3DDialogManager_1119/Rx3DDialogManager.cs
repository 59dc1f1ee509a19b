/*
 * Two stateless comparers that decide whether a tutorial trigger's condition holds. The first
 * checks an integer event argument against a minimum taken from the trigger arguments. The second
 * checks that each listed building exists and has reached a required level. Each class exposes a
 * shared static instance.
 */
namespace _AS3_Rx3DDialogManager_1119
{
	public class RxCompareTutorialLoadNonMapTriggerArguments : _root.Object
	, game.ui.core.RxTutorialTriggerCompareFunction
	{
		public    RxCompareTutorialLoadNonMapTriggerArguments()
		{
		}

		public virtual bool Compare(object eventArgumentIn, _root.Array triggerArguments)
		{
			// An empty argument array gives a threshold of 0. For example, arguments [3] with
			// event value 5 return true, and with event value 2 return false.
			int value = PlayScript.DynamicRuntime.PSConverter.ToInt(triggerArguments.length <= 0 ? 0 : triggerArguments[0]);
			int valueTest = (int)(PlayScript.DynamicRuntime.PSConverter.AsInt(eventArgumentIn));
			// The comparison is inclusive, so an event value equal to the threshold passes.
			return valueTest >= value;
		}

		public static global::_AS3_Rx3DDialogManager_1119.RxCompareTutorialLoadNonMapTriggerArguments instance = new global::_AS3_Rx3DDialogManager_1119.RxCompareTutorialLoadNonMapTriggerArguments();
	}

	public class RxCompareTutorialPetHubTriggerArguments : _root.Object
	, game.ui.core.RxTutorialTriggerCompareFunction
	{
		public    RxCompareTutorialPetHubTriggerArguments()
		{
		}

		public virtual bool Compare(object eventArgumentIn, _root.Array triggerArguments)
		{
			string arg;
			_root.Array args;
			global::game.building.RxBuilding building;
			{
				_root.Array.ArrayEnumeratorStruct argEnumerator = _root.Array.GetValueEnumerator(triggerArguments);
				// Each argument must have the form "id|level". Any entry that does not split into
				// exactly two parts, names no building, or has a building level below the required
				// value ends the check with false.
				while (argEnumerator.MoveNext())
				{
					arg = PlayScript.DynamicRuntime.PSConverter.ToString(argEnumerator.Current);
					args = _root.String.split(arg, "|", int.MaxValue);
					if (args.length == 2)
					{
						building = global::game.building.RxBuildingManager.instance.GetBuildingWithId((string)PlayScript.DynamicRuntime.PSConverter.ToString(args[0]));
						if (building != null && PlayScript.DynamicRuntime.PSBinaryOperation.GreaterThanOrEqualDoubleObj(building.GetLevel(), args[1]))
						{
							continue;
						}
					}
					return false;
				}
			}
			// Reached only when every entry passed, so an empty argument array returns true.
			return true;
		}

		public static global::_AS3_Rx3DDialogManager_1119.RxCompareTutorialPetHubTriggerArguments instance = new global::_AS3_Rx3DDialogManager_1119.RxCompareTutorialPetHubTriggerArguments();
	}
}
