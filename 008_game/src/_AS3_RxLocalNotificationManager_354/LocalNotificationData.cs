/*
 * Plain data holder for a local notification's id, title, message and confirmLabel, with no
 * behaviour.
 */
using System;
using PlayScript;

namespace _AS3_RxLocalNotificationManager_354
{
    public class LocalNotificationData : _root.Object
    {
        public string id;
        
        public string confirmLabel;
        
        public string title;
        
        public string message;

        public LocalNotificationData()
        {
        }
    }
}
