/*
 * Shows the local player's active buffs as icons in a grid that can be collapsed to a single cell,
 * and keeps the open or closed state in local settings. The constructor reads that setting, skin
 * part registration binds the toggle button and the grid to one shared collection of buff strings,
 * and OnChildrenCreated applies the saved state once both parts exist. While the panel is on
 * stage, a global hero-initialized listener binds it to the player's hero through SetHero, which
 * subscribes to that hero's buff add, buff remove and delete events. Buff events edit the
 * collection, and Update ticks the visible icons each frame while a hero and a grid are set.
 */
using PlayScript;
using PlayScript.DynamicRuntime;

using flash.display;
using flash.events;
using flash.geom;
using flash.net;
using flash.system;
using game.actor;
using game.core;
using game.ui.data;
using game.ui3d.core;
using _root;
using engine.core;
using game.ui.core;

namespace game.ui3d.controls
{
	public class RxBuffBar : RxXFLElement
	{
        private const bool SHOW_PASSIVE_ABILITIES = false;
        /// <summary>
        /// Grid size in cells and cell size in pixels, used to build a fallback layout; Open
        /// reapplies only the width.
        /// </summary>
        private const int GRID_WIDTH = 4;
        private const int GRID_HEIGHT = 4;
        private const int ITEM_WIDTH = 35;
        private const int ITEM_HEIGHT = 35;

        private RxToggleButton m_toggleButton;
        private RxDataGrid m_grid;
        /// <summary>
        /// Holds one string per shown buff: the buff group id, optionally followed by "||" and the
        /// icon name. The grid renders from it, and Refresh sets the toggle button's visibility
        /// from its length.
        /// </summary>
        private RxArrayCollection m_dataArray = new RxArrayCollection();

        /// <summary>
        /// The panel starts open when no saved setting exists.
        /// </summary>
        private bool m_isOpen = true;

        private RxHero m_hero;


        public RxBuffBar(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false)
            : base(xflFileName, symbolName, preloadBitmaps)
        {
            // Puts the panel in the update queue; SetHero(null) takes it out again and SetHero
            // with a hero puts it back.
            RxUI.AddElementToUpdateQueue(this);

            if (RxLocalSettings.HasKey("playerBuffPanelOpen"))
            {
                m_isOpen = RxLocalSettings.GetBoolean("playerBuffPanelOpen");
            }
        }

        protected override void RegisterSkinParts()
        {
            DefineSkinPart("toggleButton", true, delegate(RxToggleButton element)
            {
                m_toggleButton = element;
                m_toggleButton.SetCallback(OnToggledButtonClicked, null);
            });
            DefineSkinPart("grid", true, delegate(RxDataGrid element)
            {               
                m_grid = element;
                m_grid.SetDataProvider(m_dataArray, null, null);
                m_grid.SetClippingEnabled(true);
                // A layout from the skin is kept only if it is already a RxVerticalGridLayout;
                // otherwise a 4 by 4 grid of 35-pixel cells with 1-pixel gaps replaces it. Open
                // and Close cast to this type and call it without a null check.
                var layout = m_grid.GetLayout() as game.ui3d.layouts.RxVerticalGridLayout;
                if (layout == null)
                {
                    layout = new game.ui3d.layouts.RxVerticalGridLayout();
                    layout.SetGridWidth(GRID_WIDTH);
                    layout.SetGridHeight(GRID_HEIGHT);
                    layout.SetItemWidth(ITEM_WIDTH);
                    layout.SetItemHeight(ITEM_HEIGHT);
                    layout.SetHorizontalGap(1);
                    layout.SetVerticalGap(1);
                    m_grid.SetLayout(layout);
                } 
            });
        }

        protected override void OnChildrenCreated(bool success)
        {
            base.OnChildrenCreated(success);
            if (success)
            {
                // The saved state is applied here rather than in the constructor because Open and
                // Close work on the toggle button and the grid. Both also write the setting back.
                if (m_isOpen)
                {
                    Open();
                }
                else
                {
                    Close();
                }
                Refresh();
            }
        }

        protected override void OnAddedToStage()
        {
            RxHero.AddGlobalEventListener("RxInitialized", OnHeroInitialized);
        }

        protected override void OnRemovedFromStage()
        {            
            RxHero.RemoveGlobalEventListener("RxInitialized", OnHeroInitialized);
        }

        private void OnHeroInitialized(game.events.RxHeroEvent @event)
        {
            // Global init events fire for every hero; only the local player's hero is bound.
            if (RxHeroLocal.FindPlayer() == @event.hero)
            {
                SetHero(@event.hero);
            }
        }

