/*
 * Implements an enchanting slot button that shows an item's inventory icon, a socket-shape decal,
 * an optional buy button and quantity label, and runs looping tween effects whose style depends on
 * whether the slot is the primary node or a support node. Skin parts arrive through
 * OnSkinPartAdded and are hidden or zeroed straight away. OnChildrenCreated records the icon's
 * skin size and position, which ResetSlot later restores. Setters that touch skin parts apply at
 * once if children exist; otherwise they queue themselves with their arguments through
 * AddInternalInitCallback and replay after creation. While on stage the slot is an "inventory"
 * drag target, and rolling over it shows an item tooltip with a comparison tooltip chained to its
 * right.
 */
using System;
using String = System.String;
using PlayScript;

using engine.tween;
using game.inventory;
using game.network;
using game.scene;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using _root;

namespace game.ui3d.enchanting
{
    public class RxEnchantingItemSlot : RxButton
    {
        /// <summary>
        /// Only forwards the skin arguments to RxButton; skin parts reach this class later through
        /// OnSkinPartAdded.
        /// </summary>
        public RxEnchantingItemSlot(String xflFileName = null, String symbolName = null, Boolean preloadBitmaps = false, UInt32 frame = 0)
            : base(xflFileName, symbolName, preloadBitmaps, frame)
        {
            
        }


        /// <summary>
        /// Item currently displayed; assigning a different record kills running tweens before the
        /// new animation starts.
        /// </summary>
        private RxItemRecord m_itemRecord;
        /// <summary>
        /// Stored even before children exist, so GetShape returns the requested shape while
        /// SetShape is still queued.
        /// </summary>
        private String m_slotShape;
        /// <summary>
        /// Read when SetItemRecord runs or replays, and by PlayConfirmAnim, to choose between
        /// primary and support effects, so SetPrimaryNode should be called first.
        /// </summary>
        private Boolean m_isPrimary;
        /// <summary>
        /// Gates AcceptDrop, mouseEnabled and the cover image; changed only through SetActive.
        /// </summary>
        private Boolean m_active;

        private RxItemRecord m_originalItem;
        /// <summary>
        /// Item shown in the second tooltip; null hides that tooltip.
        /// </summary>
        private RxItemRecord m_comparisonData;

        /// <summary>
        /// Both tooltips are created on the first ShowTooltip call, added as children, and reused
        /// after that.
        /// </summary>
        private RxEquipmentTooltip m_equipmentTooltip;
        private RxEquipmentTooltip m_comparisonTooltip;

        /// <summary>
        /// Label ids handed to SetHeaderLabelId each time the tooltips are shown, so changes take
        /// effect on the next rollover.
        /// </summary>
        private String m_primaryTooltipHeader;
        private String m_comparisonTooltipHeader;
       
        // the measured bounds of the icon image in the skin (eg. not influenced by changes of size due to the item icon being set)
        private double m_iconX;
        private double m_iconY;

        // decals
        private RxBitmap m_decalSpecial;
        private RxBitmap m_decalTriangle;
        private RxBitmap m_decalSquare;
        private RxBitmap m_decalCircle;
        private RxBitmap m_decalStar;
        private RxBitmap m_decalCrescent;

        // bursts around the slot icon
        private RxBitmap m_burst1;
        private RxBitmap m_burst2;
        private RxBitmap m_burst3;

        /// <summary>
        /// Shown while the slot is inactive and hidden while it is active.
        /// </summary>
        private RxBitmap m_coverImage;

        // radial glow shown on support slots
        private RxUI3DElement m_radialfx2;

        /// <summary>
        /// Hidden when its skin part arrives; only SetBuyButtonVisible shows it.
        /// </summary>
        private RxButton m_buyButton;

        // channel effects
        private RxUI3DElement m_channelFx1;
        private RxUI3DElement m_channelFx2;
        private RxUI3DElement m_channelFx3;
        private RxUI3DElement m_channelFx4;

        // channel
        private RxUI3DElement m_channel;

        // quantity label over the socket icon
        private RxTextLabel m_quantityLabel;
        private RxBitmap m_quantityBackground;



