// Stand-in for the AWS SDK's Mobile Analytics: recorded events are logged with their attributes and metrics.
using System.Collections.Generic;
using System.Globalization;
using Amazon.CognitoIdentity;
using UnityEngine;

namespace Amazon.MobileAnalytics.MobileAnalyticsManager
{
    public class MobileAnalyticsManager
    {
        /// <summary>
        /// Each call makes a new manager and ignores its arguments, unlike the SDK, which reuses
        /// one instance per app id.
        /// </summary>
        public static MobileAnalyticsManager GetOrCreateInstance(string appId, CognitoAWSCredentials credentials, RegionEndpoint region)
        {
            return new MobileAnalyticsManager();
        }

        public void RecordEvent(CustomEvent customEvent)
        {
            Debug.Log("[MobileAnalytics] event " + customEvent.Name + string.Concat(customEvent.Values));
        }
    }

    public class CustomEvent
    {
        internal readonly string Name;
        internal readonly List<string> Values = new List<string>();

        public CustomEvent(string eventType)
        {
            Name = eventType;
        }

        public void AddAttribute(string name, string value)
        {
            Values.Add(" " + name + "=" + value);
        }

        public void AddMetric(string name, double value)
        {
            Values.Add(" " + name + "=" + value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