        private void OnHeroDeleted(game.events.RxHeroEvent @event)
        {
            // Ignores deletes of other heroes; unbinding clears the list and stops updates.
            if (m_hero == @event.hero)
            {
                SetHero(null);
            }
        }

        public override void Update(double deltaTime)
        {
            if (m_hero == null || m_grid == null)
            {
                return;
            }
            // Only visible icon cells are ticked, and each is passed 0 rather than the frame
            // delta.
            var numItems = m_grid.GetNumItems();
            for (var i = 0; i < numItems; i++)
            {
                RxBuffIcon icon = m_grid.GetCellForIndex(i) as RxBuffIcon;
                if (icon != null && icon.visible)
                {
                    icon.Update(0);
                }
            }
        }

        private void SetHero(RxHero hero)
        {
            // Detaches from the previous hero first, so rebinding or clearing leaves no handlers
            // on the old hero.
            if (m_hero != null)
            {
                m_hero.removeEventListener("RxBuffAdded", OnBuffAddedOrRemoved);
                m_hero.removeEventListener("RxBuffRemoved", OnBuffAddedOrRemoved);
                m_hero.removeEventListener("RxDelete", OnHeroDeleted);
            }
            m_hero = hero;
            if (m_hero != null)
            {
                // Re-adding is needed because an earlier SetHero(null) took the panel out of the
                // queue.
                RxUI.AddElementToUpdateQueue(this);
                m_hero.addEventListener("RxDelete", OnHeroDeleted);
                m_hero.addEventListener("RxBuffAdded", OnBuffAddedOrRemoved);
                m_hero.addEventListener("RxBuffRemoved", OnBuffAddedOrRemoved);
            }
            else
            {
                // The list is cleared only when unbinding. Switching straight to another hero
                // keeps the current entries until new buff events change them.
                m_dataArray.RemoveAll();
                RxUI.RemoveElementFromUpdateQueue(this);
                Refresh();
            }
        }

        public virtual void Refresh()
        {
            if (m_grid != null)
            {
                m_grid.RefreshCells(-1);
            }
            if (m_toggleButton != null)
            {
                // The toggle button is hidden when there are zero or one entries.
                m_toggleButton.visible = (m_dataArray.GetLength() > 1);
            }
        }

        private void OnToggledButtonClicked()
        {
            // Mirrors the button's toggled state into the panel state and the saved setting.
            if (m_toggleButton.toggled)
            {
                Open();
            }
            else
            {                
                Close();
            }
        }

        private void Open()
        {
            m_isOpen = true;
            RxLocalSettings.SetBoolean("playerBuffPanelOpen", true);
            if (m_toggleButton != null)
            {
                m_toggleButton.toggled = true;
                m_toggleButton.SetTooltip("buff_bar_label_hide_buffs");
            }
            if (m_grid != null)
            {
                var layout = m_grid.GetLayout() as game.ui3d.layouts.RxVerticalGridLayout;
                // Turns size-to-content back on and resets only the width, so the height of 1 that
                // Close set stays in place.
                layout.SetSizeToContent(true);
                layout.SetGridWidth(GRID_WIDTH);
                m_grid.InvalidateLayout();
            }
        }

        private void Close()
        {
            m_isOpen = false;
            RxLocalSettings.SetBoolean("playerBuffPanelOpen", false);
            if (m_toggleButton != null)
            {
                m_toggleButton.toggled = false;
                m_toggleButton.SetTooltip("buff_bar_label_show_buffs");
            }
            if (m_grid != null)
            {
                var layout = m_grid.GetLayout() as game.ui3d.layouts.RxVerticalGridLayout;
                // With size-to-content off and a 1 by 1 grid, only one cell is laid out.
                layout.SetSizeToContent(false);
                layout.SetGridWidth(1);
                layout.SetGridHeight(1);
                m_grid.InvalidateLayout();
            }
        }