        /// <summary>
        /// Only the setter is overridden, so reads use the base getter; the background and channel
        /// parts are kept in step with the slot's own visibility.
        /// </summary>
        public override Boolean visible
        {
            set
            {
                base.visible = value;
                if (m_background != null)
					m_background.visible = value;
                if (m_channel != null)
                    m_channel.visible = value;
            }
        }

        /// <summary>
        /// Matches skin parts by name; m_background and m_icon are inherited fields, the rest
        /// belong to this class, and names not listed here are ignored.
        /// </summary>
        protected override void OnSkinPartAdded(String name, RxUI3DElement element)
        {
            if (name == "background")
                m_background = element as RxBitmap;
            else if (name == "icon")
            {
                m_icon = element as RxBitmap;
                // Clears the skin's image so nothing shows in the icon until SetItemRecord
                // supplies a URL.
                m_icon.SetUrl(null);
            }
            else if (name == "channel")
                m_channel = element;
            else if (name == "coverImage")
                m_coverImage = element as RxBitmap;
            else if (name == "radialfx2")
            {
                // Stays hidden until PerformSupportNodeAnimation scales it and makes it visible.
                m_radialfx2 = element as RxBitmap;
                m_radialfx2.visible = false;
            }
            else if (name == "quantityLabel")
            {
                m_quantityLabel = element as RxTextLabel;
                m_quantityLabel.visible = false;
            }
            else if (name == "quantityBackground")
            {
                m_quantityBackground = element as RxBitmap;
                m_quantityBackground.visible = false;
            }
            else if (name == "buyButton")
            {
                m_buyButton = element as RxButton;
                m_buyButton.visible = false;
            }
            else if (name == "decalSpecial")
            {
                m_decalSpecial = element as RxBitmap;
                m_decalSpecial.visible = false;
            }
            else if (name == "decalCircle")
            {
                m_decalCircle = element as RxBitmap;
                m_decalCircle.visible = false;
            }
            else if (name == "decalSquare")
            {
                m_decalSquare = element as RxBitmap;
                m_decalSquare.visible = false;
            }
            else if (name == "decalTriangle")
            {
                m_decalTriangle = element as RxBitmap;
                m_decalTriangle.visible = false;
            }
            else if (name == "decalCrescent")
            {
                m_decalCrescent = element as RxBitmap;
                m_decalCrescent.visible = false;
            }
            else if (name == "decalStar")
            {
                m_decalStar = element as RxBitmap;
                m_decalStar.visible = false;
            }
            else if (name == "burst1")
            {
                m_burst1 = element as RxBitmap;
                m_burst1.visible = false;
                // Bursts are left out of bounds so their rotation and scaling do not change the
                // slot's measured size.
                m_burst1.includeInBounds = false;
            }
            else if (name == "burst2")
            {
                m_burst2 = element as RxBitmap;
                m_burst2.visible = false;
                m_burst2.includeInBounds = false;
            }
            else if (name == "burst3")
            {
                m_burst3 = element as RxBitmap;
                m_burst3.visible = false;
                m_burst3.includeInBounds = false;
            }
            else if (name == "channelFx1")
            {
                m_channelFx1 = element;
                m_channelFx1.includeInBounds = false;
                // Channel effects start fully transparent; only the support animation pulses their
                // alpha.
                m_channelFx1.alpha = 0;
            }
            else if (name == "channelFx2")
            {
                m_channelFx2 = element;
                m_channelFx2.includeInBounds = false;
                m_channelFx2.alpha = 0;
            }
            else if (name == "channelFx3")
            {
                m_channelFx3 = element;
                m_channelFx3.includeInBounds = false;
                m_channelFx3.alpha = 0;
            }
            else if (name == "channelFx4")
            {
                m_channelFx4 = element;
                m_channelFx4.includeInBounds = false;
                m_channelFx4.alpha = 0;
            }
        }

        protected override void OnChildrenCreated(Boolean success)
        {
            base.OnChildrenCreated(success);

            // Uses the icon's skin size as the slot's measured size and saves its position before
            // any tween moves or scales it.
            if (success && m_icon != null)
            {
                m_measuredWidth = m_icon.width;
                m_measuredHeight = m_icon.height;
                m_iconX = m_icon.x;
                m_iconY = m_icon.y;
            }
        }

        public virtual void SetOriginalItem(RxItemRecord record)
        {
            m_originalItem = record;
        }

