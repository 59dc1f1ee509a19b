/*
 * Tracks which vanity skin each player wears and which skins the local player has unlocked, using
 * status messages from the transaction server. Incoming statuses and preview changes both pass
 * through one handler. That handler first loads the skin's base model when a skin name is present,
 * then stores the status in a vector indexed by player index and tells the matching hero to
 * refresh. The query methods read that vector, and a local preview name overrides the stored skin
 * for the local player only. Until AddTransactionServerListeners has run and a status has arrived,
 * queries fall back to null, false or zero.
 */
using _root;
using engine.asset;
using game.actor;
using game.asset;
using game.graphics;
using game.messages.simulation;
using game.network;
using game.scene;

namespace game.vanityskin
{
    public class RxVanitySkinManager : Object
    {
        /// <summary>
        /// Holds the latest status per player index. Slots may be null for players with no status
        /// yet, and every reader here checks for that.
        /// </summary>
        private static Vector<RxSimulation_PlayerVanitySkinStatus> s_statusMessages = new Vector<RxSimulation_PlayerVanitySkinStatus>();
        /// <summary>
        /// Shown only for the local player while set; null leaves the stored status in charge.
        /// </summary>
        private static string s_previewVanitySkinName = null;
        /// <summary>
        /// Built on the first AddTransactionServerListeners call and reused afterwards, so repeated
        /// calls register the same delegate object.
        /// </summary>
        private static System.Action<RxSimulation_PlayerVanitySkinStatus> s_statusMessageHandler;

        public RxVanitySkinManager()
        {
        }

        public static void AddTransactionServerListeners()
        {
            RxTransactionServer transactionServer = RxTransactionServer.instance;

            const uint messageId = 25600;
            if (s_statusMessageHandler == null)
            {
                s_statusMessageHandler = OnPlayerVanitySkinStatusMessage;
            }
            transactionServer.AddListener(messageId, s_statusMessageHandler);
        }

        /// <summary>
        /// Maps the active skin name to a model through the item table's model_base column; no
        /// lookup happens when no skin is active.
        /// </summary>
        public static string GetActiveVanitySkinModel(int playerIndex)
        {
            string vanitySkinItemId = GetActiveVanitySkinItemId(playerIndex);
            return vanitySkinItemId == null
                ? null
                : RxGlobalAssets.s_itemCSV.GetMappedString("model_base", vanitySkinItemId);
        }

        /// <summary>
        /// The preview wins only when a local hero exists with the requested index. For example,
        /// with a preview set and the local hero at index 0, a query for index 2 ignores the
        /// preview and uses player 2's stored status.
        /// </summary>
        public static string GetActiveVanitySkinItemId(int playerIndex)
        {
            string vanitySkinName = null;

            if (s_previewVanitySkinName != null)
            {
                RxHeroLocal localHero = RxHeroLocal.FindPlayer();
                if (localHero != null && localHero.GetPlayerIndex() == playerIndex)
                {
                    vanitySkinName = s_previewVanitySkinName;
                }
            }

            // The stored name is used only when the index lies inside the vector, the slot holds a
            // message and its name is non-empty, so an empty name comes back as null.
            if (vanitySkinName == null &&
                0.0 <= playerIndex &&
                playerIndex < uint.MaxValue &&
                playerIndex < (long)(ulong)s_statusMessages.length &&
                s_statusMessages[playerIndex] != null &&
                s_statusMessages[playerIndex].currentVanitySkinName != null &&
                String.get_length(s_statusMessages[playerIndex].currentVanitySkinName) > 0)
            {
                vanitySkinName = s_statusMessages[playerIndex].currentVanitySkinName;
            }

            return vanitySkinName;
        }

