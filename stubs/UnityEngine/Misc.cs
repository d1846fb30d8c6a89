// Stand-in for the Unity engine: namespaces the game imports but whose members it does not call.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}