        /// <summary>
        /// When children are not yet created, the four arguments are packed in parameter order and
        /// the call replays later; price defaults to -1.
        /// </summary>
        public virtual void SetBuyButtonVisible(Boolean value, int price = -1, Delegate callback = null, object callbackParams = null)
        {
            if (m_childrenCreated)
            {
                if (m_buyButton != null)
                {
                    m_buyButton.visible = value;
                    m_buyButton.SetPriceValue(price);
                    m_buyButton.SetCallback(callback, null);
                }
            }
            else
                AddInternalInitCallback(new Action<Boolean, int, Delegate, object>(SetBuyButtonVisible), Array_fn.Array(new object[] { value, price, callback, callbackParams }));
        }

        /// <summary>
        /// Quantities go to the locale string as arguments, for example current 2 and required 5
        /// for the "label_enchanting_item_quantity" text; the background follows the label's
        /// visibility.
        /// </summary>
        public virtual void SetQuantityLabelVisible(Boolean value, int currentQuantity = -1, int requiredQuantity = -1)
        {
            if (m_childrenCreated)
            {
                if (m_quantityLabel != null)
                {
                    m_quantityLabel.visible = value;
                    
                    m_quantityLabel.SetLocaleId("label_enchanting_item_quantity", Array_fn.Array(new int[] { currentQuantity, requiredQuantity }));
                }

                if (m_quantityBackground != null)
                    m_quantityBackground.visible = value;
            }
            else
                AddInternalInitCallback(new Action<Boolean, int, int>(SetQuantityLabelVisible), Array_fn.Array(new object[] { value, currentQuantity, requiredQuantity }));
        }

        /// <summary>
        /// Tweens are killed only when the record differs; setting the same record again skips
        /// KillTweens but still restarts the animation below.
        /// </summary>
        public virtual void SetItemRecord(RxItemRecord itemRecord)
        {
            if (m_itemRecord != itemRecord)
                KillTweens();

            m_itemRecord = itemRecord;

            if (m_childrenCreated)
            {
                if (m_icon != null)
                {
                    if (itemRecord != null)
                    {
                        m_icon.visible = true;
                        // The icon URL comes from the record's base definition, not from the
                        // record itself.
                        m_icon.SetUrl(RxItemPackageAsset.GetInventoryImageUrl(itemRecord.GetBaseDefinition()));

                        // Primary slots get a looping pulse with rotating bursts, support slots a
                        // short flash with pulsing channel effects.
                        if (m_isPrimary)
                            StartPrimaryNodeAnimation();
                        else
                            PerformSupportNodeAnimation();
                    }
                    else
                        m_icon.visible = false;
                }
            }
            else
                AddInternalInitCallback(new Action<RxItemRecord>(SetItemRecord), Array_fn.Array(new object[] { itemRecord }));
        }

        public virtual RxItemRecord GetItemRecord()
        {
            return m_itemRecord;
        }

        // RxInventorySlot interface methods.
        public override void SetData(object data)
        {
            SetItemRecord(data as RxItemRecord);
        }

        public override object GetData()
        {
            return GetItemRecord();
        }

        public virtual Boolean IsActive()
        {
            return m_active;
        }

        /// <summary>
        /// nodeIndex staggers the burst effect across support slots. For nodeIndex 2 the burst
        /// jumps to scale 1.5 and autoAlpha 1 at 0.2 s, then from 0.8 s shrinks to 0, rotates to 30
        /// and fades over 0.6 s, finishing at 1.4 s.
        /// </summary>
        public virtual void SetActive(Boolean isActive, int nodeIndex = 0)
        {
            m_active = isActive;

            if (m_childrenCreated)
            {
                if (m_active)
                {
                    mouseEnabled = true;

                    // lighten the background for the support slots
                    if (!m_isPrimary && m_burst1 != null)
                    {
                        // A zero-length tween with a delay sets the start state at that delay
                        // instead of immediately.
                        Tween.to(m_burst1, 0, Object_fn.Object(new string[] { "delay", "scaleX", "scaleY", "autoAlpha" }, new object[] { 0.1 * nodeIndex, 1.5, 1.5, 1 }));

                        Tween.to(m_burst1, 0.6, Object_fn.Object(new string[] { "delay", "scaleX", "scaleY", "rotation", "autoAlpha", "ease" }, new object[] { 0.3 * nodeIndex + 0.2, 0, 0, 30, 0, new Func<double, double, double, double, double>(engine.tween.easing.Sine.easeOut) }));
                    }
                }
                else
                    mouseEnabled = false;

                // The cover follows activity whether or not the slot is primary.
                if (m_coverImage != null)
                    m_coverImage.visible = !m_active;
            }
            else
                AddInternalInitCallback(new Action<Boolean, int>(SetActive), Array_fn.Array(new object[] { isActive, nodeIndex }));
        }