        /// <summary>
        /// Null counts as unlocked, which lets a swap request for null through. Otherwise the name
        /// must appear in the local player's stored unlocked list; with no local hero or no stored
        /// status the answer is false.
        /// </summary>
        public static bool IsVanitySkinUnlocked(string vanitySkinName)
        {
            if (vanitySkinName == null)
            {
                return true;
            }

            RxHeroLocal localHero = RxHeroLocal.FindPlayer();
            int localPlayerIndex = localHero == null ? -1 : localHero.GetPlayerIndex();
            if (0.0 <= localPlayerIndex &&
                localPlayerIndex < uint.MaxValue &&
                localPlayerIndex < (long)(ulong)s_statusMessages.length &&
                s_statusMessages[localPlayerIndex] != null)
            {
                RxSimulation_PlayerVanitySkinStatus msg = s_statusMessages[localPlayerIndex];
                for (int i = 0; i < (long)(ulong)msg.unlockedVanitySkinNames.length; i++)
                {
                    if (vanitySkinName == msg.unlockedVanitySkinNames[i])
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static int GetNumVanitySkinsUnlocked()
        {
            RxHeroLocal localHero = RxHeroLocal.FindPlayer();
            int localPlayerIndex = localHero == null ? -1 : localHero.GetPlayerIndex();
            if (0.0 <= localPlayerIndex &&
                localPlayerIndex < uint.MaxValue &&
                localPlayerIndex < (long)(ulong)s_statusMessages.length &&
                s_statusMessages[localPlayerIndex] != null)
            {
                RxSimulation_PlayerVanitySkinStatus msg = s_statusMessages[localPlayerIndex];
                return ((int)(msg.unlockedVanitySkinNames.length));
            }
            return 0;
        }

        /// <summary>
        /// Returns the unlocked-name vector held by the local player's stored status, or null when
        /// there is none, so callers must check for null.
        /// </summary>
        public static Vector<string> GetUnlockedVanitySkins()
        {
            RxHeroLocal localHero = RxHeroLocal.FindPlayer();
            int localPlayerIndex = localHero == null ? -1 : localHero.GetPlayerIndex();
            if (0.0 <= localPlayerIndex &&
                localPlayerIndex < uint.MaxValue &&
                localPlayerIndex < (long)(ulong)s_statusMessages.length &&
                s_statusMessages[localPlayerIndex] != null)
            {
                RxSimulation_PlayerVanitySkinStatus msg = s_statusMessages[localPlayerIndex];
                return msg.unlockedVanitySkinNames;
            }
            return null;
        }

        /// <summary>
        /// The unlock check happens locally before sending. A true result means the request was
        /// sent, not that the server applied it; stored state changes only when a later status
        /// message arrives.
        /// </summary>
        public static bool RequestVanitySkinSwap(string desiredVanitySkinName)
        {
            if (IsVanitySkinUnlocked(desiredVanitySkinName))
            {
                RxSimulation_PlayerVanitySkinOperationRequest msg = new RxSimulation_PlayerVanitySkinOperationRequest();
                msg.operation = 0;
                msg.vanitySkinName = desiredVanitySkinName;
                RxTransactionServer.instance.SendMessage(msg);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only a change does any work. Passing null to the status handler reuses its path: the
        /// preview model is loaded when a name is set, then the local hero refreshes, and no stored
        /// status is touched.
        /// </summary>
        public static void SetPreviewVanitySkin(string vanitySkinName)
        {
            if (s_previewVanitySkinName != vanitySkinName)
            {
                s_previewVanitySkinName = vanitySkinName;
                OnPlayerVanitySkinStatusMessage(null);
            }
        }

        public static string GetPreviewVanitySkin()
        {
            return s_previewVanitySkinName;
        }

        /// <summary>
        /// A null message stands for a preview change. A real message whose current name is null or
        /// empty skips model loading and is stored at once.
        /// </summary>
        static private void OnPlayerVanitySkinStatusMessage(RxSimulation_PlayerVanitySkinStatus msg)
        {
            string name = null;

            if (msg == null)
            {
                name = s_previewVanitySkinName;
            }
            else
            {
                if (msg.currentVanitySkinName != null && String.get_length(msg.currentVanitySkinName) > 0)
                {
                    name = msg.currentVanitySkinName;
                }
            }

            // If we have an item, make sure our models are loaded
            if (name != null)
            {
                OnItemTableDataLoaded(name, msg);
            }
            else
            {
                // No item, process immediately
                ProcessPlayerVanitySkinStatusMessage(msg);
            }
        }

        /// <summary>
        /// Null or empty names count as loaded, and a name missing from the item table gives false.
        /// Otherwise the base model is looked up by its URL and counts only if both the asset and
        /// its mesh exist. This check starts no load.
        /// </summary>
        public static bool IsSkinLoaded(string skinName)
        {

            if (skinName == null || skinName == string.Empty)
            {
                return true;
            }
            if (RxGlobalAssets.s_itemCSV.RowExists(skinName))
            {
                string modelName = RxGlobalAssets.s_itemCSV.GetMappedString("model_base", skinName);

                string modelUrl = RxItemPackageAsset.GetItemModelUrl(modelName);

                var retval = RxAssetModel.Lookup(modelUrl);

                RxModel model = retval != null ? retval.GetAsset() : null;

                return model != null && model.mesh != null;
            }

            return false;
        }

        /// <summary>
        /// Requests the base model into a fresh asset group and defers storing the message and
        /// refreshing the hero until the group is ready, so the hero refreshes only once its model
        /// is ready.
        /// </summary>
        static private void OnItemTableDataLoaded(string name, RxSimulation_PlayerVanitySkinStatus msg)
        {

            System.Action onReady = () => {
                ProcessPlayerVanitySkinStatusMessage(msg);
            };

            string modelName = RxGlobalAssets.s_itemCSV.GetMappedString("model_base", name);

            string modelUrl = RxItemPackageAsset.GetItemModelUrl(modelName);

            RxAssetGroup assets = new RxAssetGroup();

            RxAssetManager assetManager = RxMain.instance.GetAssetManagerCurrentMap();
            RxAssetModel modelBase = assetManager.LoadAsset(typeof(RxAssetModel), modelUrl, 3, new object[] { false, "worldobject" }) as RxAssetModel;
            assets.Add(modelBase);

            assets.OnReady(onReady);
        }

        /// <summary>
        /// Grows the vector when the index is past its end (for example, index 3 with length 1 sets
        /// the length to 4), then overwrites that player's slot with the newest message.
        /// </summary>
        static private void ProcessPlayerVanitySkinStatusMessage(RxSimulation_PlayerVanitySkinStatus msg)
        {
            if (msg != null)
            {
                if ((long)(ulong)s_statusMessages.length <= msg.playerIndex)
                {
                    s_statusMessages.length = (uint)(msg.playerIndex + 1);
                }
                s_statusMessages[msg.playerIndex] = msg;
            }

            // Are we on the map right now?
            RxHero hero = msg == null ? RxHeroLocal.FindPlayer() : RxHero.FindPlayerByIndex(msg.playerIndex);
            // A null message, which comes from a preview change, refreshes the local hero; a real
            // message refreshes the hero at its player index. If that player has no hero, only the
            // stored status changes.
            if (hero != null)
            {
                hero.OnVanitySkinUpdated();
            }
        }
    }
}
