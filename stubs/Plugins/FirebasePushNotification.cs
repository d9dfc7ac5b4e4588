// Stand-in for Plugin.FirebasePushNotification (not served here): a push service is not rebuilt.
// It issues a device token itself and raises the events its callers handle; no real push is sent.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token) { Token = token; }
        public string Token { get; }
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data) { Data = data; }
        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data) { Data = data; }
        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotificationService
    {
        private string token;

        /// <summary>Topics subscribed so far.</summary>
        public List<string> Topics { get; } = new List<string>();

        public event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;
        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived;
        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationOpened;

        /// <summary>The device token, issued on first use and kept for the process.</summary>
        public string Token => token ??= "device-" + Guid.NewGuid().ToString("N");

        public void Subscribe(string topic)
        {
            if (!Topics.Contains(topic))
                Topics.Add(topic);
        }

        /// <summary>Called by the platform part when a notification arrives or the user opens one.</summary>
        public void HandleNotification(IDictionary<string, object> data, bool opened)
        {
            if (opened)
                OnNotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data));
            else
                OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));
        }
    }

    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotificationService Current { get; } = new FirebasePushNotificationService();
    }
}