        /// <summary>
        /// Only stores the flag, with no deferral and no visual change; the next SetItemRecord or
        /// PlayConfirmAnim uses it.
        /// </summary>
        public virtual void SetPrimaryNode(Boolean value)
        {
            m_isPrimary = value;
        }

        /// <summary>
        /// At most one decal ends up visible, the one whose shape constant equals shapeName; an
        /// unknown name hides them all, and the special decal is always hidden here.
        /// </summary>
        public virtual void SetShape(String shapeName)
        {
            m_slotShape = shapeName;

            if (m_childrenCreated)
            {
				if (m_decalCircle != null)
                    m_decalCircle.visible = shapeName == RxSocketShape.SOCKET_SHAPE_CIRCLE;

				if (m_decalSquare != null)
                    m_decalSquare.visible = shapeName == RxSocketShape.SOCKET_SHAPE_SQUARE;

				if (m_decalTriangle != null)
                    m_decalTriangle.visible = shapeName == RxSocketShape.SOCKET_SHAPE_TRIANGLE;

				if (m_decalCrescent != null)
                    m_decalCrescent.visible = shapeName == RxSocketShape.SOCKET_SHAPE_CRESCENT;

				if (m_decalStar != null)
                    m_decalStar.visible = shapeName == RxSocketShape.SOCKET_SHAPE_STAR;

				if (m_decalSpecial != null)
                    m_decalSpecial.visible = false;
            }
            else
                AddInternalInitCallback(new Action<String>(SetShape), Array_fn.Array(new object[] { shapeName }));
        }

        public virtual String GetShape()
        {
            return m_slotShape;
        }

        //#####################
        // Animations
        //#####################

        private void KillTweens()
        {
            // Passing true here and false to killTweensOf below are the tween library's flags as
            // they stand; afterwards the bursts and channel effects return to the hidden,
            // transparent state set in OnSkinPartAdded.
            Tween.killChildTweensOf(this, true);

            if (m_burst1 != null)
                m_burst1.visible = false;

            if (m_burst2 != null)
                m_burst2.visible = false;

            if (m_burst3 != null)
                m_burst3.visible = false;

            if (m_channelFx1 != null)
            {
                Tween.killTweensOf(m_channelFx1, false);
                m_channelFx1.alpha = 0;
            }

            if (m_channelFx2 != null)
            {
                Tween.killTweensOf(m_channelFx2, false);
                m_channelFx2.alpha = 0;
            }

            if (m_channelFx3 != null)
            {
                Tween.killTweensOf(m_channelFx3, false);
                m_channelFx3.alpha = 0;
            }

            if (m_channelFx4 != null)
            {
                Tween.killTweensOf(m_channelFx4, false);
                m_channelFx4.alpha = 0;
            }
        }

        /// <summary>
        /// Puts the icon back to its skin state using the position saved in OnChildrenCreated,
        /// undoing scale, alpha and the color matrices left by brightness tweens.
        /// </summary>
        private void ResetSlot()
        {
            if (m_icon != null)
            {
                m_icon.scaleX = 1;
                m_icon.scaleY = 1;
                m_icon.x = m_iconX;
                m_icon.y = m_iconY;
                m_icon.alpha = 1;
                m_icon.RemoveTweenColorMatrices();
            }

            ResetBurstImage(m_burst1);
            ResetBurstImage(m_burst2);
            ResetBurstImage(m_burst3);
        }

        private void ResetBurstImage(RxBitmap image)
        {
            if (image != null)
            {
                image.scaleX = 1;
                image.scaleY = 1;
                image.RemoveTweenColorMatrices();
            }
        }

