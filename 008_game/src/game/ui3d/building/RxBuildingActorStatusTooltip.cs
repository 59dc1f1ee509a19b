/*
 * Shows a status badge above one building actor. While the building upgrades, the badge has a
 * progress bar, an icon and a remaining-time label. When storage or the building is full, it shows
 * a full icon and background. When output is ready or the building needs attention, it shows a
 * collect icon whose image depends on the kind of building. Skin parts are captured by name as the
 * layout loads. Once the children exist, the declared bounding rectangle sets the size, the
 * spinners start turning and the badge anchors to the actor. While on stage it sits in the update
 * queue, and each Update recomputes every visibility from the actor's current state.
 */
using game.actor;
using game.building;
using game.ui3d.controls;
using game.ui3d.core;
using game.battlepets;
using game.scene;
using engine.core;
using engine.tween;
using engine.tween.easing;
using game.ui;
using engine.localization;
using flash.events;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using System;
namespace game.ui3d.building
{
	public class RxBuildingActorStatusTooltip : RxBuildingActorTooltip
	{
		private RxUI3DElement m_collectBG;

		private RxUI3DElement m_fullBG;

		private RxUI3DElement m_clawBG;

		private RxBitmap m_upgradingIcon;

		private RxBitmap m_fullIcon;

		private RxProgressBar m_upgradingProgressBar;

		private RxTextLabel m_durationLabel;

		private RxBitmap m_collectIcon;

		private RxBitmap m_collectSpinner;

		private RxUI3DElement m_issueBG;

		private RxBitmap m_clawSpinner;

		private RxUI3DElement m_xflSpecifiedBounds;

		/// <summary>
		/// The base receives the layout file and symbol names. mouseChildren is turned on so clicks
		/// can reach the collect and full icons.
		/// </summary>
		public RxBuildingActorStatusTooltip(RxBuildingActor buildingActor) : base(buildingActor, "building_dialog", "buildingActorTooltip", false)
		{
			mouseChildren = true;
		}

