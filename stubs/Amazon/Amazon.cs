// Stand-in for the AWS SDK for Unity: regions, the Unity initializer and the namespaces the game names.
using UnityEngine;

namespace Amazon
{
    public class RegionEndpoint
    {
        public static RegionEndpoint GetBySystemName(string systemName)
        {
            return new RegionEndpoint();
        }
    }

    public static class UnityInitializer
    {
        public static void AttachToGameObject(GameObject gameObject) { }
    }
}

namespace Amazon.Util
{
    internal class Namespace { }
}

namespace Amazon.MobileAnalytics
{
    internal class Namespace { }
}