        /// <summary>
        /// Fades the icon to alpha 1 over 0.55 s, then from 0.55 s pulses its scale between 1 and
        /// 1.12 every 2 s with no end (yoyo, repeat -1).
        /// </summary>
        private void StartPrimaryNodeAnimation()
        {
            ResetSlot();

            if (m_icon != null)
            {
                m_icon.scaleX = 1;
                m_icon.scaleY = 1;

                Tween.to(m_icon, 0.55, Object_fn.Object(new string[] { "alpha", "ease" }, new object[] { 1, new Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeOut) }));
                Tween.to(m_icon, 2, Object_fn.Object(new string[] { "delay", "scaleX", "scaleY", "yoyo", "repeat", "ease" }, new object[] { 0.55, 1.12, 1.12, true, -1, new Func<double, double, double, double, double>(engine.tween.easing.Sine.easeInOut) }));
            }

            // The three bursts spin forever at different rates, 360 degrees in 20 s, -360 in 30 s
            // and 360 in 60 s, so their overlap keeps changing.
            if (m_burst1 != null)
                Tween.fromTo(m_burst1, 20, Object_fn.Object(new string[] { "rotation", "autoAlpha" }, new object[] { 0, 1 }), Object_fn.Object(new string[] { "rotation", "repeat", "ease" }, new object[] { 360, -1, new Func<double, double, double, double, double>(engine.tween.easing.Linear.easeNone) }));

            if (m_burst2 != null)
                Tween.fromTo(m_burst2, 30, Object_fn.Object(new string[] { "rotation", "autoAlpha" }, new object[] { 0, 1 }), Object_fn.Object(new string[] { "rotation", "repeat", "ease" }, new object[] { -360, -1, new Func<double, double, double, double, double>(engine.tween.easing.Linear.easeNone) }));

            if (m_burst3 != null)
                Tween.fromTo(m_burst3, 60, Object_fn.Object(new string[] { "rotation", "autoAlpha" }, new object[] { 0, 1 }), Object_fn.Object(new string[] { "rotation", "repeat", "ease" }, new object[] { 360, -1, new Func<double, double, double, double, double>(engine.tween.easing.Linear.easeNone) }));
        }

