// Stand-in for Stan's Assets' native plug-ins (UnionAssets.FLE events, rate-us pop-ups, Google Cloud Messaging): no device here, so no pop-up or push message ever comes.
using System;
using UnityEngine;

namespace UnionAssets.FLE
{
    public class CEvent
    {
        public object dispatcher;
        public object data;
    }

    public class EventDispatcher
    {
        private Action<CEvent> listeners;

        public void removeEventListener(string eventName, Action<CEvent> handler)
        {
            // Ignores the event name; the plug-in removes per event.
            listeners -= handler;
        }
    }

    public class AndroidRateUsPopUp : EventDispatcher
    {
        public const string COMPLETE = "complete";
    }

    public class IOSRateUsPopUp : EventDispatcher
    {
        public const string COMPLETE = "complete";
    }

    public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T instance
        {
            get { return FindObjectOfType(typeof(T)) as T; }
        }
    }

    public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
    {
        public string registrationId;
    }
}