		/// <summary>
		/// Called once per named layout part. The name must match exactly, and the element is kept
		/// in a typed field; a failed cast or an absent part leaves that field null. Unknown names
		/// are ignored, and every later use of these fields checks for null.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			bool isLabelField = name == "labelField";
			if (isLabelField)
			{
				m_durationLabel = (((object)element) as RxTextLabel);
			}
			else
			{
				bool isFullIcon = name == "fullIcon";
				if (isFullIcon)
				{
					m_fullIcon = (((object)element) as RxBitmap);
				}
				else
				{
					bool isUpgradingMeter = name == "upgradingMeter";
					if (isUpgradingMeter)
					{
						m_upgradingProgressBar = (((object)element) as RxProgressBar);
					}
					else
					{
						bool isCollectIcon = name == "collectIcon";
						if (isCollectIcon)
						{
							m_collectIcon = (((object)element) as RxBitmap);
						}
						else
						{
							bool isUpgradingIcon = name == "upgradingIcon";
							if (isUpgradingIcon)
							{
								m_upgradingIcon = (((object)element) as RxBitmap);
							}
							else
							{
								bool isFullBackground = name == "fullBG";
								if (isFullBackground)
								{
									m_fullBG = element;
								}
								else
								{
									bool isCollectBackground = name == "collectBG";
									if (isCollectBackground)
									{
										m_collectBG = element;
									}
									else
									{
										bool isBoundingRect = name == "boundingRect";
										if (isBoundingRect)
										{
											m_xflSpecifiedBounds = element;
										}
										else
										{
											bool isCollectSpinner = name == "collectSpinner";
											if (isCollectSpinner)
											{
												m_collectSpinner = (((object)element) as RxBitmap);
											}
											else
											{
												bool isIssueBackground = name == "issueBG";
												if (isIssueBackground)
												{
													m_issueBG = element;
												}
												else
												{
													bool isClawBackground = name == "clawBG";
													if (isClawBackground)
													{
														m_clawBG = element;
														// The claw background starts hidden, and Update
														// shows it only in the refinery excess-claw case.
														m_clawBG.visible = false;
													}
													else
													{
														bool isClawSpinner = name == "clawSpinner";
														if (isClawSpinner)
														{
															m_clawSpinner = (((object)element) as RxBitmap);
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// When creation failed, only the base handling runs and the badge keeps its default size
		/// and position.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				bool hasBounds = m_xflSpecifiedBounds != null;
				if (hasBounds)
				{
					// The boundingRect part only carries a size. Its width and height become the
					// badge's own, and then it is detached and dropped so it never renders or
					// takes clicks.
					m_width = m_xflSpecifiedBounds.width;
					m_height = m_xflSpecifiedBounds.height;
					m_xflSpecifiedBounds.removeFromParent();
					m_xflSpecifiedBounds = null;
				}
				bool hasCollectSpinner = m_collectSpinner != null;
				if (hasCollectSpinner)
				{
					AnimateSpinner(m_collectSpinner);
				}
				bool hasCollectIcon = m_collectIcon != null;
				if (hasCollectIcon)
				{
					// This makes the icons hit-testable. The click handlers themselves are
					// attached later in InitializeChildMouseListeners.
					m_collectIcon.mouseEnabled = true;
					m_collectIcon.mouseChildren = true;
				}
				bool hasFullIcon = m_fullIcon != null;
				if (hasFullIcon)
				{
					m_fullIcon.mouseEnabled = true;
					m_fullIcon.mouseChildren = true;
				}
				bool hasClawSpinner = m_clawSpinner != null;
				if (hasClawSpinner)
				{
					AnimateSpinner(m_clawSpinner);
				}
				AnchorToActor(m_buildingActor, "top", null, false);
			}
		}

		/// <summary>
		/// Turns the bitmap through 360 degrees over 1.0 seconds with linear easing. The repeat
		/// value of -1 is passed so the spin keeps looping until OnRemovedFromStage kills the child
		/// tweens.
		/// </summary>
		private void AnimateSpinner(RxBitmap spinner)
		{
			string[] keys = new string[] { "repeat", "rotation", "ease" };
			object[] values = new object[] { -1, 360, new Func<double, double, double, double, double>(Linear.easeNone) };
			// Object_fn.Object pairs the two arrays by index, so keys and values must stay in the
			// same order.
			Tween.to(spinner, 1.0, Object_fn.Object(keys, values));
		}

		/// <summary>
		/// The icons may not exist yet when the badge reaches the stage. In that case, listener
		/// setup is queued as an init callback instead of running now, so the listeners always
		/// attach to created icons.
		/// </summary>
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			AddToUpdateQueue();
			bool childrenCreated = m_childrenCreated;
			if (childrenCreated)
			{
				InitializeChildMouseListeners();
			}
			else
			{
				AddInternalInitCallback(new Action(InitializeChildMouseListeners), null);
			}
		}

		protected virtual void InitializeChildMouseListeners()
		{
			bool hasFullIcon = m_fullIcon != null;
			if (hasFullIcon)
			{
				// Both icons route to the same collect handler. The final arguments register a
				// non-capturing listener with weak reference.
				m_fullIcon.addEventListener("click", new Action<Event>(OnCollectClicked), false, 0, true);
			}
			bool hasCollectIcon = m_collectIcon != null;
			if (hasCollectIcon)
			{
				m_collectIcon.addEventListener("click", new Action<Event>(OnCollectClicked), false, 0, true);
			}
		}

		/// <summary>
		/// This undoes OnAddedToStage: it drops the click listeners, stops the spinner tweens and
		/// leaves the update queue before the base teardown runs.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			bool hasFullIcon = m_fullIcon != null;
			if (hasFullIcon)
			{
				m_fullIcon.removeEventListener("click", new Action<Event>(OnCollectClicked), false);
			}
			bool hasCollectIcon = m_collectIcon != null;
			if (hasCollectIcon)
			{
				m_collectIcon.removeEventListener("click", new Action<Event>(OnCollectClicked), false);
			}
			Tween.killChildTweensOf(this, true);
			RemoveFromUpdateQueue();
			base.OnRemovedFromStage();
		}

		/// <summary>
		/// The shared click handling runs first. With no actor, nothing is collected.
		/// </summary>
		protected virtual void OnCollectClicked(Event @event)
		{
			base.OnMouseClick();
			bool hasBuildingActor = m_buildingActor != null;
			if (hasBuildingActor)
			{
				m_buildingActor.CollectBuildingActor();
			}
		}

		/// <summary>
		/// Nothing changes until the children exist. After that, the badge is hidden whenever the
		/// actor is null.
		/// </summary>
		public override void Update(double deltaTime)
		{
			base.Update(deltaTime);
			bool childrenCreated = m_childrenCreated;
			if (childrenCreated)
			{
				visible = (m_buildingActor != null);
				bool actorMissing = m_buildingActor == null;
				if (!actorMissing)
				{
					// needsAttention stays false when the layout has no issueBG part. That also
					// suppresses every make icon and the claw case below.
					bool needsAttention = false;
					bool hasIssueBackground = m_issueBG != null;
					if (hasIssueBackground)
					{
						// The building needs attention when storage is full, a scroll library
						// or refinery has nothing pending, or a currency building's group is free
						// to start work.
						needsAttention = (m_buildingActor.IsStorageFull() || (m_buildingActor.GetBuilding() != null && m_buildingActor.GetBuilding() is RxScrollLibraryBuilding && !(m_buildingActor.GetBuilding() as RxScrollLibraryBuilding).IsPendingResources()) || (m_buildingActor.GetBuilding() != null && m_buildingActor.GetBuilding() is RxRefineryBuilding && !(m_buildingActor.GetBuilding() as RxRefineryBuilding).IsPendingResources()) || (m_buildingActor.GetBuilding() != null && m_buildingActor.GetBuilding() is RxCurrencyBuilding && RxBuildingGroupUtils.IsGroupAvailable(m_buildingActor.GetBuilding())));
						m_issueBG.visible = needsAttention;
					}
					bool isUpgrading = m_buildingActor.IsUpgrading();
					bool autoCollects = m_buildingActor.GetBuilding() != null && m_buildingActor.GetBuilding().IsAutoCollectOnInteract();
					bool hasDurationLabel = m_durationLabel != null;
					if (hasDurationLabel)
					{
						m_durationLabel.visible = isUpgrading;
					}
					bool hasUpgradingIcon = m_upgradingIcon != null;
					if (hasUpgradingIcon)
					{
						m_upgradingIcon.visible = isUpgrading;
					}
					bool hasUpgradingProgressBar = m_upgradingProgressBar != null;
					if (hasUpgradingProgressBar)
					{
						m_upgradingProgressBar.visible = isUpgrading;
						// Progress is the fraction of upgrade time passed. For example, 30 of 120
						// seconds gives 0.25.
						m_upgradingProgressBar.value = m_buildingActor.GetUpgradeTimePassed() / m_buildingActor.GetTotalUpgradeTime();
					}
					if (isUpgrading)
					{
						// The remaining seconds are truncated to an int before formatting with
						// preset 11.
						m_durationLabel.SetText(RxLocalizedDate.SecondsFormattedWithPreset(PSConverter.ToInt(m_buildingActor.GetUpgradeTimeRemaining()), 11));
					}
					// Readiness alone only shows the collect icon for buildings that auto-collect
					// on interact.
					bool readyToCollect = autoCollects && m_buildingActor.IsReadyToCollect();
					// Full means either the shared storage or the building itself.
					bool isFull = m_buildingActor.IsStorageFull() || m_buildingActor.IsBuildingFull();
					bool showsClawBadge = false;
					bool hasCollectIcon = m_collectIcon != null;
					if (hasCollectIcon)
					{
						// The icon shows when output is ready, or when the building needs
						// attention and nothing is full. For example, a refinery with excess claws
						// but full storage gets no collect icon.
						m_collectIcon.visible = (readyToCollect || (needsAttention && !isFull));
						bool hasBuilding = m_buildingActor.GetBuilding() != null;
						if (hasBuilding)
						{
							RxBuilding building = m_buildingActor.GetBuilding();
							bool isCurrencyBuilding = building is RxCurrencyBuilding;
							if (isCurrencyBuilding)
							{
								// A currency building needing attention shows the make icon from
								// the launch parameters. Otherwise it shows the group's ready
								// item.
								if (needsAttention)
								{
									m_collectIcon.SetUrl(RxLaunchParameters.GetString("buildingCurrencyMakeIcon"), true);
								}
								else
								{
									m_collectIcon.SetUrl(RxBuildingGroupUtils.GetReadyItem(m_buildingActor.GetBuilding()), false);
								}
							}
							else
							{
								bool isScrollLibrary = building is RxScrollLibraryBuilding;
								if (isScrollLibrary)
								{
									if (needsAttention)
									{
										m_collectIcon.SetUrl(RxLaunchParameters.GetString("buildingScrollLibraryMakeIcon"), true);
									}
									else
									{
										// When a scroll library needs no attention, the badge
										// shows the inventory image of the scroll item it
										// generates.
										m_collectIcon.SetUrl(RxItemPackageAsset.GetInventoryImageUrl(RxScrollLibraryBuilding.s_scrollLibraryItemGenerated, true, 3u, false), false);
									}
								}
								else
								{
									bool isRefinery = building is RxRefineryBuilding;
									if (isRefinery)
									{
										if (needsAttention)
										{
											// Excess claws win over dragon dust. The claw badge
											// replaces the issue background, and showsClawBadge then keeps
											// the collect background hidden.
											bool hasExcessClaws = RxBattlePetsManager.instance.GetExcessiveClaws().length > 0u;
											// Excess claws are checked across all battle pets, not
											// just for this refinery.
											if (hasExcessClaws)
											{
												m_collectIcon.SetUrl(RxLaunchParameters.GetString("buildingRefineryClawIcon"), true);
												showsClawBadge = true;
												m_issueBG.visible = false;
											}
											else
											{
												bool hasDragonDust = (m_buildingActor.GetBuilding() as RxRefineryBuilding).HasAnyDragonDust();
												if (hasDragonDust)
												{
													m_collectIcon.SetUrl(RxLaunchParameters.GetString("buildingRefineryMakeIcon"), true);
												}
												else
												{
													// With no excess claws and no dragon dust there is
													// nothing to start, so both the issue background and
													// the collect icon are hidden even though
													// needsAttention is true.
													m_issueBG.visible = false;
													m_collectIcon.visible = false;
												}
											}
										}
										else
										{
											m_collectIcon.SetUrl(RxBuildingGroupUtils.GetReadyItem(m_buildingActor.GetBuilding()), false);
										}
										bool hasClawBackground = m_clawBG != null;
										if (hasClawBackground)
										{
											// The claw background appears only in the claw case,
											// and only while nothing is ready and nothing is full.
											m_clawBG.visible = (showsClawBadge && !readyToCollect && !isFull);
										}
									}
									else
									{
										// Other buildings get an icon only if they generate
										// collectible resources. A fishery uses a fixed icon from
										// the launch parameters, and the rest use the image of the
										// item they generate.
										bool generatesResources = building.CanGenerateCollectibleResources();
										if (generatesResources)
										{
											bool isFishery = building.GetBuildingType() == "fishery";
											if (isFishery)
											{
												m_collectIcon.SetUrl(RxLaunchParameters.GetString("buildingFisheryCollectIcon"), true);
											}
											else
											{
												m_collectIcon.SetUrl(RxItemPackageAsset.GetInventoryImageUrl(m_buildingActor.GetBuilding().GetItemGenerated(), true, 3u, false), false);
											}
										}
									}
								}
							}
						}
					}
					bool hasFullBackground = m_fullBG != null;
					if (hasFullBackground)
					{
						// The full background gives way to the attention state, so it shows only
						// when the building is full and needs no attention.
						m_fullBG.visible = (isFull && !needsAttention);
					}
					bool hasCollectBackground = m_collectBG != null;
					if (hasCollectBackground)
					{
						// The collect background appears only in the plain ready state: ready, not
						// full, no attention needed and no claw badge.
						m_collectBG.visible = (readyToCollect && !isFull && !needsAttention && !showsClawBadge);
					}
					bool hasFullIcon = m_fullIcon != null;
					if (hasFullIcon)
					{
						// This uses IsReadyToCollect directly, not the auto-collect-gated
						// readyToCollect. So a full building with output ready hides the full icon
						// even if it does not auto-collect.
						m_fullIcon.visible = (isFull && !m_buildingActor.IsReadyToCollect());
					}
				}
			}
		}
	}
}
