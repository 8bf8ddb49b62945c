// Stand-in for Firebase (Firebase, Firebase.Analytics, Firebase.Messaging): analytics events go to standard error;
// messaging never delivers anything.
using System;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";
        public static void LogEvent(string name) { Console.Error.WriteLine("analytics: " + name); }
        public static void LogEvent(string name, string parameterName, long parameterValue) { Console.Error.WriteLine("analytics: " + name + " " + parameterName + "=" + parameterValue); }
    }
}

namespace Firebase.Messaging
{
    public sealed class TokenReceivedEventArgs : EventArgs { }

    public sealed class MessageReceivedEventArgs : EventArgs { }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }
}
