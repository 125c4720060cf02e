// Stand-in for Unity's SceneManager (engine not available on .NET): Engine clears the scene at the end of the
// frame and its SceneLoader rebuilds it.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadScene(sceneBuildIndex);
            Time.LevelLoaded();
        }
    }
}
