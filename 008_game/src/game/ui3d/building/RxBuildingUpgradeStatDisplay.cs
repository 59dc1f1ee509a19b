/*
 * Fills one row of a building-upgrade stat panel: a resource icon, a title, up to two
 * current-value labels and up to two improvement labels, all bound from the XFL skin through
 * RegisterSkinParts and OnSkinPartAdded. Callers pick one setter per row (capacity, production,
 * storage, resource protection or timed bonus). Each setter sets localized text by locale id and
 * passes the numbers as arguments. Setters skip any label still null, so the skin parts must be
 * bound first for text to appear. The numeric setters hide the improvement label when the value
 * equals the shared sentinel s_improvementUnavailable.
 */
using System;
using PlayScript.Expando;
using PlayScript;
using PlayScript.DynamicRuntime;

using PlayScript.RegExp;
using _root;
using engine.core;
using game.ui3d.core;
using game.ui3d.controls;
using game.scene;
using game.building;
using game.inventory;
using game.managers;
using game.ui.data;


namespace game.ui3d.building
{
    public class RxBuildingUpgradeStatDisplay : RxXFLElement
    {
        public RxBuildingUpgradeStatDisplay(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
        {
        }

        /// <summary>
        /// Sentinel improvement value; the numeric setters hide m_improvementLabel only on an exact
        /// match, so passing -1 hides the label while passing 0 still shows it.
        /// </summary>
        public static double s_improvementUnavailable = -1;

        protected override void RegisterSkinParts()
        {
            // Each callback stores the bound element in its field; the setters null-check these
            // fields, so a skin without a given part leaves that piece of the row unset.
            DefineSkinPart("resourceIcon", false, new Action<RxBitmap>(element => m_resourceIcon = element));

            DefineSkinPart("title", false, new Action<RxTextLabel>(element =>
            {
                m_title = element;
            }));

            DefineSkinPart("currentAmountLabel", false, new Action<RxTextLabel>(element =>
            {
                m_currentAmountLabel = element;
            }));

            DefineSkinPart("currentAmountLabel2", false, new Action<RxTextLabel>(element =>
            {
                m_currentAmountLabel2 = element;
                // The second labels start hidden; only SetTimedBonusStatData shows them, and only
                // when its input has a second entry.
                m_currentAmountLabel2.visible = false;
            }));

            DefineSkinPart("improvementLabel", false, new Action<RxTextLabel>(element =>
            {
                m_improvementLabel = element;
            }));

            DefineSkinPart("improvementLabel2", false, new Action<RxTextLabel>(element =>
            {
                m_improvementLabel2 = element;
                // Hidden from the start for the same reason as currentAmountLabel2.
                m_improvementLabel2.visible = false;
            }));
        }

        protected override void OnSkinPartAdded(string name, RxUI3DElement element)
        {
            // The skin may name the value container by any of four names, one per stat kind, but
            // one display keeps only one container.
            if (name == "resourceCapacityValues" || name == "resourceProductionValues" || name == "resourceStorageValues" || name == "resourceProtectionValues")
            {
                // A second match is logged but still replaces the first, so the last one bound
                // wins.
                if (this.m_statValuesContainer != null) RxLog.Error("RxBuildingUpgradeStatDisplay: XFL element has a duplicate definition for an instance that accepts multiple names");
                m_statValuesContainer = element as RxUIElementContainer;
                // Sets a horizontal gap of 4 between the items in the container.
                m_statValuesContainer.GetLayout().SetHorizontalGap(4);
            }
        }

        private RxBitmap m_resourceIcon;
        private RxTextLabel m_title;
        private RxTextLabel m_currentAmountLabel;
        private RxTextLabel m_currentAmountLabel2;
        private RxTextLabel m_improvementLabel;
        private RxTextLabel m_improvementLabel2;

        private RxUIElementContainer m_statValuesContainer;

        public virtual void SetCapacityData(string currencyName, double amount, double improvement)
        {
            // Only the capacity setter hides the whole row, and it shows the row when either value
            // is positive. For example, amount 0 with improvement 0 hides it, and amount 0 with
            // improvement 50 shows it. The other setters leave visibility unchanged.
            visible = amount > 0 || improvement > 0;

            if (m_title != null) m_title.SetLocaleId("building_label_capacity");
            // The icon is the inventory image of the named currency, requested with the same extra
            // arguments in all three currency setters.
            if (m_resourceIcon != null) m_resourceIcon.SetUrl(RxItemPackageAsset.GetInventoryImageUrl(currencyName, true, 3, false), false);
            if (m_currentAmountLabel != null) m_currentAmountLabel.SetLocaleId("building_label_capacityAmount", Array_fn.Array(new double[] {amount}));
            if (m_improvementLabel != null)
            {
                // Visibility is set before the text, and the text is still written while the label
                // is hidden.
                m_improvementLabel.visible = !(improvement == s_improvementUnavailable);
                m_improvementLabel.SetLocaleId("building_label_capacityImprovement", Array_fn.Array(new double[] {improvement}));
            }
        }

        public virtual void SetProductionData(string currencyName, double amount, double improvement, bool isRate)
        {
            if (m_title != null) m_title.SetLocaleId("building_label_production");
            if (m_resourceIcon != null) m_resourceIcon.SetUrl(RxItemPackageAsset.GetInventoryImageUrl(currencyName, true, 3, false), false);
            // isRate picks the per-hour wording for both the current and the improvement label, so
            // the two texts always use the same unit.
            if (m_currentAmountLabel != null) m_currentAmountLabel.SetLocaleId(isRate ? "building_label_productionPerHour" : "building_label_productionAmount", Array_fn.Array(new double[] {amount}));
            if (m_improvementLabel != null)
            {
                m_improvementLabel.visible = !(improvement == s_improvementUnavailable);
                m_improvementLabel.SetLocaleId(isRate ? "building_label_productionPerHourImprovement" : "building_label_productionImprovement", Array_fn.Array(new double[] {improvement}));
            }
        }

        public virtual void SetStorageData(string currencyName, double amount, double improvement)
        {
            if (m_title != null) m_title.SetLocaleId("building_label_storage");
            if (m_resourceIcon != null) m_resourceIcon.SetUrl(RxItemPackageAsset.GetInventoryImageUrl(currencyName, true, 3, false), false);
            if (m_currentAmountLabel != null) m_currentAmountLabel.SetLocaleId("building_label_storageAmount", Array_fn.Array(new double[] {amount}));
            if (m_improvementLabel != null)
            {
                m_improvementLabel.visible = !(improvement == s_improvementUnavailable);
                m_improvementLabel.SetLocaleId("building_label_storageImprovement", Array_fn.Array(new double[] {improvement}));
            }
        }

        public virtual void SetResourceProtectionData(double amount, double improvement)
        {
            if (m_title != null) m_title.SetLocaleId("building_label_resourceProtection");
            // Resource protection has no currency, so the icon is hidden instead of being given a
            // URL.
            if (m_resourceIcon != null) m_resourceIcon.visible = false;
            if (m_currentAmountLabel != null) m_currentAmountLabel.SetLocaleId("building_label_resourceProtectionAmount", Array_fn.Array(new double[] {amount}));
            if (m_improvementLabel != null)
            {
                m_improvementLabel.visible = !(improvement == s_improvementUnavailable);
                m_improvementLabel.SetLocaleId("building_label_resourceProtectionImprovement", Array_fn.Array(new double[] {improvement}));
            }
        }

        /// <summary>
        /// Reads buffs and nextBuffs as comma-separated name:amount pairs and shows at most the
        /// first two of each. For example, buffs "x:5,y:10" puts stat x with 5 in the first current
        /// label and y with 10 in the second. nextBuffs "x:7" then shows 7 in the first improvement
        /// label and hides the second.
        /// </summary>
        public virtual void SetTimedBonusStatData(string buffs, string nextBuffs)
        {
            if (m_resourceIcon != null) m_resourceIcon.visible = false;
            if (m_title != null) m_title.SetLocaleId("timed_bonus_label");

            _root.Array currentStats = _root.String.split(buffs, ",");
            _root.Array currentStat;
            if (m_currentAmountLabel != null && currentStats.length > 0)
            {
                currentStat = ((dynamic)currentStats[0]).split(":");
                string statName = PSConverter.ImplicitToString(currentStat[0]);
                double statAmount = PSConverter.ToNumber(currentStat[1]);
                // The stat name is turned into a localized name id through RxItemStatsUtils, and
                // the amount is converted to a number before formatting.
                m_currentAmountLabel.SetLocaleId("timed_bonus_stat_label", Array_fn.Array((object)new object[] {RxItemStatsUtils.GetStatNameStringId(statName), statAmount}));
                m_currentAmountLabel.visible = true;
            }
            else if (m_currentAmountLabel != null) m_currentAmountLabel.visible = false;

            // Every call shows or hides each label, so a shorter buffs string hides a label left
            // over from an earlier, longer one.
            if (m_currentAmountLabel2 != null && currentStats.length > 1)
            {
                currentStat = ((dynamic)currentStats[1]).split(":");
                string statName = PSConverter.ImplicitToString(currentStat[0]);
                double statAmount = PSConverter.ToNumber(currentStat[1]);
                m_currentAmountLabel2.SetLocaleId("timed_bonus_stat_label", Array_fn.Array((object)new object[] {RxItemStatsUtils.GetStatNameStringId(statName), statAmount}));
                m_currentAmountLabel2.visible = true;
            }
            else if (m_currentAmountLabel2 != null) m_currentAmountLabel2.visible = false;

            _root.Array nextStats = _root.String.split(nextBuffs, ",");
            if (m_improvementLabel != null)
            {
                // The first improvement label also needs nextBuffs to be non-empty. Only the
                // amount after the colon is displayed; the stat name of the next pair is not
                // shown.
                if (nextBuffs != string.Empty && nextStats.length > 0)
                {
                    _root.Array nextStat = ((dynamic)nextStats[0]).split(":");
                    m_improvementLabel.SetLocaleId("timed_bonus_stat_improvement_label", Array_fn.Array((object)new object[] {nextStat[1]}));
                    m_improvementLabel.visible = true;
                }
                else m_improvementLabel.visible = false;
            }
            if ( m_improvementLabel2 != null )
			{
				// The second improvement label depends only on there being a second
				// comma-separated entry.
				if (nextStats.length > 1)
				{
					_root.Array nextStat = ((dynamic)nextStats[1]).split(":");
					m_improvementLabel2.SetLocaleId("timed_bonus_stat_improvement_label", Array_fn.Array((object)new object[] {nextStat[1]}));
					m_improvementLabel2.visible = true;
				}
				else m_improvementLabel2.visible = false;
			}
        }
    }
}