        private void OnBuffAddedOrRemoved(Event e)
        {
            // The cast is unchecked; this handler is only registered for RxBuffAdded and
            // RxBuffRemoved, and msg.type tells them apart.
            game.events.RxBuffEvent msg = e as game.events.RxBuffEvent;
            string origBuffName = msg.buffGroupId;
            var strippedBuffName = origBuffName;

            // Hidden icons, the two base regen buffs, and guild* and Item* ids are dropped for
            // both adding and removing.
            if (!msg.showIcon)
            {
                return;
            }
            if (origBuffName == "playerBaseRegen" || origBuffName == "playerBaseEnergyRegen")
            {
                return;
            }
            if (origBuffName.BeginsWith("guild*"))
            {
                return;
            }
            if (origBuffName.BeginsWith("Item*"))
            {
                return;
            }
            // Builds the matching key. For "Ability*X" the key is the skill name mapped from X, or
            // else X cut at its first "*". For example, "Ability*Heal*2" with no mapping gives
            // "Heal". Other ids are used whole.
            if (strippedBuffName.BeginsWith("Ability*"))
            {
                strippedBuffName = strippedBuffName.substring("Ability*".length, strippedBuffName.length);
                var skillName = RxAbilities.AbilityNameToSkillName(strippedBuffName);
                if (skillName != null)
                {
                    strippedBuffName = skillName;
                }
                else if (strippedBuffName.indexOf("*") > -1)
                {
                    strippedBuffName = strippedBuffName.substring(0, strippedBuffName.indexOf("*"));
                }
            }

            int count;
            // Linear search that strips each stored entry the same way and also drops its "||icon"
            // suffix. When nothing matches, count ends equal to the length.
            for (count = 0; count < m_dataArray.GetLength(); count++)
            {
                string dbname = PSConverter.ToString(m_dataArray.GetItemAt(count));
                if (dbname.BeginsWith("Ability*"))
                {
                    dbname = dbname.substring("Ability*".length, dbname.length);
                    var skillName = RxAbilities.AbilityNameToSkillName(dbname);
                    if (skillName != null)
                    {
                        dbname = skillName;
                    }
                    else
                    {
                        if (dbname.indexOf("*") > -1)
                        {
                            dbname = dbname.substring(0, dbname.indexOf("*"));
                        }
                        if (dbname.indexOf("||") > -1)
                        {
                            dbname = dbname.substring(0, dbname.indexOf("||"));
                        }
                    }
                }
                if (dbname.indexOf("||") > -1)
                {
                    dbname = dbname.substring(0, dbname.indexOf("||"));
                }
                if (strippedBuffName == dbname)
                {
                    break;
                }
            }
            // A match is removed for adds as well as removes, so an add replaces the old entry
            // instead of duplicating it and moves it to its new position.
            if (count < m_dataArray.GetLength())
            {
                m_dataArray.RemoveItemAt(count);
            }

            if (msg.type == "RxBuffAdded")
            {
                var isValidBuff = true;
                var hasnavelowlore = false;

                // Activated, Boost, Aura and RetBonus ids are shown only if they end in "0". For
                // example, "Boost*speed0" is kept and "Boost*speed1" is not. Ability* ids are
                // always valid, seq ids never, and any other id is valid.
                if (origBuffName.BeginsWith("activatedBuff") || origBuffName.BeginsWith("Ability*") ||
                    origBuffName.BeginsWith("Boost*") || origBuffName.BeginsWith("Aura*") ||
                    origBuffName.BeginsWith("RetBonus*"))
                {
                    if (origBuffName.BeginsWith("Ability*"))
                    {
                        hasnavelowlore = true;
                        isValidBuff = true;
                    }
                    else
                    {
                        isValidBuff = origBuffName.charAt(origBuffName.length - 1) == "0";
                    }
                }
                else if (origBuffName.BeginsWith("seq"))
                {
                    isValidBuff = false;
                }
                // The icon name is appended only after matching, so the stored string is
                // "name||icon". The match loop strips this suffix again before comparing.
                if (msg.iconName != null && msg.iconName != string.Empty)
                {
                    origBuffName = origBuffName + "||" + msg.iconName;
                }
                if (isValidBuff)
                {
                    // Buffs whose key starts with a server-configured two- or three-player ability
                    // name are put first. Empty names are skipped, because BeginsWith with an
                    // empty prefix would match every buff.
                    var twoPlayerBuffAbility = (RxServerVars.instance.GetServerVars()).twoPlayerBuffAbility;
                    var threePlayerBuffAbility = (RxServerVars.instance.GetServerVars()).threePlayerBuffAbility;
                    if ((strippedBuffName != null && (twoPlayerBuffAbility.length > 0 && strippedBuffName.BeginsWith(twoPlayerBuffAbility) || threePlayerBuffAbility.length > 0 && strippedBuffName.BeginsWith(threePlayerBuffAbility))))
                    {
                        m_dataArray.AddItemAt(origBuffName, 0);
                    }
                    else if (hasnavelowlore)
                    {
                        // Ability buffs that are passive skills for this hero are not added; other
                        // buffs go to the end.
                        if (!RxAbilitiesForPlayer.IsPassiveSkill(strippedBuffName, m_hero))
                        {
                            m_dataArray.AddItem(origBuffName);
                        }

                    }
                    else
                    {
                        m_dataArray.AddItem(origBuffName);
                    }

                }
            }
            // Reached after every add or remove that passed the filters; the early returns above
            // skip the refresh.
            Refresh();
        }
    }
}
