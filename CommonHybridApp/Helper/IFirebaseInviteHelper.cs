/*
 * Declares one void method that takes a title, a message and a url as strings, for implementing
 * classes to supply.
 */
namespace CommonHybridApp.Helper
{
    /// <summary>
    /// https://firebase.google.com/docs/reference/android/com/google/firebase/appinvite/FirebaseAppInvite
    /// </summary>
    public interface IFirebaseInviteHelper
    {
        void SendMessage(string title, string message, string url);
    }
}
