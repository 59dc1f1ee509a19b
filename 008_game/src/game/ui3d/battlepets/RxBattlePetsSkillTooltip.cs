/*
 * Builds the tooltip for a battle pet skill on top of the general skill tooltip. SetData takes an
 * RxBattlePetsSkillTooltipData, finds the skill's row in the skills CSV by its id and passes that
 * row to SetSkillId. The overrides then take rank, title and description from the battle pets
 * skills CSV. Parameter values in the stat text come from GetParamValue, which the constructor
 * stores as m_paramValueCallback and which scales each value by the pet skill's level.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using game.actor;
using game.asset;
using game.battlepets;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.skills;
using engine.asset;
using engine.core;
using game.localization;
using game.messages.battlepets;

namespace game.ui3d.battlepets {
    public class RxBattlePetsSkillTooltip : RxSkillTooltip {

        protected RxBattlePets_PetSkillData m_skillData;

        public RxBattlePetsSkillTooltip(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps) {
            // Stored here so that the stat text built through GenerateTextForAbilityName in
            // UpdateUpgradeDisplay uses the pet skill's level.
            m_paramValueCallback = new Func<string, string, bool, double>(GetParamValue);
        }

        public override void SetData(object data) {
            if(data is RxBattlePetsSkillTooltipData) {
                var procTooltipData = data as RxBattlePetsSkillTooltipData;
                m_skillData = procTooltipData.m_skillData;
                // The row comes from the skill id's mapping in the first column of the skills CSV,
                // not from the battle pets skills CSV.
                var skillsCsvRow = RxGlobalAssets.s_skillsCSV.GetRowNumberFromFirstColumnMapping(m_skillData.id);
                SetSkillId(skillsCsvRow, procTooltipData.m_showUpgrades);
            } else {
                // Any other data type leaves the tooltip unchanged and logs an error.
                RxLog.Error("invalid data for RxBattlePetsSkillTooltip", Object_fn.Object(new string[] { "data" }, new object[] { data }));
            }
        }

        /// <summary>
        /// Returns the skill id for every rank, so the current rank and the next rank resolve to
        /// the same ability name.
        /// </summary>
        protected override string SkillIdToAbilityNameForLevel(int skillRank) {
            return m_skillData.id;
        }

        /// <summary>
        /// Reads a "base,perLevel" string, using the PVP abilities table when in PVP and that table
        /// has the row. A missing string gives 0. With two values, the result is base plus level
        /// times perLevel, where level is the skill level minus one unless isUpgrade is set. For
        /// example, "10,2" at level 3 gives 10+2*2=14, or 16 for the upgrade.
        /// </summary>
        protected virtual double GetParamValue(string paramName, string rowName, bool isUpgrade) {
            string paramValueString;
            if(RxMaster.IsPVP() && RxGlobalAssets.s_pvpabilitiesCSV.RowExists(rowName)) {
                paramValueString = RxGlobalAssets.s_pvpabilitiesCSV.GetParamValueString(paramName, rowName, SEQ_PARAM_START_COLUMN_NAME, true);
            } else {
                paramValueString = RxGlobalAssets.s_abilitiesCSV.GetParamValueString(paramName, rowName, SEQ_PARAM_START_COLUMN_NAME, true);
            }

            if(paramValueString == null) {
                return(0);
            }

            _root.Array paramVals = _root.String.split(paramValueString, ",", int.MaxValue);
            double paramValue = PSConverter.ToNumber(paramVals[0]);
            if(paramVals.length > 1  && m_skillData != null) {
                int skillLevel = m_skillData.skillLevel + (isUpgrade ? 0 : -1);
                paramValue = paramValue + (skillLevel * PSConverter.ToNumber(paramVals[1]));
            }
            return paramValue;
        }

        protected override void UpdateSkillRank() {
            // Needs the rank label, a nonzero skill row and skill data. It shows the current level
            // against the CSV max level.
            if(m_rankLabel != null && m_skillId != 0 && m_skillData != null) {
                int skillLevel = m_skillData.skillLevel;
                RxAssetCSV skillDataCSV = RxGlobalAssets.s_battlePetsSkillsCSV;
                int maxSkillLevel = skillDataCSV.GetColInt("maxSkillLevel", m_skillData.csvRow);
                m_rankLabel.SetLocaleId("battlepet_skills_tooltip_rank", Array_fn.Array(new int[] { skillLevel, maxSkillLevel }));
            }
        }

        protected override void UpdateTitleAndDescription(bool considerRunes = true) {
            // The title and description loc ids both come from the battle pets skills CSV row, not
            // from the skills CSV row held by the base class.
            RxAssetCSV skillDataCSV = RxGlobalAssets.s_battlePetsSkillsCSV;
            
            int CsvRowId = RxGlobalAssets.s_skillsCSV.GetRowNumberFromFirstColumnMapping(m_skillData.id);
            
            if(m_titleLabel != null) {
                m_titleLabel.SetLocaleId(skillDataCSV.GetColString("displayName", m_skillData.csvRow));
            }
            
            if(m_descriptionLabel != null) {
                int skillRank = 1;//always show stats for the base rank in the description, we show the comparison of the next upgrade further below
                string abilityName = SkillIdToAbilityNameForLevel(skillRank);
                
                string locId = skillDataCSV.GetColString("displayDesc", m_skillData.csvRow);
        
                m_descriptionLabel.SetLocaleId(locId);
            }

        }

        protected override void UpdateUpgradeDisplay() {
            if(m_nextRankLabel != null) {
                m_nextRankLabel.visible = m_showUpgrade;
                m_nextRankLabel.SetLocaleId("dialog_skill_next_rank");
            }

            if(m_statsGrid != null && m_skillId != 0) {
                // The stats grid appears only when upgrades are shown; otherwise it is hidden.
                if(m_showUpgrade) {
                    m_statsGrid.visible = true;

                    var skillRank = m_skillData.skillLevel;
                    // A fixed limit of 60 is used for the rank comparisons below.
                    var maxSkillLevel = 60;

                    //next upgrade of this ability...
                    string nextUpgradeAbilityName = null;
                    // A next-rank name is set only above rank 0 and below 60. At exactly 60, the
                    // label is switched to the current-rank text instead.
                    if(m_showUpgrade && skillRank > 0 && maxSkillLevel != skillRank) {
                        nextUpgradeAbilityName = SkillIdToAbilityNameForLevel(skillRank+1);
                    }
                    //current upgrade of this ability...
                    if(m_nextRankLabel != null && maxSkillLevel == skillRank) {
                        m_nextRankLabel.SetLocaleId("skill_tooltip_current_rank");
                    }

                    // Rank 0 is shown with the stats for rank 1.
                    if(skillRank == 0) {
                        skillRank = 1;
                    }

                    var abilityName = SkillIdToAbilityNameForLevel(skillRank);
                    var currentDescriptionText = RxSkillTooltip.GenerateTextForAbilityName(abilityName, null, "upgradestatdescription", true, nextUpgradeAbilityName, m_paramValueCallback);
                    var currentValueText = RxSkillTooltip.GenerateTextForAbilityName(abilityName, null, "upgradestatvalue", false, nextUpgradeAbilityName, m_paramValueCallback);

                    if(currentDescriptionText != null && currentValueText != null) {
                        // The text is split on line breaks, including any spaces around them.
                        // Description and value rows are paired by index, and the number of
                        // description rows sets the number of grid rows.
                        var descriptionRows = _root.String.split(currentDescriptionText, new RegExp("\\s*\\n+\\s*", ""), int.MaxValue);
                        var valueRows = _root.String.split(currentValueText, new RegExp("\\s*\\n+\\s*", ""), int.MaxValue);

                        var dataProvider = new Vector<dynamic>();
                        for(int i=0; i < descriptionRows.length; i++) {
                            dataProvider.push(Object_fn.Object(new string[] { "text", "statString" }, new object[] { descriptionRows[i], valueRows[i] }));
                        }
                        if(m_statsGrid != null) {
                            m_statsGrid.UpdateDataProviderWithSource(dataProvider);
                        }
                    }
                } else {
                    m_statsGrid.visible = false;
                }
            }
        }

        protected override void LayoutChildren() {
            if(m_titleLabel != null && m_descriptionLabel != null && m_tooltipBackground != null) {
                // The background spans from the title's top to the description's bottom plus 25.
                // For example, a title at y 10 and a description bottom at 110 give a height of
                // 125. The measured size then follows the background.
                m_tooltipBackground.height = m_descriptionLabel.bottom - m_titleLabel.y;
                m_tooltipBackground.height += 25;
                m_measuredWidth = m_tooltipBackground.width;
                m_measuredHeight = m_tooltipBackground.height;
            }
        }
    }

    /// <summary>
    /// Carries the skill data and the showUpgrades flag from the renderer to
    /// RxBattlePetsSkillTooltip.SetData.
    /// </summary>
    public class RxBattlePetsSkillTooltipData:_root.Object {

        public RxBattlePets_PetSkillData m_skillData;
        public bool m_showUpgrades;

        public RxBattlePetsSkillTooltipData(RxBattlePets_PetSkillData skillData, bool showUpgrades) {
            m_skillData = skillData;
            m_showUpgrades = showUpgrades;
        }
    }
}
