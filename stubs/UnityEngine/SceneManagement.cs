// Stand-in for the UnityEngine.SceneManagement namespace. src/ only imports it (scenes are not
// loaded here: the start creates the first scene's objects), so it holds one empty class.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