        /// <summary>
        /// The icon, m_radialfx2 and the four channel effects are used without null checks here, so
        /// a support slot's skin has to supply them.
        /// </summary>
        private void PerformSupportNodeAnimation()
        {
            ResetSlot();

            m_icon.scaleX = 1;
            m_icon.scaleY = 1;

            // The icon flashes to brightness and contrast 3 over 0.3 s, then after a 0.3 s delay
            // eases back to 1 over 0.55 s, finishing at 0.85 s.
            Tween.to(m_icon, 0.3, Object_fn.Object(new string[] { "colorMatrixFilter", "alpha", "scaleX", "scaleY", "ease" }, new object[] { Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 3, 3 }), 1, 1, 1, new Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeOut) }));
            Tween.to(m_icon, 0.55, Object_fn.Object(new string[] { "delay", "colorMatrixFilter", "scaleX", "scaleY", "ease" }, new object[] { 0.3, Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1, 1 }), 1, 1, new Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeOut) }));

            // The first burst flashes with the icon and has faded to alpha 0 by 0.85 s.
            Tween.to(m_burst1, 0.3, Object_fn.Object(new string[] { "colorMatrixFilter", "alpha" }, new object[] { Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 3, 3 }), 1 }));
            Tween.to(m_burst1, 0.55, Object_fn.Object(new string[] { "delay", "colorMatrixFilter", "alpha" }, new object[] { 0.3, Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1, 3 }), 0 }));

            // The glow starts enlarged and transparent, then pulses alpha between 0 and 1 every
            // 0.5 s until its tweens are killed.
            m_radialfx2.scaleX = 1.3;
            m_radialfx2.scaleY = 1.3;
            m_radialfx2.alpha = 0;
            m_radialfx2.visible = true;
            Tween.to(m_radialfx2, 0.5, Object_fn.Object(new string[] { "alpha", "repeat", "yoyo", "ease" }, new object[] { 1, -1, true, new Func<double, double, double, double, double>(engine.tween.easing.Linear.easeInOut) }));

            // Each channel effect blinks with its own period and delay (0.1 s and 0.3 s from 0.05
            // s, 0.4 s from 0.8 s and 0.3 s); the last two are turned 180 degrees first.
            m_channelFx1.alpha = 0;
            Tween.to(m_channelFx1, 0.1, Object_fn.Object(new string[] { "delay", "alpha", "yoyo", "repeat", "ease" }, new object[] { 0.05, 1, true, -1, new Func<double, double, double, double, double>(engine.tween.easing.Bounce.easeOut) }));

            m_channelFx2.alpha = 0;
            Tween.to(m_channelFx2, 0.3, Object_fn.Object(new string[] { "delay", "alpha", "yoyo", "repeat", "ease" }, new object[] { 0.05, 1, true, -1, new Func<double, double, double, double, double>(engine.tween.easing.Bounce.easeOut) }));

            m_channelFx3.alpha = 0;
            m_channelFx3.rotation = 180;
            Tween.to(m_channelFx3, 0.4, Object_fn.Object(new string[] { "delay", "alpha", "yoyo", "repeat" }, new object[] { 0.8, 1, true, -1 }));

            m_channelFx4.alpha = 0;
            m_channelFx4.rotation = 180;
            Tween.to(m_channelFx4, 0.4, Object_fn.Object(new string[] { "delay", "alpha", "yoyo", "repeat", "ease" }, new object[] { 0.3, 1, true, -1, new Func<double, double, double, double, double>(engine.tween.easing.Bounce.easeOut) }));
        }


        /** RxUI3DElement Interface **/

        protected override void OnAddedToStage()
        {
            // Paired with the unregister in OnRemovedFromStage so drops only reach slots that are
            // on stage.
            base.OnAddedToStage();

            Rx3DDragManager.RegisterDragTargetForType(this, "inventory");
        }

        protected override void OnRemovedFromStage()
        {
            base.OnRemovedFromStage();

            Rx3DDragManager.UnregisterDragTargetForType(this, "inventory");

            // Removal stops the looping effects, and the icon's own tweens are killed as well so
            // its endless pulse does not keep running off stage.
            KillTweens();

            if (m_icon != null)
                Tween.killTweensOf(m_icon, false);
        }

        public override Boolean AcceptDrop(String type, object dragData, engine.core.RxMouseEvent @event)
        {
            // Drops are refused while the slot is inactive and for any drag type other than
            // "inventory".
            return m_active && type == "inventory";
        }

        /// <summary>
        /// Timeline: the channel effects fade out from 0.8 s to 1.1 s, and the icon's pulse is
        /// killed so it can flare to scale 1.5 and brightness 3 over 0.8 s; any callback fires at
        /// 1.8 s.
        /// </summary>
        public virtual void PlayConfirmAnim(double targetX = 0, double targetY = 0, Delegate callback = null)
        {
            FadeChannelFX(m_channelFx1, 0.8);
            FadeChannelFX(m_channelFx2, 0.8);
            FadeChannelFX(m_channelFx3, 0.8);
            FadeChannelFX(m_channelFx4, 0.8);

            Tween.killTweensOf(m_icon, false);
            Tween.to(m_icon, 0.8, Object_fn.Object(new string[] { "colorMatrixFilter", "scaleX", "scaleY", "ease" }, new object[] { Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 3, 3 }), 1.5, 1.5, new Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeOut) }));

            if (callback != null)
                Tween.delayedCall(1.8, callback);

            // primary node - bursts brighten
            if (m_isPrimary)
            {
                // One parameter object is shared by all three burst tweens, so they brighten in
                // step over 0.5 s.
                object tweenStateParams = Object_fn.Object(new string[] { "colorMatrixFilter", "ease" }, new object[] { Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 3, 3 }), new Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeIn) });
                double tweenDuration = 0.5;
                if (m_burst1 != null)
                    Tween.to(m_burst1, tweenDuration, tweenStateParams);

                if (m_burst2 != null)
                    Tween.to(m_burst2, tweenDuration, tweenStateParams);

                if (m_burst3 != null)
                    Tween.to(m_burst3, tweenDuration, tweenStateParams);
            }
            // support node - local icon shrinks and fades
            else
            {
                // Shrinks to 0.1 and fades out from 1.0 s to 1.7 s, so the support icon has gone
                // before the 1.8 s callback.
                Tween.to(m_icon, 0.7, Object_fn.Object(new string[] { "delay", "scaleX", "scaleY", "alpha", "ease" }, new object[] { 1.0, 0.1, 0.1, 0, new Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeIn) }));

                // kill off any radial fx for this support node as we want the fx on the primary node to finish up
                if (m_radialfx2 != null)
                    Tween.killTweensOf(m_radialfx2, true);
            }
        }

        /// <summary>
        /// Kills the looping yoyo alpha tween first; otherwise it would keep overriding the fade to
        /// 0.
        /// </summary>
        private void FadeChannelFX(RxUI3DElement fx, double delay)
        {
            if (fx != null)
            {
                Tween.killTweensOf(fx, false);
                Tween.to(fx, 0.3, Object_fn.Object(new string[] { "delay", "alpha" }, new object[] { delay, 0 }));
            }
        }

        /// <summary>
        /// Waits 1.5 s, then OnAnimationComplete clears the icon's color matrices and runs the
        /// callback.
        /// </summary>
        public virtual void PlayActionCompleteAnim(Delegate callback = null)
        {
            Tween.delayedCall(1.5, new Action<Delegate>(OnAnimationComplete), Array_fn.Array(new Delegate[] { callback }));
        }

        private void OnAnimationComplete(Delegate callback)
        {
            if (m_icon != null)
            {
                m_icon.RemoveTweenColorMatrices();
            }

            // DynamicInvoke is called with no arguments, so the callback must take no parameters.
            if (callback != null)
                callback.DynamicInvoke();
        }


        public virtual void SetComparisonData(RxItemRecord itemRecord)
        {
            m_comparisonData = itemRecord;
        }

        public virtual void SetPrimaryTooltipHeader(String header)
        {
            m_primaryTooltipHeader = header;
        }

        public virtual void SetComparisonTooltipHeader(String header)
        {
            m_comparisonTooltipHeader = header;
        }

		/// <summary>
		/// Rolling over shows the tooltips first and then sets the mouse-over state.
		/// </summary>
		public override void OnMouseRollOver(RxUI3DElement lastObject)
		{
			ShowTooltip();

            SetMouseOver(true);
		}

		/// <summary>
		/// Nothing is shown while a drag is in progress. The inherited m_tooltip points at the item
		/// tooltip, which is anchored to the slot's right; the comparison tooltip is anchored to
		/// the right of the item tooltip, so the two sit side by side. Each one shows only when its
		/// record is non-null and hides otherwise.
		/// </summary>
		public override void ShowTooltip()
		{
			if (Rx3DDragManager.IsDragging())
				return;

			if (m_equipmentTooltip == null)
			{
				m_equipmentTooltip = new RxEquipmentTooltip(null, null, false);
				addChild(m_equipmentTooltip);
			}
			m_equipmentTooltip.SetHeaderLabelId(m_primaryTooltipHeader);

			if (m_comparisonTooltip == null)
			{
				m_comparisonTooltip = new RxEquipmentTooltip(null, null, false);
				addChild(m_comparisonTooltip);
			}
			m_comparisonTooltip.SetHeaderLabelId(m_comparisonTooltipHeader);

			m_tooltip = m_equipmentTooltip;
			if (m_itemRecord != null)
			{
                m_equipmentTooltip.AnchorToUIElement(this, "right");
				m_equipmentTooltip.SetData(m_itemRecord);
                m_equipmentTooltip.SetHero(null);

				m_equipmentTooltip.Show();
			}
			else
				m_equipmentTooltip.Hide();

			if (m_comparisonData != null)
			{
				m_comparisonTooltip.AnchorToUIElement(m_equipmentTooltip, "right");
				m_comparisonTooltip.SetData(m_comparisonData);
                m_comparisonTooltip.SetHero(null);
				m_comparisonTooltip.Show();
			}
			else
				m_comparisonTooltip.Hide();
		}

		/// <summary>
		/// Does nothing for tooltips that have not been created yet.
		/// </summary>
		public override void HideTooltip()
		{
			if (m_equipmentTooltip != null)
				m_equipmentTooltip.Hide();

			if (m_comparisonTooltip != null)
				m_comparisonTooltip.Hide();
		}
    }
}
