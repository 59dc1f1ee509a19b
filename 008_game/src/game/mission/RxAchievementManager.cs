/*
 * Forwards achievement progress from the server to Google Play Games. Init subscribes
 * OnAchievementProgressUpdate to RxAchievement_ProgressUpdate messages. Each update is logged,
 * then sent on as a progress count, and also as an unlock when complete is nonzero.
 */
using _root;
using engine.core;
using game.network;
using game.messages;
using game.messages.mission;
using flash.utils;
using PlayScript.DynamicRuntime;
using System;
namespace game.mission
{
    public class RxAchievementManager : _root.Object
    {

        public RxAchievementManager()
        {
        }

        public virtual void Init()
        {
            // No updates arrive until Init runs on the shared instance. Creating the object by
            // itself registers no listener.
            RxTransactionServer.instance.AddListener(RxAchievement_ProgressUpdate.messageId, new Action<RxAchievement_ProgressUpdate>(OnAchievementProgressUpdate));
        }

        private void OnAchievementProgressUpdate(RxAchievement_ProgressUpdate msg)
        {
            RxLog.Debug("Achievement Progress Update - " + msg.achievementId + " - " + msg.count);
            Android.Util.Log.Error("GPS", "Achievement Progress Update - " + msg.achievementId + " - " + msg.count + ": " + (msg.complete != 0 ? "Y" : "N"));
            // Updates with a null or empty Google Play id are logged and go no further.
            if ((msg.googlePlayId != null) && (msg.googlePlayId != System.String.Empty))
            {
                ANE.GooglePlayServices.instance.UpdateAchievement(msg.googlePlayId, msg.count);
                if (msg.complete != 0)
                {
                    ANE.GooglePlayServices.instance.UnlockAchievement(msg.googlePlayId);
                }
            }
        }

        static public RxAchievementManager instance = new RxAchievementManager();
    }
}
