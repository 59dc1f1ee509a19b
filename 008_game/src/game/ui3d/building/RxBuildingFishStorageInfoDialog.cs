/*
 * Fish storage variant of the building info dialog. Each refresh also sets a storage title and a
 * label showing a stored amount.
 */
namespace game.ui3d.building
{
	using System.Collections.Generic;
	using game.ui3d.controls;
	using PlayScript;
	using PlayScript.DynamicRuntime;
	using game.building;
	using game.ui3d.core;
	
	public class RxBuildingFishStorageInfoDialog : RxBuildingInfoDialog
	{
		#region Private MemberVariables

		private RxTextLabel m_storageTitleLabel;

		private RxTextLabel m_currentStorageAmountLabel;

		#endregion

		/// <summary>
		/// The symbol is always fishstorage_info; the symbolName argument is not passed on.
		/// </summary>
		public RxBuildingFishStorageInfoDialog( RxBuilding building, string xflFileName = "building_dialog", string symbolName = null ) : base(building, xflFileName, "fishstorage_info")
		{
		}

		#region Protected Methods

		protected override void OnSkinPartAdded( string name, RxUI3DElement element )
		{
			base.OnSkinPartAdded(name, element);
			if (name == "storageTitle")
			{
				m_storageTitleLabel = element as RxTextLabel;
			}
			else if (name == "storageCurrentAmountLabel")
			{
				m_currentStorageAmountLabel = element as RxTextLabel;
			}
		}

		protected override void RefreshDialogState()
		{
			base.RefreshDialogState();
			if (m_childrenCreated)
			{
				if (m_storageTitleLabel != null)
				{
					m_storageTitleLabel.SetLocaleId("building_label_fishStorageForEachType");
				}
				if (m_currentStorageAmountLabel != null)
				{
					// Only the first value the storage dictionary yields is shown, as a formatted
					// integer. An empty dictionary leaves the label as it was.
					var storedAmounts = flash.utils.Dictionary.GetValueEnumerator(m_building.GetResourceStorageDictionary());
					while (storedAmounts.MoveNext())
					{
						double storedAmount = PSConverter.ToNumber(storedAmounts.Current);
						m_currentStorageAmountLabel.SetLabelToFormattedInt(PSConverter.ToInt(storedAmount), false, -1);
						break;
					}
				}
			}
		}

		#endregion
	}
}
