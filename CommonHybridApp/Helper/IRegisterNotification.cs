/*
 * Declares one parameterless method, GetSettingNotification, that returns a bool to its caller.
 */
using Plugin.FirebasePushNotification;

namespace CommonHybridApp.Helper
{
    public interface IRegisterNotification
    {
        bool GetSettingNotification();
    }
}
