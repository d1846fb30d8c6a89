// Stand-in for the Firebase SDK for Unity: dependencies are always available and analytics calls are logged.
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public static class FirebaseApp
    {
        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }

        public static Task<DependencyStatus> FixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        private readonly string text;

        public Parameter(string name, string value)
        {
            text = " " + name + "=" + value;
        }

        public Parameter(string name, long value) : this(name, value.ToString(CultureInfo.InvariantCulture)) { }

        public Parameter(string name, double value) : this(name, value.ToString(CultureInfo.InvariantCulture)) { }

        public override string ToString()
        {
            return text;
        }
    }

    public static class FirebaseAnalytics
    {
        public const string EventPresentOffer = "present_offer";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string EventTutorialBegin = "tutorial_begin";
        public const string EventTutorialComplete = "tutorial_complete";
        public const string EventUnlockAchievement = "unlock_achievement";
        public const string UserPropertySignUpMethod = "sign_up_method";

        /// <summary>
        /// Only logs the switch; LogEvent and SetUserProperty still log afterwards, whereas
        /// Firebase stops collecting events while collection is off.
        /// </summary>
        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            Debug.Log("[Firebase] collection " + (enabled ? "on" : "off"));
        }

        public static void SetUserProperty(string name, string property)
        {
            Debug.Log("[Firebase] user property " + name + "=" + property);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("[Firebase] event " + name + string.Concat((object[])parameters));
        }
    }
}
